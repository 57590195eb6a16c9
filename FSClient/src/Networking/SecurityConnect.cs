#region ### USINGS ###

using System.Net.Sockets;
using TelneVex.Handlers;

#endregion

namespace FSClient.Networking
{
    class SecurityConnect : Connect
    {
        #region ### CREATE ###

        public SecurityConnect(string CIP, int CPort)
            : base(CIP, CPort)
        {
            SocketException += SecurityConnect_SocketException;
            ClientConnected += SecurityConnect_ClientConnected;
            OpenConnection();
        }

        #endregion

        #region ### FUNCTIONS ###

        private void SecurityConnect_SocketException(SocketException Error)
        {
            switch (Error.SocketErrorCode)
            {
                case SocketError.ConnectionRefused:
                    App.Message("Could not connect to the server.\nPlease try again later.");
                    break;

                default:
                    App.Message("There was an error with your Norbetro Security.\nPlease send the below error to the support team.\n\n{0}", Error.Message);
                    break;
            }
            App.Close();
        }

        private void SecurityConnect_ClientConnected(Socket ConnectSocket)
        {
            new SecurityClient(ConnectSocket);
        }

        #endregion
    }
}
