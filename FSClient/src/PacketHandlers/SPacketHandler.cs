#region ### USINGS ###

using System;
using System.IO;
using System.Windows;
using System.Windows.Threading;
using FSClient.Networking;
using TelneVex;
using TelneVex.PacketLib;
using Application = System.Windows.Application;

#endregion

namespace FSClient.PacketHandlers
{
    internal class SPacketHandler
    {
        #region ### FUNCTIONS ###

        [SecurityPacket(SServerType.ChecksumIncorrect)]
        public static void ReceiveChecksumIncorrect(SecurityClient ClientSocket, Packet ClientPacket)
        {
            App.Message("The Norbetro Security you are currently using does not match the server.\nPlease contact the support team.");
            App.Close();
        }

        [SecurityPacket(SServerType.ChecksumCorrect)]
        public static void ReceiveChecksumCorrect(SecurityClient ClientSocket, Packet ClientPacket)
        {
            SendComputerInformation(ClientSocket);
        }

        [SecurityPacket(SServerType.InformationIncorrect)]
        public static void ReceiveInformationIncorrect(SecurityClient ClientSocket, Packet ClientPacket)
        {
            App.Message("The Norbetro Security you are currently using has been modified.\nPlease contact the support team.");
            App.Close();
        }

        [SecurityPacket(SServerType.InformationCorrect)]
        public static void ReceiveInformationCorrect(SecurityClient ClientSocket, Packet ClientPacket)
        {
            SendToken(ClientSocket);
        }

        [SecurityPacket(SServerType.TokenIncorrect)]
        public static void ReceiveTokenIncorrect(SecurityClient ClientSocket, Packet ClientPacket)
        {
            App.Message("There appears to be a problem with your Token.\nPlease contact the support team.");
            App.Close();
        }

        [SecurityPacket(SServerType.Banned)]
        public static void ReceiveBanned(SecurityClient ClientSocket, Packet ClientPacket)
        {
            App.Message("You are banned from playing this server.");
            App.Close();
        }

        [SecurityPacket(SServerType.FilePaths)]
        public static void ReceiveFilePaths(SecurityClient ClientSocket, Packet ClientPacket)
        {
            FileCheck SFileCheck = new FileCheck();
            int SCount;
            ClientPacket.ReadInt32(out SCount);
            for (int I = 0; I < SCount; I++)
            {
                string SPath;
                ClientPacket.ReadString(out SPath);
                SFileCheck.Files.Add(SPath);
                SFileCheck.Paths.Add(string.Format("{0}{1}", App.WorkingDirectory, SPath));
            }

            foreach (string SPath in SFileCheck.Paths)
            {
                if (!File.Exists(SPath))
                {
                    App.Message("{0} is missing from your client.", Path.GetFileName(SPath));
                    App.Close();
                }
            }

            SFileCheck.ComputeHashes();
            SendFileHashes(ClientSocket, SFileCheck);
        }

        [SecurityPacket(SServerType.ModifiedFile)]
        public static void ReceiveModifiedFile(SecurityClient ClientSocket, Packet ClientPacket)
        {
            string SFile;
            ClientPacket.ReadString(out SFile);
            App.Message("{0} Has been modified.", Path.GetFileName(SFile));
            App.Close();
        }

        [SecurityPacket(SServerType.FilesCorrect)]
        public static void ReceiveFilesCorrect(SecurityClient ClientSocket, Packet ClientPacket)
        {
            if (!File.Exists(string.Format("{0}{1}", App.WorkingDirectory, Properties.Settings.Default.GameName)))
            {
                App.Message("Could not find {0} please fix this before you can get ingame.",
                             Properties.Settings.Default.GameName);
                App.Close();
            }
            ClientSocket.Stay = true;
            ClientSocket.Disconnect();

            new ProxyListener("127.0.0.1", Properties.Settings.Default.GamePort);
            App.OpenGame = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo PEArgs = new System.Diagnostics.ProcessStartInfo()
            {
                Arguments = string.Format("-osk_server {0} -osk_store {1} -p {2}", Properties.Settings.Default.GameIP, Properties.Settings.Default.GameStore, Properties.Settings.Default.GamePort),
                FileName = string.Format("{0}{1}", App.WorkingDirectory, Properties.Settings.Default.GameName),
            };

            FileStream FS = File.Open("C:/Token.txt", FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
            StreamWriter Writer = new StreamWriter(FS);
            Writer.WriteLine(App.Token);
            Writer.Flush();
            Writer.Close();
            FS.Close();
            File.SetAttributes("C:/Token.txt", FileAttributes.Hidden);

            App.OpenGame.EnableRaisingEvents = true;
            App.OpenGame.Exited += GameStart_Exited;
            App.OpenGame.StartInfo = PEArgs;
            App.OpenGame.Start();
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, (Action)(() => App.Instance.Hide()));

        }

        private static void GameStart_Exited(object Sender, EventArgs Args)
        {
            App.Close();
        }

        private static void SendComputerInformation(SecurityClient ClientSocket)
        {
            Packet SPacket = new Packet(SClientType.ComputerInformation);
            SPacket.WriteString(ComputerIdentification.MacAddress());
            SPacket.WriteString(ComputerIdentification.UniqueID());
            ClientSocket.SendPacket(SPacket);
        }

        private static void SendToken(SecurityClient ClientSocket)
        {
            Packet SPacket = new Packet(SClientType.Token);
            SPacket.WriteString(App.Token);
            ClientSocket.SendPacket(SPacket);
        }

        private static void SendFileHashes(SecurityClient ClientSocket, FileCheck CFileCheck)
        {
            Packet SPacket = new Packet(SClientType.FileHashes);
            for (int I = 0; I < CFileCheck.Files.Count; I++)
            {
                string SFile = CFileCheck.Files[I];
                SPacket.WriteString(SFile);
                SPacket.WriteString(CFileCheck.MD5Hashes[SFile]);
                SPacket.WriteString(CFileCheck.SHA1Hashes[SFile]);
                SPacket.WriteString(CFileCheck.SHA256Hashes[SFile]);
            }
            ClientSocket.SendPacket(SPacket);
        }

        #endregion
    }
}
