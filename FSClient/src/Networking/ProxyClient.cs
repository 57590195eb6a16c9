#region ### USINGS ###

using System;
using System.Net.Sockets;
using TelneVex;

#endregion

namespace FSClient.Networking
{
    internal class ProxyClient
    {
        #region ### VARIABLES ###

        private Socket ClientSocket;
        private ProxyServer ServerSocket;

        #endregion

        #region ### CREATE ###

        public ProxyClient(Socket HandleSocket)
        {
            ClientSocket = HandleSocket;
            ServerSocket = new ProxyServer(this);
            try
            {
                Receive();
            }
            catch
            {
            }
        }

        #endregion

        #region ### FUNCTIONS ###

        private void Receive()
        {
            byte[] PBuffer = new byte[400];
            ClientSocket.BeginReceive(PBuffer, 0, PBuffer.Length, SocketFlags.None, PReceived, PBuffer);
        }

        private void PReceived(IAsyncResult Result)
        {
            try
            {
                byte[] RBuffer = (byte[])Result.AsyncState;
                int BufferSize = ClientSocket.EndReceive(Result);
                if (BufferSize > 0)
                {
                    Array.Resize(ref RBuffer, BufferSize);
                    ServerSocket.Send(RBuffer);
                    Receive();
                }
                else
                {
                    ServerSocket.Close();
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
                ClientSocket.Send(PBuffer);
            }
            catch
            {
            }
        }

        public void Close()
        {
            try
            {
                ClientSocket.Dispose();
            }
            catch
            {
            }
        }

        #endregion
    }
}
