/*
 * Each char is XORed with the key char at the same index modulo key length, so a second pass with
 * the same key restores the text.
 */
using System.Text;

namespace USBIPCommonLibrary
{
    public class Encrypter
    {
        public static string XOREncryptOrDecrypt(string text, string key)
        {
            StringBuilder result = new StringBuilder(text.Length);
            for (int i = 0; i < text.Length; i++)
            {
                result.Append((char)(text[i] ^ key[i % key.Length]));
            }
            return result.ToString();
        }
    }
}
