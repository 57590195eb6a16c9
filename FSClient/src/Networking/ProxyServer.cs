#region ### USINGS ###

using System;
using System.Net.Sockets;
using TelneVex.Handlers;

#endregion

namespace FSClient.Networking
{
    internal class ProxyServer
    {
        #region ### VARIABLES ###

        private ProxyClient ClientSocket;
        private Socket ServerSocket;

        #endregion

        #region ### CREATE ###

        public ProxyServer(ProxyClient HandleSocket)
        {
            ClientSocket = HandleSocket;
            Connect SConnect = new Connect(Properties.Settings.Default.PSocket_ConnectIP,
                                           Properties.Settings.Default.PSocket_ConnectPort);
            SConnect.ClientConnected += SConnect_ClientConnected;
            SConnect.OpenConnection();
        }

        #endregion

        #region ### FUNCTIONS ###

        private void SConnect_ClientConnected(Socket ConnectSocket)
        {
            ServerSocket = ConnectSocket;
            try
            {
                Receive();
            }
            catch
            {
            }
        }

        private void Receive()
        {
            byte[] PBuffer = new byte[400];
            ServerSocket.BeginReceive(PBuffer, 0, PBuffer.Length, SocketFlags.None, PReceived, PBuffer);
        }

        private void PReceived(IAsyncResult Result)
        {
            try
            {
                byte[] RBuffer = (byte[])Result.AsyncState;
                int RSize = ServerSocket.EndReceive(Result);
                if (RSize > 0)
                {
                    Array.Resize(ref RBuffer, RSize);
                    ClientSocket.Send(RBuffer);
                    Receive();
                }
                else
                {
                    ClientSocket.Close();
                    Close();
                }
            }
            catch
            {
            }
        }

        public void Send(byte[] PBuffer)
        {
            try
            {
                ServerSocket.Send(PBuffer);
            }
            catch
            {
            }
        }

        public void Close()
        {
            try
            {
                ServerSocket.Dispose();
            }
            catch
            {
            }
        }

        #endregion
    }
}
