#region ### USINGS ###

using System;
using System.Net;
using System.Net.Sockets;

#endregion

namespace TelneVex.Handlers
{
    /// <summary>
    /// Accepts connections on an address; after each one it accepts the next while AllowNewClients
    /// is true.
    /// </summary>
    public class Listener : IDisposable
    {
        #region ### VARIABLES ###

        public event Action<SocketException> SocketException;
        public event Action<Socket> ClientConnected;

        public bool AllowNewClients;

        private Socket ListenSocket;
        private IPEndPoint ListenEndPoint;

        #endregion

        #region ### CREATE ###

        public Listener(string IP, int Port)
        {
            ListenEndPoint = new IPEndPoint(IPAddress.Parse(IP), Port);
            ListenSocket = new Socket(ListenEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
        }

        #endregion

        #region ### FUNCTIONS ###

        public void StartListener(int Backlog)
        {
            try
            {
                ListenSocket.Bind(ListenEndPoint);
                ListenSocket.Listen(Backlog);
            }
            catch (SocketException Error)
            {
                SocketException?.Invoke(Error);
            }
        }

        public void AcceptNewClient()
        {
            try
            {
                ListenSocket.BeginAccept(ClientAccepted, null);
            }
            catch (SocketException Error)
            {
                SocketException?.Invoke(Error);
            }
            catch (InvalidOperationException)
            {
                // Not listening: the bind failed and was reported, or the listener is disposed.
            }
        }

        private void ClientAccepted(IAsyncResult Result)
        {
            Socket ClientSocket;
            try
            {
                ClientSocket = ListenSocket.EndAccept(Result);
            }
            catch (SocketException Error)
            {
                SocketException?.Invoke(Error);
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }

            if (AllowNewClients)
                AcceptNewClient();
            ClientConnected?.Invoke(ClientSocket);
        }

        public void Dispose()
        {
            ListenSocket.Close();
        }

        #endregion
    }
}
