/*
 * Drives the game's NetworkModule against TestHost's in-process servers, and against a bare
 * loopback socket that the test itself listens on. StartMatchFromHall boots to the hall and
 * presses start, with GAME_NETWORK naming the transport only during boot; the replay tests reuse
 * it. ServeOwn points a single Connect at a throwaway listener and returns the accepted socket, so
 * a test can write raw frames: a two-byte length (low byte first) that includes the 4-byte header,
 * a two-byte id, then the body. The engine tests end with EngineHost.Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using NetworkMessage;
using UnityEngine;
using Xunit;
using ConnectionEvent = NetworkModule.ConnectionEvent;

namespace Game.Tests
{
    /// <summary>The three transports to the servers' stand-in, the rules they rest on, lost connection.</summary>
    public class NetworkTests
    {
        /// <summary>
        /// Remembers the handler from the last ServeOwn so the next call can unsubscribe it;
        /// without this, earlier tests' handlers would stay on the static event.
        /// </summary>
        private static NetworkModule.onConnectionEvent onEvent;

        /// <summary>A NetworkModule as a scene holds it, with the handler listening, connects to the test's own end
        /// in place of the server.</summary>
        private static Socket ServeOwn(string kind, NetworkModule.onConnectionEvent handler)
        {
            TestHost.ClearLog(); // TestHost sets the server address NetworkProperty reads first
            // Port 0 lets the OS pick a free loopback port, which is then read back from
            // LocalEndpoint.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            NetworkModule.ConnectionEvents -= onEvent;
            // GAME_NETWORK is set only while the engine resets and the module is created, so the
            // chosen transport reaches the module's setup but not later tests.
            Environment.SetEnvironmentVariable("GAME_NETWORK", kind);
            EngineHost.Reset();
            NetworkModule module = new GameObject("NetworkModule").AddComponent<NetworkModule>();
            Environment.SetEnvironmentVariable("GAME_NETWORK", null);
            NetworkModule.ConnectionEvents += onEvent = handler;
            string port = NetworkProperty.GameServerPort;
            // The port is swapped only around Connect, so the module dials this listener;
            // restoring it matters because Match_starts_over_each_transport checks the port again.
            NetworkProperty.GameServerPort = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
            module.Connect();
            NetworkProperty.GameServerPort = port;
            // Blocks until the module's connection arrives; the accepted socket stays open after
            // the listener stops.
            Socket server = listener.AcceptSocket();
            listener.Stop();
            return server;
        }

        /// <summary>From the program's start through login to the hall's match screen, whose start button connects
        /// over the given transport and asks for a match; runs until the match's frames run.</summary>
        internal static void StartMatchFromHall(string kind)
        {
            Environment.SetEnvironmentVariable("GAME_NETWORK", kind);
            BootTests.BootToHall();
            Environment.SetEnvironmentVariable("GAME_NETWORK", null);
            UIManager.Instance.ShowUIByName("LevelPrepareUI");
            TestHost.Find<LevelPrepareUI>().onStartButtonClick();
            Assert.True(TestHost.RunUntil(() => GameController.Instance != null && GameController.Instance.logicFrame.CurrentFrameCount > 0, 20), TestHost.Log);
        }

        [Theory]
        [InlineData("dramevo")]
        [InlineData("tcp")]
        [InlineData("udp")]
        public void Match_starts_over_each_transport(string kind)
        {
            // Cleared first so the NotNull check below proves this match set a room id.
            RoomManager.Instance.RoomId = null;
            StartMatchFromHall(kind);
            Assert.NotNull(RoomManager.Instance.RoomId);
            Assert.Equal(4, RoomManager.Instance.PlayerCount);
            Assert.Equal(Singleton<UserDataManager>.Instance.SelfData.NickName, RoomManager.Instance.PlayerInfos[RoomManager.Instance.SelfId].name);
            Assert.Equal(NetworkProperty.GameServerPort, TestHost.TcpPort.ToString());
            // A second of game time must advance the server-driven frame count.
            long frame = GameController.Instance.logicFrame.ServerFrameCount;
            TestHost.Run(1);
            Assert.True(GameController.Instance.logicFrame.ServerFrameCount > frame);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
            EngineHost.Reset();
        }

        [Fact]
        public void Lost_connection_shows_the_reconnection_panel_whose_button_leads_to_the_hall()
        {
            StartMatchFromHall("dramevo");
            ReconnectionPanel panel = GameController.Instance.gameUI.reconnectionPanel;
            Assert.False(panel.gameObject.activeSelf);
            NetworkModule.Instance.Disconnect();
            Assert.True(TestHost.RunUntil(() => panel.gameObject.activeSelf, 5), TestHost.Log);
            panel.Retry();
            Assert.True(TestHost.RunUntil(() => TestHost.Find<MainUI>() != null && GameController.Instance == null, 10), TestHost.Log);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
            EngineHost.Reset();
        }

        [Theory]
        [InlineData("", 11)]
        [InlineData("李雷", 17)]
        public void Start_request_body_is_the_name_plus_eleven_bytes(string name, int bodyLength)
        {
            new ManagedDramevoTcpNetworkProvider(); // registers the marshalers, as NetworkModule's provider does
            ManagedDramevoMessageSerializer serializer = new ManagedDramevoMessageSerializer();
            // The userId's four distinct bytes make the byte order visible in the frame.
            NetworkMsg req = new MessageDefinition.PACK_CS_START_MATCH_REQ { level = 2, userId = 0x01020304, nameByteArray = Encoding.UTF8.GetBytes(name) };
            serializer.serialize(req.MsgId, ref req);
            byte[] frame = serializer.getSerializedBuffer();
            Assert.Equal(4 + bodyLength, serializer.SerializedLength);
            // Bytes 0–1 are the whole frame's length, 2–3 the message id, 4 the level and 5–8 the
            // userId low byte first; an empty name gives 4 + 11 = 15 bytes.
            Assert.Equal(new byte[] { (byte)(4 + bodyLength), 0, 2, 0, 2, 4, 3, 2, 1 }, frame.Take(9));
            // The frame's last byte is zero; a name of two three-byte UTF-8 characters gives a 6 +
            // 11 = 17-byte body.
            Assert.Equal(0, frame[3 + bodyLength]);
        }

        [Theory]
        [InlineData("dramevo")]
        [InlineData("tcp")]
        public void A_message_split_across_two_reads_dispatches_once(string kind)
        {
            using Socket server = ServeOwn(kind, e => { });
            NetworkModule module = TestHost.Find<NetworkModule>();
            byte[] first = PingFrame(kind, -1000);
            // Only the header and one body byte arrive, so the reader has to keep the partial
            // frame until the rest comes.
            server.Send(first, 5, SocketFlags.None);
            TestHost.Run(0.5f);
            // The rest of the first frame and a complete second frame arrive in a single send.
            server.Send(first.Skip(5).Concat(PingFrame(kind, -4000)).ToArray());
            // the ping clock is stopped at 0, so the pings measure 1000 and 4000 ms: once each averages 2500
            Assert.True(TestHost.RunUntil(() => module.PingMax == 4000, 5), TestHost.Log);
            Assert.Equal(2500u, module.PingAvg);
            EngineHost.Reset();
        }

        private static byte[] PingFrame(string kind, long mills)
        {
            // the binary format writes a presence byte before a message's fields
            byte[] body = (kind == "tcp" ? new byte[] { 1 } : new byte[0]).Concat(BitConverter.GetBytes(mills)).ToArray();
            // A tcp body is 1 + 8 = 9 bytes, so the length byte is 13; a dramevo body is 8, giving
            // 12.
            return new byte[] { (byte)(body.Length + 4), 0, (byte)MessageDefinition.ENUM_SC_.SC_PING_RES, 0 }.Concat(body).ToArray();
        }

        [Fact]
        public void An_unknown_message_id_drops_the_connection()
        {
            List<ConnectionEvent> events = new List<ConnectionEvent>();
            using Socket server = ServeOwn("dramevo", events.Add);
            server.Send(new byte[] { 4, 0, 0xe7, 0x03 }); // id 999, no body
            // The message-id bytes 0xe7, 0x03 read low byte first as 999.
            Assert.True(TestHost.RunUntil(() => events.Contains(ConnectionEvent.Disconnected), 5), TestHost.Log);
            EngineHost.Reset();
        }
    }
}
