#region ### USINGS ###

using System;
using System.Linq;
using System.Net.Sockets;

#endregion

namespace TelneVex.Handlers
{
    /// <summary>
    /// A connection that carries frames: a 4-byte little-endian length, then that many bytes.
    /// BufferReceived is raised once per whole frame; SocketDisconnected once the connection is
    /// closed, by either side.
    /// </summary>
    public class Client
    {
        #region ### VARIABLES ###

        public event Action<SocketException> SocketException;
        public event Action<byte[]> BufferReceived;
        public event Action SocketDisconnected;

        private Socket ClientSocket;
        private byte[] ReceiveBuffer = new byte[8192];
        private byte[] Pending = new byte[0];
        private bool Disconnected;

        #endregion

        #region ### CREATE ###

        public Client(Socket CSocket)
        {
            ClientSocket = CSocket;
        }

        #endregion

        #region ### FUNCTIONS ###

        public void Receive()
        {
            try
            {
                ClientSocket.BeginReceive(ReceiveBuffer, 0, ReceiveBuffer.Length, SocketFlags.None, Received, null);
            }
            catch (Exception Error)
            {
                ReceiveFailed(Error);
            }
        }

        private void Received(IAsyncResult Result)
        {
            int RSize;
            try
            {
                RSize = ClientSocket.EndReceive(Result);
            }
            catch (Exception Error)
            {
                ReceiveFailed(Error);
                return;
            }

            if (RSize <= 0)
            {
                Disconnect();
                SocketDisconnected?.Invoke();
                return;
            }

            Pending = Pending.Concat(ReceiveBuffer.Take(RSize)).ToArray();
            while (!Disconnected && Pending.Length >= 4 && Pending.Length - 4 >= (uint)BitConverter.ToInt32(Pending, 0))
            {
                int FSize = BitConverter.ToInt32(Pending, 0);
                byte[] Frame = Pending.Skip(4).Take(FSize).ToArray();
                Pending = Pending.Skip(4 + FSize).ToArray();
                BufferReceived?.Invoke(Frame);
            }
            Receive();
        }

        /// <summary>
        /// After Disconnect every failure counts as the end of the connection.
        /// </summary>
        private void ReceiveFailed(Exception Error)
        {
            if (!Disconnected && Error is SocketException)
            {
                Disconnect();
                SocketException?.Invoke((SocketException)Error);
            }
            else
            {
                Disconnect();
                SocketDisconnected?.Invoke();
            }
        }

        public void Send(byte[] Buffer)
        {
            try
            {
                ClientSocket.Send(Buffer);
            }
            catch (SocketException Error)
            {
                SocketException?.Invoke(Error);
            }
            catch (ObjectDisposedException)
            {
            }
        }

        public void Disconnect()
        {
            Disconnected = true;
            ClientSocket.Close();
        }

        #endregion
    }
}
