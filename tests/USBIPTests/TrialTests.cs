/*
 * Runs ProgramCfg's trial check at chosen times. Each test gets a random temp folder as program
 * data through IEnvironmentWrapper, so PathMgr puts the config there, and Dispose deletes it.
 */
using System;
using System.IO;
using USBIPCommonLibrary;
using Xunit;

namespace USBIPTests
{
    public class TrialTests : IDisposable, IEnvironmentWrapper
    {
        private readonly string programData = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly PathMgr pathMgr;

        public TrialTests()
        {
            this.pathMgr = new PathMgr(this);
        }

        public string GetProgramDataVariable()
        {
            return this.programData + Path.DirectorySeparatorChar;
        }

        public void Dispose()
        {
            Directory.Delete(this.programData, true);
        }

        /// <summary>
        /// The current time is passed in, so the check can be moved past the trial end without
        /// waiting.
        /// </summary>
        private bool IsValidAt(DateTime now)
        {
            return new ProgramCfg(now, new FileMgr(), this.pathMgr).IsExpirationValid();
        }

        [Fact]
        public void FirstRunWritesATrialThatLaterRunsReadUntilItsDatePasses()
        {
            DateTime firstRun = new DateTime(2026, 12, 13);

            // With no config yet, the first run writes one and is accepted.
            Assert.True(IsValidAt(firstRun));
            Assert.True(File.Exists(this.pathMgr.GetConfigFilePath()));
            Assert.True(IsValidAt(firstRun.AddMonths(3).AddDays(-1)));
            // The trial lasts three months from the first run: a day before that it is still
            // valid, a day after it is refused.
            Assert.False(IsValidAt(firstRun.AddMonths(3).AddDays(1)));
        }

        [Theory]
        [InlineData("")]
        [InlineData("garbled")]
        public void ConfigWithEmptyOrGarbledKeyIsRefused(string key)
        {
            // A config written by hand, with an empty license key or one that does not decode,
            // fails the check.
            Directory.CreateDirectory(this.pathMgr.GetConfigDirPath());
            File.WriteAllText(this.pathMgr.GetConfigFilePath(), "[license]\nkey=" + key + "\n");

            Assert.False(IsValidAt(new DateTime(2026, 12, 13)));
        }
    }
}
