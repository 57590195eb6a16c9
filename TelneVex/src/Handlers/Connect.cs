#region ### USINGS ###

using System;
using System.Net.Sockets;

#endregion

namespace TelneVex.Handlers
{
    /// <summary>
    /// Opens one connection; ClientConnected is raised before OpenConnection returns.
    /// </summary>
    public class Connect
    {
        #region ### VARIABLES ###

        public event Action<SocketException> SocketException;
        public event Action<Socket> ClientConnected;

        private string ConnectIP;
        private int ConnectPort;

        #endregion

        #region ### CREATE ###

        public Connect(string IP, int Port)
        {
            ConnectIP = IP;
            ConnectPort = Port;
        }

        #endregion

        #region ### FUNCTIONS ###

        public void OpenConnection()
        {
            Socket ConnectSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                ConnectSocket.Connect(ConnectIP, ConnectPort);
            }
            catch (SocketException Error)
            {
                ConnectSocket.Close();
                SocketException?.Invoke(Error);
                return;
            }
            ClientConnected?.Invoke(ConnectSocket);
        }

        #endregion
    }
}
