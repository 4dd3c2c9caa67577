using System;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles
{
    /// <summary>
    /// Text encryption named by the inbox. No cipher is written here: both members throw.
    /// </summary>
    public static class AES
    {
        public static string Encrypt(string plainText, string key)
        {
            throw new NotSupportedException("AES encryption is not available.");
        }

        public static string Decrypt(string cipherText, string key)
        {
            throw new NotSupportedException("AES decryption is not available.");
        }
    }
}
