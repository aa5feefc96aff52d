using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace Calleria.Tools.Common
{
    public static class CryptoGraphy
    {
        /// <summary>
        /// Encrypts the text with AES under the key of the CryptoKey setting. Key and IV are fixed, so
        /// the same text always gives the same result: sign-in compares it with the stored one.
        /// </summary>
        public static string EncryptText(string text)
        {
            byte[] secret = Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["CryptoKey"]);
            using (Aes aes = Aes.Create())
            using (SHA256 sha = SHA256.Create())
            using (MD5 md5 = MD5.Create())
            {
                aes.Key = sha.ComputeHash(secret);
                aes.IV = md5.ComputeHash(secret);
                byte[] plain = Encoding.UTF8.GetBytes(text);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
                }
            }
        }
    }
}
