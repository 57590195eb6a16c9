#region ### USINGS ###

using System;
using System.IO;
using System.Net.Sockets;
using TelneVex;
using TelneVex.Handlers;
using TelneVex.PacketLib;

#endregion

namespace FSClient.Networking
{
    internal class SecurityClient : Client
    {
        #region ### VARIABLES ###

        public bool Stay;

        #endregion

        #region ### CREATE ###

        public SecurityClient(Socket CSocket)
            : base(CSocket)
        {
            SocketException += SecurityClient_SocketException;
            BufferReceived += SecurityClient_BufferReceived;
            SocketDisconnected += SecurityClient_SocketDisconnected;
            SendSecurityHash();
            Receive();
        }

        #endregion

        #region ### FUNCTIONS ###

        private void SendSecurityHash()
        {
            Packet ToSend = new Packet(SClientType.SecurityHash);
            ToSend.WriteInt16(Properties.Settings.Default.Verification_Version);
            ToSend.WriteString(Hashing.GetMD5Hash(string.Format("{0}\\QUATEREL.exe", App.WorkingDirectory)));
            ToSend.WriteString(Hashing.GetSHA1Hash(string.Format("{0}\\QUATEREL.exe", App.WorkingDirectory)));
            ToSend.WriteString(Hashing.GetSHA256Hash(string.Format("{0}\\QUATEREL.exe", App.WorkingDirectory)));
            SendPacket(ToSend);
        }

        public void SendPacket(Packet Response)
        {
            byte[] BSize = new byte[4];
            byte[] BBuffer = Response.ToByteArray();
            try
            {
                BBuffer = Crypto.Encrypt(BBuffer, Properties.Settings.Default.EncryptionKey);
            }
            catch
            {
                App.Message("There appears to be a problem with 1 of the Packets.\nPlease restart your Launcher.");
                App.Close();
                return;
            }

            BinaryWriter BWriter = new BinaryWriter(new MemoryStream(BSize));
            BWriter.Write(BBuffer.Length);
            BWriter.Dispose();
            Send(BSize);
            Send(BBuffer);
        }

        private void SecurityClient_SocketException(SocketException Error)
        {
            switch (Error.SocketErrorCode)
            {
                case SocketError.ConnectionReset:
                    App.Message("Connection to Norbetro Security Server has been lost.\nPlease restart your Launcher.");
                    break;

                default:
                    App.Message("There was an error with your Norbetro Security.\nPlease send the below error to the support team.\n\n{0}", Error.Message);
                    break;
            }
            App.Close();
        }

        private void SecurityClient_BufferReceived(byte[] RBuffer)
        {
            try
            {
                RBuffer = Crypto.Decrypt(RBuffer, Properties.Settings.Default.EncryptionKey);
            }
            catch
            {
                App.Message("There appears to be a problem with 1 of the Packets.\nPlease restart your Launcher.");
                App.Close();
                return;
            }

            Packet RPacket = new Packet(RBuffer);
            try
            {
                System.Reflection.MethodInfo SMethod = App.SHandler.GetHandler(RPacket.Header, RPacket.Type);
                Action SAction = App.SHandler.GetAction(SMethod, this, RPacket);
                SAction.Invoke();
            }
            catch
            {
                if (RPacket.Header != 0 && RPacket.Type != 0)
                {
                    App.Message("There appears to be a problem with 1 of the Packets.\nPlease restart your Launcher.");
                }
                else
                {
                    App.Message("Connection to Norbetro Security Server has been lost.\nPlease restart your Launcher.");
                }
                App.Close();
            }
        }

        private void SecurityClient_SocketDisconnected()
        {
            if (!Stay)
            {
                App.Message("Connection to Norbetro Security Server has been lost.\nPlease restart your Launcher.");
                App.Close();
            }
        }

        #endregion
    }
}
