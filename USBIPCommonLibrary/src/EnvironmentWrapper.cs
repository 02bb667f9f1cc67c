/*
 * Reads the ProgramData environment variable once, at construction, and returns that cached value
 * to each caller; it is null if the variable is unset.
 */
using System;

namespace USBIPCommonLibrary
{
    public class EnvironmentWrapper : IEnvironmentWrapper
    {
        private string PROGRAM_DATA_DIR;

        public EnvironmentWrapper()
        {
            PROGRAM_DATA_DIR = Environment.GetEnvironmentVariable("ProgramData");
        }

        public string GetProgramDataVariable()
        {
            return PROGRAM_DATA_DIR;
        }
    }
}
