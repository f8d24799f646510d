using System;
using System.Security.Cryptography;
using System.Text;

namespace AuthenticationProvider
{
    public static class Encryption
    {
        const string Passphrase = "eShopping.AuthenticationProvider";

        /// <summary>
        /// AES with a key made from the passphrase and a zero IV, so the same text always gives the
        /// same Base64 result and the service can recognise the credentials that a client sends.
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
