#region ### USINGS ###

using System;
using System.Linq;
using System.Net.Sockets;
using FSServer.Properties;
using TelneVex;
using TelneVex.Handlers;
using TelneVex.PacketLib;

#endregion

namespace FSServer.Networking
{
    internal class SecurityClient : Client
    {
        #region ### CREATE ###

        public SecurityClient(Socket CSocket)
            : base(CSocket)
        {
            BufferReceived += SecurityClient_BufferReceived;
            Receive();
        }

        #endregion

        #region ### FUNCTIONS ###

        public void SendPacket(Packet Response)
        {
            byte[] BBuffer = Crypto.Encrypt(Response.ToByteArray(), Settings.Default.EncryptionKey);
            Send(BitConverter.GetBytes(BBuffer.Length).Concat(BBuffer).ToArray());
        }

        /// <summary>
        /// A frame that fails to decrypt or to dispatch ends the connection.
        /// </summary>
        private void SecurityClient_BufferReceived(byte[] RBuffer)
        {
            try
            {
                Packet RPacket = new Packet(Crypto.Decrypt(RBuffer, Settings.Default.EncryptionKey));
                System.Reflection.MethodInfo SMethod = Program.SHandler.GetHandler(RPacket.Header, RPacket.Type);
                Action SAction = Program.SHandler.GetAction(SMethod, this, RPacket);
                SAction.Invoke();
            }
            catch
            {
                Disconnect();
            }
        }

        #endregion
    }
}
