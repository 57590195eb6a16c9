#region ### USINGS ###

using System;
using System.Net.Sockets;

#endregion

namespace FSServer.Networking
{
    /// <summary>
    /// Relays what one socket receives to the other; a pair of them relays both ways. When either
    /// side closes, both are closed.
    /// </summary>
    internal class ProxyClient
    {
        #region ### VARIABLES ###

        private Socket FromSocket;
        private Socket ToSocket;

        #endregion

        #region ### CREATE ###

        public ProxyClient(Socket HandleSocket, Socket TargetSocket)
        {
            FromSocket = HandleSocket;
            ToSocket = TargetSocket;
            Receive();
        }

        #endregion

        #region ### FUNCTIONS ###

        private void Receive()
        {
            byte[] PBuffer = new byte[4096];
            try
            {
                FromSocket.BeginReceive(PBuffer, 0, PBuffer.Length, SocketFlags.None, PReceived, PBuffer);
            }
            catch
            {
                Close();
            }
        }

        private void PReceived(IAsyncResult Result)
        {
            try
            {
                byte[] RBuffer = (byte[])Result.AsyncState;
                int RSize = FromSocket.EndReceive(Result);
                if (RSize > 0)
                {
                    ToSocket.Send(RBuffer, RSize, SocketFlags.None);
                    Receive();
                    return;
                }
            }
            catch
            {
            }
            Close();
        }

        private void Close()
        {
            FromSocket.Close();
            ToSocket.Close();
        }

        #endregion
    }
}
