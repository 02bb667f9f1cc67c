using System.IO;

namespace USBIPCommonLibrary
{
    public class FileMgr : IFileMgr
    {
        public Stream FileOpen(string fileName)
        {
            // ProgramCfg never closes the streams it is given, so a reader lets a writer stay open.
            return new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        }

        public Stream FileOpenOrCreate(string fileName)
        {
            return new FileStream(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
        }

        public bool HasConfigFile(string fileName)
        {
            return File.Exists(fileName);
        }

        public void CreateDirectoryIfNotExist(string fileName)
        {
            Directory.CreateDirectory(fileName);
        }
    }
}
