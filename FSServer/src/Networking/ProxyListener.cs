#region ### USINGS ###

using System;
using System.Net.Sockets;
using FSServer.Properties;
using TelneVex.Handlers;

#endregion

namespace FSServer.Networking
{
    internal class ProxyListener : Listener
    {
        #region ### CREATE ###

        public ProxyListener(string BIP, int BPort)
            : base(BIP, BPort)
        {
            SocketException += ProxyListener_SocketException;
            ClientConnected += ProxyListener_ClientConnected;
            AllowNewClients = true;
            StartListener(100);
            AcceptNewClient();
        }

        #endregion

        #region ### FUNCTIONS ###

        private void ProxyListener_SocketException(SocketException Error)
        {
            Console.Error.WriteLine("Proxy listener: {0}", Error.Message);
        }

        /// <summary>
        /// Each connection gets its own connection to the game server, relayed both ways.
        /// </summary>
        private void ProxyListener_ClientConnected(Socket ClientSocket)
        {
            Connect GConnect = new Connect(Settings.Default.GameServer_IP, Settings.Default.GameServer_Port);
            GConnect.ClientConnected += GameSocket =>
            {
                new ProxyClient(ClientSocket, GameSocket);
                new ProxyClient(GameSocket, ClientSocket);
            };
            GConnect.SocketException += Error => ClientSocket.Close();
            GConnect.OpenConnection();
        }

        #endregion
    }
}
