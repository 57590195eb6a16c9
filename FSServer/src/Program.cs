using System;
using System.IO;
using System.ServiceProcess;
using FSServer.Classes;
using FSServer.Networking;
using FSServer.Properties;
using TelneVex;
using TelneVex.PacketLib;

namespace FSServer
{
    static class Program
    {
        public static FileCheck FCheck;
        public static Database Query;
        public static SecurityHandler SHandler;
        public static SecurityListener SListener;
        public static ProxyListener PListener;

        static void Main()
        {
            ServiceBase.Run(new NorbetroSecurity());
        }

        /// <summary>
        /// The file-check list holds one relative path a line; each file's full path lies in the
        /// reference copy of the game folder.
        /// </summary>
        public static void ReadFileChecks()
        {
            foreach (string SLine in File.ReadAllLines(FullPath(Settings.Default.FileCheck_List)))
            {
                string SFile = SLine.Trim();
                if (SFile.Length == 0)
                    continue;
                FCheck.Files.Add(SFile);
                FCheck.Paths.Add(FullPath(Path.Combine(Settings.Default.FileCheck_Folder, SFile)));
            }
            FCheck.ComputeHashes();
        }

        /// <summary>
        /// A setting's path, taken from the service's own folder when it is relative.
        /// </summary>
        public static string FullPath(string SPath)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SPath);
        }
    }
}
