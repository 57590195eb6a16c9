using System;
using System.IO;
using System.Security.Cryptography;

namespace TelneVex
{
    /// <summary>
    /// A file's hashes as lower-case hex strings.
    /// </summary>
    public static class Hashing
    {
        public static string GetMD5Hash(string Path)
        {
            using (MD5 SHash = MD5.Create())
                return HashFile(SHash, Path);
        }

        public static string GetSHA1Hash(string Path)
        {
            using (SHA1 SHash = SHA1.Create())
                return HashFile(SHash, Path);
        }

        public static string GetSHA256Hash(string Path)
        {
            using (SHA256 SHash = SHA256.Create())
                return HashFile(SHash, Path);
        }

        internal static string ToHex(byte[] Hash)
        {
            return BitConverter.ToString(Hash).Replace("-", "").ToLowerInvariant();
        }

        private static string HashFile(HashAlgorithm SHash, string Path)
        {
            using (FileStream SStream = File.OpenRead(Path))
                return ToHex(SHash.ComputeHash(SStream));
        }
    }
}
