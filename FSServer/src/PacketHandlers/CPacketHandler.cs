#region ### USINGS ###

using System.Collections.Generic;
using System.IO;
using FSServer.Networking;
using FSServer.Properties;
using TelneVex;
using TelneVex.PacketLib;

#endregion

namespace FSServer.PacketHandlers
{
    internal class CPacketHandler
    {
        #region ### FUNCTIONS ###

        /// <summary>
        /// The client sends its version and the hashes of its agent; both must match the server's
        /// version and the agent in the reference folder.
        /// </summary>
        [SecurityPacket(SClientType.SecurityHash)]
        public static void ReceiveSecurityHash(SecurityClient ClientSocket, Packet ClientPacket)
        {
            short SVersion;
            string SMD5, SSHA1, SSHA256;
            ClientPacket.ReadInt16(out SVersion);
            ClientPacket.ReadString(out SMD5);
            ClientPacket.ReadString(out SSHA1);
            ClientPacket.ReadString(out SSHA256);

            string SAgent = Program.FullPath(Path.Combine(Settings.Default.FileCheck_Folder, "QUATEREL.exe"));
            bool SCorrect = SVersion == Settings.Default.Verification_Version
                            && SMD5 == Hashing.GetMD5Hash(SAgent)
                            && SSHA1 == Hashing.GetSHA1Hash(SAgent)
                            && SSHA256 == Hashing.GetSHA256Hash(SAgent);
            ClientSocket.SendPacket(new Packet(SCorrect ? SServerType.ChecksumCorrect : SServerType.ChecksumIncorrect));
        }

        [SecurityPacket(SClientType.ComputerInformation)]
        public static void ReceiveComputerInformation(SecurityClient ClientSocket, Packet ClientPacket)
        {
            string SMacAddress, SUniqueID;
            ClientPacket.ReadString(out SMacAddress);
            ClientPacket.ReadString(out SUniqueID);

            if (SMacAddress.Length == 0 || SUniqueID.Length == 0)
                ClientSocket.SendPacket(new Packet(SServerType.InformationIncorrect));
            else if (Program.Query.IsHardwareBanned(SMacAddress, SUniqueID))
                ClientSocket.SendPacket(new Packet(SServerType.Banned));
            else
                ClientSocket.SendPacket(new Packet(SServerType.InformationCorrect));
        }

        /// <summary>
        /// A known, unbanned token is answered with the relative paths of the checked files.
        /// </summary>
        [SecurityPacket(SClientType.Token)]
        public static void ReceiveToken(SecurityClient ClientSocket, Packet ClientPacket)
        {
            string SToken;
            ClientPacket.ReadString(out SToken);

            bool? SBanned = Program.Query.IsAccountBanned(SToken);
            if (SBanned == null)
            {
                ClientSocket.SendPacket(new Packet(SServerType.TokenIncorrect));
                return;
            }
            if (SBanned == true)
            {
                ClientSocket.SendPacket(new Packet(SServerType.Banned));
                return;
            }

            Packet SPacket = new Packet(SServerType.FilePaths);
            SPacket.WriteInt32(Program.FCheck.Files.Count);
            foreach (string SFile in Program.FCheck.Files)
                SPacket.WriteString(SFile);
            ClientSocket.SendPacket(SPacket);
        }

        /// <summary>
        /// Answers with the first checked file whose hashes differ from the reference copy's, or
        /// that the client did not send.
        /// </summary>
        [SecurityPacket(SClientType.FileHashes)]
        public static void ReceiveFileHashes(SecurityClient ClientSocket, Packet ClientPacket)
        {
            Dictionary<string, string> SHashes = new Dictionary<string, string>();
            string SFile, SMD5, SSHA1, SSHA256;
            while (ClientPacket.ReadString(out SFile) && ClientPacket.ReadString(out SMD5)
                   && ClientPacket.ReadString(out SSHA1) && ClientPacket.ReadString(out SSHA256))
                SHashes[SFile] = string.Join("|", SMD5, SSHA1, SSHA256);

            FileCheck FCheck = Program.FCheck;
            foreach (string CFile in FCheck.Files)
            {
                string CHashes;
                if (!SHashes.TryGetValue(CFile, out CHashes)
                    || CHashes != string.Join("|", FCheck.MD5Hashes[CFile], FCheck.SHA1Hashes[CFile], FCheck.SHA256Hashes[CFile]))
                {
                    Packet SPacket = new Packet(SServerType.ModifiedFile);
                    SPacket.WriteString(CFile);
                    ClientSocket.SendPacket(SPacket);
                    return;
                }
            }
            ClientSocket.SendPacket(new Packet(SServerType.FilesCorrect));
        }

        #endregion
    }
}
