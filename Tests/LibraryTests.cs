using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using TelneVex;
using TelneVex.Handlers;
using TelneVex.PacketLib;
using Xunit;

namespace FSTests
{
    public class LibraryTests
    {
        [Fact]
        public void PacketReadsBackWhatTheHandlersWrite()
        {
            Packet SPacket = new Packet(SClientType.SecurityHash);
            SPacket.WriteInt16(7);
            SPacket.WriteString("abc");
            SPacket.WriteInt32(2);
            SPacket.WriteString(new string('x', 300));
            SPacket.WriteString("abcdef", 4);
            SPacket.WriteInt32(3);

            Packet RPacket = new Packet(SPacket.ToByteArray());
            short SVersion; string SText; int SCount; string SLong;
            Assert.Equal(1, RPacket.Header);
            Assert.Equal((byte)SClientType.SecurityHash, RPacket.Type);
            Assert.True(RPacket.ReadInt16(out SVersion));
            Assert.True(RPacket.ReadString(out SText));
            Assert.True(RPacket.ReadInt32(out SCount));
            Assert.Equal(7, SVersion);
            Assert.Equal("abc", SText);
            Assert.Equal(2, SCount);

            // A string over 255 bytes and a fixed field cut to its width leave the next field in place.
            Assert.True(RPacket.ReadString(out SLong));
            Assert.Equal(new string('x', 300), SLong);
            Assert.True(RPacket.ReadString(out SText, 4));
            Assert.Equal("abcd", SText);
            Assert.True(RPacket.ReadInt32(out SCount));
            Assert.Equal(3, SCount);

            Assert.False(RPacket.ReadInt32(out SCount));
            Assert.Equal(0, SCount);
            Assert.False(RPacket.ReadString(out SText));
            Assert.Equal("", SText);
        }

        [Fact]
        public void CryptoRoundTripsAndRefusesAWrongKeyOrDamage()
        {
            byte[] Data = Encoding.UTF8.GetBytes("token");
            byte[] Encrypted = Crypto.Encrypt(Data, "key");

            Assert.Equal(Data, Crypto.Decrypt(Encrypted, "key"));
            Assert.Throws<CryptographicException>(() => Crypto.Decrypt(Encrypted, "other key"));
            Encrypted[20] ^= 1;
            Assert.Throws<CryptographicException>(() => Crypto.Decrypt(Encrypted, "key"));
        }

        [Fact]
        public void ClientReassemblesFramesOverLoopback()
        {
            BlockingCollection<byte[]> Frames = new BlockingCollection<byte[]>();
            Listener SListener = new Listener("127.0.0.1", 15101);
            SListener.ClientConnected += ClientSocket =>
            {
                Client SClient = new Client(ClientSocket);
                SClient.BufferReceived += Frames.Add;
                SClient.Receive();
            };
            SListener.StartListener(1);
            SListener.AcceptNewClient();

            Socket CSocket = null;
            Connect SConnect = new Connect("127.0.0.1", 15101);
            SConnect.ClientConnected += ConnectSocket => CSocket = ConnectSocket;
            SConnect.OpenConnection();

            // Two frames in one write, then one frame over two writes.
            CSocket.Send(Frame(1, 2).Concat(Frame(3)).ToArray());
            byte[] Split = Frame(4, 5, 6);
            CSocket.Send(Split.Take(5).ToArray());
            System.Threading.Thread.Sleep(100);
            CSocket.Send(Split.Skip(5).ToArray());

            byte[] Received;
            Assert.True(Frames.TryTake(out Received, 5000));
            Assert.Equal(new byte[] { 1, 2 }, Received);
            Assert.True(Frames.TryTake(out Received, 5000));
            Assert.Equal(new byte[] { 3 }, Received);
            Assert.True(Frames.TryTake(out Received, 5000));
            Assert.Equal(new byte[] { 4, 5, 6 }, Received);

            CSocket.Close();
            SListener.Dispose();
        }

        [Fact]
        public void ConnectReportsAPortWhereNothingListens()
        {
            SocketException Raised = null;
            bool Connected = false;
            Connect SConnect = new Connect("127.0.0.1", 15102);
            SConnect.SocketException += Error => Raised = Error;
            SConnect.ClientConnected += ConnectSocket => Connected = true;
            SConnect.OpenConnection();

            Assert.False(Connected);
            Assert.Equal(SocketError.ConnectionRefused, Raised.SocketErrorCode);
        }

        private static byte[] Frame(params byte[] Data)
        {
            return BitConverter.GetBytes(Data.Length).Concat(Data).ToArray();
        }
    }
}
