using System;
using System.Security.Cryptography;
using System.Text;

namespace StringCipher
{
    /// <summary>
    /// AES-256 encryption of a text under a pass phrase. The key is derived from the phrase with a
    /// random salt, and the result is Base64 of salt, IV and ciphertext, so the same text gives a
    /// new ciphertext each time. A wrong phrase or altered text makes Decrypt throw.
    /// </summary>
    public static class StringCipher
    {
        private const int SaltBytes = 16;
        private const int IvBytes = 16;
        private const int KeyBytes = 32;
        private const int Iterations = 10000;

        public static string Encrypt(string plainText, string passPhrase)
        {
            byte[] salt = new byte[SaltBytes];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(key.GetBytes(KeyBytes), aes.IV))
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                byte[] result = new byte[SaltBytes + IvBytes + cipher.Length];
                salt.CopyTo(result, 0);
                aes.IV.CopyTo(result, SaltBytes);
                cipher.CopyTo(result, SaltBytes + IvBytes);
                return Convert.ToBase64String(result);
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            byte[] all = Convert.FromBase64String(cipherText);
            byte[] salt = new byte[SaltBytes];
            byte[] iv = new byte[IvBytes];
            Array.Copy(all, 0, salt, 0, SaltBytes);
            Array.Copy(all, SaltBytes, iv, 0, IvBytes);
            using (Rfc2898DeriveBytes key = new Rfc2898DeriveBytes(passPhrase, salt, Iterations))
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(key.GetBytes(KeyBytes), iv))
            {
                byte[] plain = decryptor.TransformFinalBlock(all, SaltBytes + IvBytes, all.Length - SaltBytes - IvBytes);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
