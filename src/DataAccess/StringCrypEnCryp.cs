using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DataAccess
{
    // AES encryption of setting values. The key text is stretched to an AES key; each value gets
    // a random IV, stored in front of the cipher text, and the whole is written as Base64.
    static class StringCrypEnCryp
    {
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("DataSetConfigStore");

        private static Aes CreateAes(string key)
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes derive = new Rfc2898DeriveBytes(key, Salt, 1000))
                aes.Key = derive.GetBytes(32);
            return aes;
        }

        public static string Encrypt(string text, string key)
        {
            using (Aes aes = CreateAes(key))
            using (MemoryStream ms = new MemoryStream())
            {
                ms.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream cs = new CryptoStream(ms, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text ?? "");
                    cs.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        // Throws on text that Encrypt did not produce with this key.
        public static string Decrypt(string text, string key)
        {
            byte[] all = Convert.FromBase64String(text);
            using (Aes aes = CreateAes(key))
            {
                if (all.Length < 32 || all.Length % 16 != 0)
                    throw new CryptographicException("Not an encrypted value");
                byte[] iv = new byte[16];
                Array.Copy(all, iv, 16);
                aes.IV = iv;
                using (ICryptoTransform dec = aes.CreateDecryptor())
                    return Encoding.UTF8.GetString(dec.TransformFinalBlock(all, 16, all.Length - 16));
            }
        }
    }
}
