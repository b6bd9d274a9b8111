using System;
using System.Security.Cryptography;
using System.Text;

namespace Zallavio.SearchEngine.Utils
{
    /// <summary>
    /// Encrypts the passwords that the settings keep (the SMTP password), so that they are not stored as plain text.
    /// </summary>
    public static class SSTCryptographer
    {
        private const string Key = "Zallavio.SearchEngine.Settings";

        private static TripleDESCryptoServiceProvider CreateProvider()
        {
            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            {
                des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(Key));
            }
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            return des;
        }

        public static string Encrypt(string text)
        {
            using (TripleDESCryptoServiceProvider des = CreateProvider())
            {
                byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string cipherText)
        {
            using (TripleDESCryptoServiceProvider des = CreateProvider())
            {
                byte[] data = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
