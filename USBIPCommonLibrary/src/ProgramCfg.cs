/*
 * Decides whether the trial license is still valid. With no config file, it creates the directory,
 * writes an expiration date TRIAL_PERIOD_MONTH months after now, and reports valid. Otherwise it
 * compares the stored date with now. Injecting now and IFileMgr lets the check run against a fixed
 * clock and fake files.
 */
using System;
using System.IO;

namespace USBIPCommonLibrary
{
    public class ProgramCfg
    {
        private const int TRIAL_PERIOD_MONTH = 3; 
        ExpirationDateMgr expirationDateMgr;
        IFileMgr fileMgr;
        PathMgr pathMgr;

        public ProgramCfg() : this(DateTime.Now, new FileMgr()) { }
        public ProgramCfg(DateTime now, IFileMgr fileMgr) : this(now, fileMgr, new PathMgr()) { }  
        
        /// <summary>
        /// Every constructor chains to the three-argument one, which always replaces this initial
        /// value.
        /// </summary>
        DateTime now = DateTime.Now;

        public ProgramCfg(DateTime now, IFileMgr fileMgr, PathMgr pathMgr)
        {
            this.now = now;
            this.fileMgr = fileMgr;
            this.pathMgr = pathMgr;

            expirationDateMgr = new ExpirationDateMgr();
        }

        public bool IsExpirationValid()
        {
            if(fileMgr.HasConfigFile((pathMgr.GetConfigFilePath())))
            {
                return IsExpirationValidFromStream(fileMgr.FileOpen(pathMgr.GetConfigFilePath()));
            }
            else
            {
                fileMgr.CreateDirectoryIfNotExist(pathMgr.GetConfigDirPath());

                // AddMonths clamps to the target month's last day when the same day number doesn't
                // exist there.
                DateTime newExpirationDate = now.AddMonths(TRIAL_PERIOD_MONTH);
                expirationDateMgr.SetNewExpirationDate(fileMgr.FileOpenOrCreate(pathMgr.GetConfigFilePath()), newExpirationDate);

                return true;
            }
        }

        public bool IsExpirationValidFromStream(Stream stream)
        {
            // Only unparsable text, including the "" returned for a missing entry, becomes false;
            // other exceptions propagate.
            try
            {
                string expirationDateString = expirationDateMgr.GetExpirationDate(stream);
                return (CheckExpired(expirationDateString));
            }
            catch (FormatException)
            {
                return false;
            }
        }

        bool CheckExpired(string expirationDateStr)
        {
            DateTime expirationDateTime = DateTime.Parse(expirationDateStr);
            // The comparison is strictly later. A stored date parses to midnight, so on the
            // expiration day itself any moment after midnight returns false.
            if (DateTime.Compare(expirationDateTime, now) > 0)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
