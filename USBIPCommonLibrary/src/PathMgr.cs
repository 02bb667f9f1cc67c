/*
 * Builds the config directory from the ProgramData value plus a fixed suffix, and the config file
 * path from that directory plus config.ini. Both are computed once in the constructor.
 */
namespace USBIPCommonLibrary
{
    public class PathMgr : IPathMgr
    {
        private const string CONFIG_DIR_SUFFIX = @"\devguru\uoip_demo\";
        private const string CONFIG_FILE_NAME = @"config.ini";


        private string CONFIG_DIR;
        private string CONFIG_FILE;

        private IEnvironmentWrapper environmentWrapper;
        public PathMgr(IEnvironmentWrapper environmentWrapper)
        {
            this.environmentWrapper = environmentWrapper;

            // If ProgramData is null, the concatenation yields just the suffix, a path starting
            // with a backslash.
            CONFIG_DIR = environmentWrapper.GetProgramDataVariable() + CONFIG_DIR_SUFFIX;
            CONFIG_FILE = CONFIG_DIR + CONFIG_FILE_NAME;
        }

        public PathMgr() : this(new EnvironmentWrapper()) { }

        public string GetConfigDirPath()
        {
           return CONFIG_DIR;
        }

        public string GetConfigFilePath()
        {
            return CONFIG_FILE;
        }
    }
}
