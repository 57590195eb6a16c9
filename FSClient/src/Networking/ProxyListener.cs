#region ### USINGS ###

using System;
using System.Net.Sockets;
using TelneVex.Handlers;

#endregion

namespace FSClient.Networking
{
    internal class ProxyListener : Listener
    {
        #region ### CREATE ###

        public ProxyListener(string BIP, int BPort)
            : base(BIP, BPort)
        {
            SocketException += ProxyListener_SocketException;
            ClientConnected += ProxyListener_ClientConnected;
            AllowNewClients = false;
            StartListener(0);
            AcceptNewClient();
        }

        #endregion

        #region ### FUNCTIONS ###

        private void ProxyListener_SocketException(SocketException Error)
        {
            App.Message("There was an error with your Norbetro Security.\nPlease send the below error to the support team.\n\n{0}", Error.Message);
            Environment.Exit(-1);
        }

        private void ProxyListener_ClientConnected(Socket ClientSocket)
        {
            new ProxyClient(ClientSocket);
            Dispose();
        }
        #endregion
    }
}
