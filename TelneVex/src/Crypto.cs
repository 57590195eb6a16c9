using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TelneVex
{
    /// <summary>
    /// AES-256 in CBC mode with a fresh IV for every message, followed by an HMAC-SHA256 over the
    /// IV and cipher text. Both keys come from the SHA-512 of the key string.
    /// </summary>
    public static class Crypto
    {
        private const int IVSize = 16, MacSize = 32;

        public static byte[] Encrypt(byte[] Data, string Key)
        {
            byte[] KeyMaterial = DeriveKeys(Key);
            using (Aes SAes = Aes.Create())
            {
                SAes.Key = KeyMaterial.Take(32).ToArray();
                SAes.GenerateIV();
                byte[] Cipher;
                using (ICryptoTransform Encryptor = SAes.CreateEncryptor())
                    Cipher = Encryptor.TransformFinalBlock(Data, 0, Data.Length);

                byte[] Body = SAes.IV.Concat(Cipher).ToArray();
                return Body.Concat(ComputeMac(KeyMaterial, Body)).ToArray();
            }
        }

        /// <summary>
        /// Throws CryptographicException on a wrong key or damaged data.
        /// </summary>
        public static byte[] Decrypt(byte[] Data, string Key)
        {
            if (Data.Length < IVSize + MacSize)
                throw new CryptographicException("The data is too short.");

            byte[] KeyMaterial = DeriveKeys(Key);
            byte[] Body = Data.Take(Data.Length - MacSize).ToArray();
            if (!ComputeMac(KeyMaterial, Body).SequenceEqual(Data.Skip(Body.Length)))
                throw new CryptographicException("The data was not encrypted with this key or has been changed.");

            using (Aes SAes = Aes.Create())
            {
                SAes.Key = KeyMaterial.Take(32).ToArray();
                SAes.IV = Body.Take(IVSize).ToArray();
                using (ICryptoTransform Decryptor = SAes.CreateDecryptor())
                    return Decryptor.TransformFinalBlock(Body, IVSize, Body.Length - IVSize);
            }
        }

        private static byte[] DeriveKeys(string Key)
        {
            using (SHA512 SHash = SHA512.Create())
                return SHash.ComputeHash(Encoding.UTF8.GetBytes(Key));
        }

        private static byte[] ComputeMac(byte[] KeyMaterial, byte[] Body)
        {
            using (HMACSHA256 SMac = new HMACSHA256(KeyMaterial.Skip(32).ToArray()))
                return SMac.ComputeHash(Body);
        }
    }
}
