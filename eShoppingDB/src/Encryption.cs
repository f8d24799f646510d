using System;
using System.Security.Cryptography;
using System.Text;

namespace AuthenticationProvider
{
    public static class Encryption
    {
        const string Passphrase = "eShopping.AuthenticationProvider";

        /// <summary>
        /// AES with a zero IV: the same text always gives the same Base64 result.
        /// </summary>
        public static string EncryptString(string text)
        {
            using (var sha = SHA256.Create())
            using (var aes = Aes.Create())
            {
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes(Passphrase));
                aes.IV = new byte[16];
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
