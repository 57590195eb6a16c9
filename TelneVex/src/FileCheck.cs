using System.Collections.Generic;

namespace TelneVex
{
    /// <summary>
    /// Files holds each file's relative name and Paths its full path at the same index; the hashes
    /// are keyed by the relative name.
    /// </summary>
    public class FileCheck
    {
        public List<string> Files = new List<string>();
        public List<string> Paths = new List<string>();

        public Dictionary<string, string> MD5Hashes = new Dictionary<string, string>();
        public Dictionary<string, string> SHA1Hashes = new Dictionary<string, string>();
        public Dictionary<string, string> SHA256Hashes = new Dictionary<string, string>();

        public void ComputeHashes()
        {
            for (int I = 0; I < Files.Count; I++)
            {
                MD5Hashes[Files[I]] = Hashing.GetMD5Hash(Paths[I]);
                SHA1Hashes[Files[I]] = Hashing.GetSHA1Hash(Paths[I]);
                SHA256Hashes[Files[I]] = Hashing.GetSHA256Hash(Paths[I]);
            }
        }
    }
}
