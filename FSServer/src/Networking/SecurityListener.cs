#region ### USINGS ###

using System;
using System.Net.Sockets;
using TelneVex.Handlers;

#endregion

namespace FSServer.Networking
{
    internal class SecurityListener : Listener
    {
        #region ### CREATE ###

        public SecurityListener(string BIP, int BPort)
            : base(BIP, BPort)
        {
            SocketException += SecurityListener_SocketException;
            ClientConnected += SecurityListener_ClientConnected;
            AllowNewClients = true;
            StartListener(100);
            AcceptNewClient();
        }

        #endregion

        #region ### FUNCTIONS ###

        private void SecurityListener_SocketException(SocketException Error)
        {
            Console.Error.WriteLine("Security listener: {0}", Error.Message);
        }

        private void SecurityListener_ClientConnected(Socket ClientSocket)
        {
            new SecurityClient(ClientSocket);
        }

        #endregion
    }
}
