using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using FSServer;
using FSServer.Properties;
using MySqlConnector;
using TelneVex;
using TelneVex.Handlers;
using TelneVex.PacketLib;
using Xunit;

namespace FSTests
{
    /// <summary>
    /// Starts the service through its own OnStart, as mono-service does, on a reference folder and
    /// accounts made for the tests.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public string Agent, Game;
        private ServiceBase Service = new NorbetroSecurity();

        public ServiceFixture()
        {
            string SFolder = Program.FullPath(Settings.Default.FileCheck_Folder);
            Directory.CreateDirectory(SFolder);
            Agent = Path.Combine(SFolder, "QUATEREL.exe");
            Game = Path.Combine(SFolder, "Game.exe");
            File.WriteAllText(Agent, "agent");
            File.WriteAllText(Game, "game");

            using (MySqlConnection SConnection = new MySqlConnection(Settings.Default.Database_ConnectionString))
            {
                SConnection.Open();
                MySqlCommand SCommand = new MySqlCommand(
                    "DELETE FROM accounts; DELETE FROM bans;" +
                    "INSERT INTO accounts (token, banned) VALUES (@Good, FALSE), (@Banned, TRUE);" +
                    "INSERT INTO bans (mac_address, unique_id) VALUES (@Mac, NULL), (NULL, @ID);", SConnection);
                SCommand.Parameters.AddWithValue("@Good", "good-token");
                SCommand.Parameters.AddWithValue("@Banned", "banned-token");
                SCommand.Parameters.AddWithValue("@Mac", "BANNEDMAC");
                SCommand.Parameters.AddWithValue("@ID", "BANNEDID");
                SCommand.ExecuteNonQuery();
            }

            Invoke("OnStart", new object[] { new string[0] });
        }

        public void Dispose()
        {
            Invoke("OnStop", new object[0]);
            Program.SListener.Dispose();
            Program.PListener.Dispose();
        }

        private void Invoke(string Name, object[] Args)
        {
            typeof(ServiceBase).GetMethod(Name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Service, Args);
        }
    }

    public class ServerTests : IClassFixture<ServiceFixture>
    {
        private ServiceFixture Fixture;

        public ServerTests(ServiceFixture TempFixture)
        {
            Fixture = TempFixture;
        }

        [Fact]
        public void FullPassEndsInFilesCorrect()
        {
            SecurityPeer Peer = new SecurityPeer();
            Assert.Equal((byte)SServerType.ChecksumCorrect, Peer.Ask(SecurityHash(Settings.Default.Verification_Version, Fixture.Agent)).Type);
            Assert.Equal((byte)SServerType.InformationCorrect,
                         Peer.Ask(Information(ComputerIdentification.MacAddress(), ComputerIdentification.UniqueID())).Type);

            Packet SPaths = Peer.Ask(Token("good-token"));
            int SCount; string SPath;
            Assert.Equal((byte)SServerType.FilePaths, SPaths.Type);
            Assert.True(SPaths.ReadInt32(out SCount));
            Assert.True(SPaths.ReadString(out SPath));
            Assert.Equal(1, SCount);
            Assert.Equal("Game.exe", SPath);

            Assert.Equal((byte)SServerType.FilesCorrect, Peer.Ask(FileHashes("Game.exe", Fixture.Game)).Type);
        }

        [Fact]
        public void ChecksumIsRefusedForAnotherVersionOrAgent()
        {
            SecurityPeer Peer = new SecurityPeer();
            Assert.Equal((byte)SServerType.ChecksumIncorrect, Peer.Ask(SecurityHash((short)(Settings.Default.Verification_Version + 1), Fixture.Agent)).Type);
            Assert.Equal((byte)SServerType.ChecksumIncorrect, Peer.Ask(SecurityHash(Settings.Default.Verification_Version, Fixture.Game)).Type);
        }

        [Fact]
        public void ComputerInformationRefusesBannedHardwareAndEmptyFields()
        {
            SecurityPeer Peer = new SecurityPeer();
            Assert.Equal((byte)SServerType.Banned, Peer.Ask(Information("BANNEDMAC", "SOMEID")).Type);
            Assert.Equal((byte)SServerType.Banned, Peer.Ask(Information("SOMEMAC", "BANNEDID")).Type);
            Assert.Equal((byte)SServerType.InformationIncorrect, Peer.Ask(Information("SOMEMAC", "")).Type);
        }

        [Fact]
        public void TokenRefusesUnknownAndBannedAccounts()
        {
            SecurityPeer Peer = new SecurityPeer();
            Assert.Equal((byte)SServerType.TokenIncorrect, Peer.Ask(Token("unknown-token")).Type);
            Assert.Equal((byte)SServerType.Banned, Peer.Ask(Token("banned-token")).Type);
        }

        [Fact]
        public void FileHashesNameAModifiedOrMissingFile()
        {
            SecurityPeer Peer = new SecurityPeer();
            Packet SModified = Peer.Ask(FileHashes("Game.exe", Fixture.Agent));
            string SFile;
            Assert.Equal((byte)SServerType.ModifiedFile, SModified.Type);
            Assert.True(SModified.ReadString(out SFile));
            Assert.Equal("Game.exe", SFile);

            Packet SMissing = Peer.Ask(new Packet(SClientType.FileHashes));
            Assert.Equal((byte)SServerType.ModifiedFile, SMissing.Type);
        }

        [Fact]
        public void AFrameThatFailsToDecryptEndsTheConnection()
        {
            SecurityPeer Peer = new SecurityPeer();
            Peer.SendFrame(Crypto.Encrypt(new Packet(SClientType.Token).ToByteArray(), "another key"));
            Assert.True(Peer.Closed.Wait(5000));
        }

        [Fact]
        public void ProxyRelaysBothWaysToTheGameServer()
        {
            TcpListener GameServer = new TcpListener(IPAddress.Loopback, Settings.Default.GameServer_Port);
            GameServer.Start();
            try
            {
                TcpClient Player = new TcpClient("127.0.0.1", Settings.Default.PSocket_BindPort);
                Player.GetStream().Write(Encoding.ASCII.GetBytes("ping"), 0, 4);

                TcpClient GameSide = GameServer.AcceptTcpClient();
                Assert.Equal("ping", ReadText(GameSide.GetStream(), 4));
                GameSide.GetStream().Write(Encoding.ASCII.GetBytes("pong"), 0, 4);
                Assert.Equal("pong", ReadText(Player.GetStream(), 4));
                Player.Close();
                GameSide.Close();
            }
            finally
            {
                GameServer.Stop();
            }
        }

        private static string ReadText(NetworkStream SStream, int Length)
        {
            SStream.ReadTimeout = 5000;
            byte[] Buffer = new byte[Length];
            for (int Read = 0; Read < Length; )
                Read += SStream.Read(Buffer, Read, Length - Read);
            return Encoding.ASCII.GetString(Buffer);
        }

        private static Packet SecurityHash(short Version, string Agent)
        {
            Packet SPacket = new Packet(SClientType.SecurityHash);
            SPacket.WriteInt16(Version);
            return WithHashes(SPacket, Agent);
        }

        private static Packet Information(string MacAddress, string UniqueID)
        {
            Packet SPacket = new Packet(SClientType.ComputerInformation);
            SPacket.WriteString(MacAddress);
            SPacket.WriteString(UniqueID);
            return SPacket;
        }

        private static Packet Token(string Token)
        {
            Packet SPacket = new Packet(SClientType.Token);
            SPacket.WriteString(Token);
            return SPacket;
        }

        private static Packet FileHashes(string Name, string Path)
        {
            Packet SPacket = new Packet(SClientType.FileHashes);
            SPacket.WriteString(Name);
            return WithHashes(SPacket, Path);
        }

        private static Packet WithHashes(Packet SPacket, string Path)
        {
            SPacket.WriteString(Hashing.GetMD5Hash(Path));
            SPacket.WriteString(Hashing.GetSHA1Hash(Path));
            SPacket.WriteString(Hashing.GetSHA256Hash(Path));
            return SPacket;
        }

        /// <summary>
        /// The client's side of the protocol, through the library's Connect and Client.
        /// </summary>
        private class SecurityPeer
        {
            public ManualResetEventSlim Closed = new ManualResetEventSlim();
            private BlockingCollection<Packet> Packets = new BlockingCollection<Packet>();
            private Client PClient;

            public SecurityPeer()
            {
                Connect SConnect = new Connect("127.0.0.1", Settings.Default.SSocket_BindPort);
                SConnect.ClientConnected += ConnectSocket => PClient = new Client(ConnectSocket);
                SConnect.OpenConnection();
                PClient.BufferReceived += RBuffer => Packets.Add(new Packet(Crypto.Decrypt(RBuffer, Settings.Default.EncryptionKey)));
                PClient.SocketDisconnected += Closed.Set;
                PClient.Receive();
            }

            public void SendFrame(byte[] Frame)
            {
                PClient.Send(BitConverter.GetBytes(Frame.Length).Concat(Frame).ToArray());
            }

            public Packet Ask(Packet Request)
            {
                SendFrame(Crypto.Encrypt(Request.ToByteArray(), Settings.Default.EncryptionKey));
                Packet Response;
                Assert.True(Packets.TryTake(out Response, 10000));
                return Response;
            }
        }
    }
}
