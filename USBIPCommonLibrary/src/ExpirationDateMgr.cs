/*
 * Stores a license expiration date in the "key" entry of the ini "license" section. It writes the
 * date through Encrypter with SECRET_KEY and reads it back through the same call with the same
 * key.
 */
using System;
using System.IO;

namespace USBIPCommonLibrary
{
    public class ExpirationDateMgr
    {
        private const string SECRET_KEY = "YOUR_SECRET_KEY";
        private const string DATE_FORMAT = "yyyy.MM.dd";
        private const string INI_SECTION_LICENSE = "license";
        private const string INI_KEY_KEY = "key";

        public string GetExpirationDate(Stream stream)
        {
            IniFile iniFile = new IniFile();
            iniFile.Load(stream, false);

            string encrypteExpirationDate = iniFile[INI_SECTION_LICENSE][INI_KEY_KEY].GetString();
            // A missing or empty entry returns "", which ProgramCfg's DateTime.Parse rejects with
            // a FormatException.
            if (encrypteExpirationDate.Equals(""))
            {
                return "";
            }

            return Encrypter.XOREncryptOrDecrypt(encrypteExpirationDate, SECRET_KEY);
        }

        public void SetNewExpirationDate(Stream stream, DateTime newExpirationDate)
        {
            // The ini is built empty rather than loaded from the stream, so only the license entry
            // is written.
            IniFile iniFile = new IniFile();

            string expirationDateValue = newExpirationDate.ToString(DATE_FORMAT);
            iniFile[INI_SECTION_LICENSE][INI_KEY_KEY] = Encrypter.XOREncryptOrDecrypt(expirationDateValue, SECRET_KEY);

            iniFile.Save(stream);
        }

    }
}
