// Stand-in for the game's TCP lockstep server: matches the clients that ask within a short wait,
// fills the room with robots, relays loading progress, then sends every player's buttons each
// logic frame (30 a second) until the match time is over. Frames on the wire are
// [u16 total length LE][u16 message id LE][body], the ids those of the game's MessageDefinition.
// Bodies are in the game's dramevo format (ManagedDramevoMarshaler), or, for the game's `tcp` and
// `udp` providers, in the MNF binary format; a TCP client's first message (CS_START_MATCH_REQ) tells
// which. The `udp` provider's datagrams come to a UDP socket on the same port. The room logic reads and
// writes dramevo bodies; the game's marshaler and the MNF stand-in's serializer translate the others.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MNF;
using NetworkMessage;
using CS = MessageDefinition.ENUM_CS_;
using SC = MessageDefinition.ENUM_SC_;

namespace GameServer
{
    public class LockstepServer
    {
        private class Client
        {
            public Action<byte[]> Write;
            public bool Binary;
            public bool Left;
            public Room Room;
            public int PlayerId;
            public string Name;
            public uint UserId;
            public byte RankLevel;
            public ushort RankScore;
            public ushort RankLvup;
        }

        private class Room
        {
            public readonly List<Client> Clients = new List<Client>();
            public byte[] Buttons;
            public byte[] Percents;
            public byte[] AiStatus;
            public bool Loading = true;
            public bool Over;
            public long Frame;
            public readonly Dictionary<long, uint> Checksums = new Dictionary<long, uint>();
        }

        private const int FrameRate = 30;
        private readonly TcpListener listener;
        private readonly UdpClient udp;
        private readonly Dictionary<IPEndPoint, Client> udpClients = new Dictionary<IPEndPoint, Client>();
        private readonly ManagedDramevoMarshaler marshaler = new ManagedDramevoMarshaler();
        private readonly BinaryMessageSerializer binarySerializer = new BinaryMessageSerializer();
        private readonly BinaryMessageDeserializer binaryDeserializer = new BinaryMessageDeserializer();
        private readonly BinarySession binaryParser = new BinarySession { DispatchHelper = new CsClasses() };
        private readonly int roomSize;
        private readonly int matchWaitMillis;
        private readonly ushort matchSeconds;
        private readonly object sync = new object();
        private readonly List<Client> waiting = new List<Client>();
        private readonly List<Room> rooms = new List<Room>();
        private DateTime firstWaiting;

        public LockstepServer(int port, int roomSize, int matchWaitMillis, ushort matchSeconds)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            new ManagedDramevoTcpNetworkProvider(); // registers the game's marshalers, once a process
            binaryParser.DispatchHelper.onInit();
            this.roomSize = roomSize;
            this.matchWaitMillis = matchWaitMillis;
            this.matchSeconds = matchSeconds;
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(UdpLoop) { IsBackground = true }.Start();
            new Thread(TickLoop) { IsBackground = true }.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient tcp = listener.AcceptTcpClient();
                tcp.NoDelay = true;
                Console.WriteLine("[tcp] client connected");
                new Thread(() => ReadLoop(tcp)) { IsBackground = true }.Start();
            }
        }

        private void ReadLoop(TcpClient tcp)
        {
            Stream stream = tcp.GetStream();
            Client client = new Client { Write = frame => stream.Write(frame, 0, frame.Length) };
            bool first = true;
            try
            {
                byte[] header = new byte[4];
                while (ReadFully(stream, header, 4))
                {
                    int length = header[0] | header[1] << 8;
                    int id = header[2] | header[3] << 8;
                    byte[] frame = new byte[Math.Max(4, length)];
                    header.CopyTo(frame, 0);
                    if (!ReadFully(stream, frame, frame.Length - 4, 4))
                    {
                        break;
                    }
                    if (first && id == (int)CS.CS_START_MATCH_REQ)
                    {
                        // the binary body is a presence byte, the 10 fixed bytes, the name's int32 length and bytes;
                        // the dramevo body is the 10 fixed bytes, the name and a NUL
                        client.Binary = length >= 19 && BitConverter.ToInt32(frame, 15) == length - 19;
                    }
                    first = false;
                    lock (sync)
                    {
                        OnMessage(client, (CS)id, client.Binary ? ToDramevo(frame) : frame.AsSpan(4).ToArray());
                    }
                }
            }
            catch (IOException)
            {
            }
            lock (sync)
            {
                Console.WriteLine("[tcp] client " + client.Name + " left");
                Leave(client);
                tcp.Close();
            }
        }

        /// <summary>The `udp` provider's datagrams: one frame each, in the binary format.</summary>
        private void UdpLoop()
        {
            while (true)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] frame;
                try
                {
                    frame = udp.Receive(ref from);
                }
                catch (SocketException)
                {
                    continue; // an earlier datagram could not be delivered
                }
                if (frame.Length < 4)
                {
                    continue;
                }
                CS id = (CS)(frame[2] | frame[3] << 8);
                lock (sync)
                {
                    Client client;
                    if (id == CS.CS_UDP_CONNECT_REQ)
                    {
                        IPEndPoint to = from;
                        udpClients[from] = client = new Client { Binary = true, Write = bytes => udp.Send(bytes, bytes.Length, to) };
                        Console.WriteLine("[udp] client " + from + " connected");
                        Send(client, SC.SC_UDP_CONNECT_RES, w => { });
                    }
                    else if (!udpClients.TryGetValue(from, out client))
                    {
                        continue;
                    }
                    else if (id == CS.CS_UDP_DISCONNECT_REQ)
                    {
                        Console.WriteLine("[udp] client " + client.Name + " left");
                        Send(client, SC.SC_UDP_DISCONNECT_RES, w => { });
                        udpClients.Remove(from);
                        Leave(client);
                    }
                    else
                    {
                        OnMessage(client, id, ToDramevo(frame));
                    }
                }
            }
        }

        private void Leave(Client client)
        {
            client.Left = true;
            waiting.Remove(client);
            if (client.Room != null && !client.Room.Over)
            {
                client.Room.AiStatus[client.PlayerId] = 1;
                client.Room.Buttons[client.PlayerId] = 0;
                client.Room.Percents[client.PlayerId] = 100;
                Broadcast(client.Room, SC.SC_FRAME_UPD_AICHG, w => { w.Write(client.Room.Frame); WriteBytes(w, client.Room.AiStatus); });
            }
        }

        /// <summary>A binary-format CS frame's body as the game's marshaler writes it in the dramevo format.</summary>
        private byte[] ToDramevo(byte[] frame)
        {
            binaryParser.RecvCircularBuffer.write(frame, 0, frame.Length);
            ParsingResult result = new ParsingResult();
            binaryDeserializer.deserialize(binaryParser, ref result);
            binaryParser.RecvCircularBuffer.pop(binaryParser.RecvCircularBuffer.ReadableSize);
            NetworkMsg msg = (NetworkMsg)result.message;
            byte[] body = new byte[Serializer.MaxFrameSize];
            return body.AsSpan(0, msg == null ? 0 : marshaler.Serialize(msg.MsgId, msg, body, 0, marshaler.Converter)).ToArray();
        }

        /// <summary>A dramevo-format SC frame, read by the game's marshaler and written in the binary format.</summary>
        private byte[] ToBinary(SC id, byte[] frame)
        {
            NetworkMsg msg = (NetworkMsg)Activator.CreateInstance(typeof(MessageDefinition).GetNestedType("PACK_" + id));
            marshaler.Deserialize((int)id, msg, frame, 4, marshaler.Converter);
            binarySerializer.serialize((int)id, ref msg);
            return binarySerializer.getSerializedBuffer().AsSpan(0, binarySerializer.SerializedLength).ToArray();
        }

        /// <summary>Gives the binary format's parser the game's CS message classes.</summary>
        private class CsClasses : DefaultDispatchHelper<BinarySession>
        {
            public override bool onInit()
            {
                return exportClassFromEnum<MessageDefinition, CS>();
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count, int offset = 0)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, offset + read, count - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }

        private void OnMessage(Client client, CS id, byte[] body)
        {
            BinaryReader r = new BinaryReader(new MemoryStream(body));
            Room room = client.Room;
            switch (id)
            {
                case CS.CS_PING_REQ:
                    long mills = r.ReadInt64();
                    Send(client, SC.SC_PING_RES, w => w.Write(mills));
                    break;
                case CS.CS_START_MATCH_REQ:
                    r.ReadByte();
                    client.UserId = r.ReadUInt32();
                    client.RankLevel = r.ReadByte();
                    client.RankScore = r.ReadUInt16();
                    client.RankLvup = r.ReadUInt16();
                    client.Name = Encoding.UTF8.GetString(body, 10, Math.Max(0, Array.IndexOf(body, (byte)0, 10) - 10));
                    if (waiting.Count == 0)
                    {
                        firstWaiting = DateTime.UtcNow;
                    }
                    waiting.Add(client);
                    Console.WriteLine("[tcp] " + client.Name + " asks for a match");
                    break;
                case CS.CS_LDPRG_UPDATE_NTF:
                    if (room != null)
                    {
                        room.Percents[client.PlayerId] = r.ReadByte();
                    }
                    break;
                case CS.CS_INPUT_UPDATE_NTF:
                    if (room != null)
                    {
                        room.Buttons[client.PlayerId] = r.ReadByte();
                    }
                    break;
                case CS.CS_CHECK_SAMPLE_NTF:
                    if (room != null)
                    {
                        long frame = r.ReadInt64();
                        uint checksum = r.ReadUInt32();
                        uint other;
                        if (room.Checksums.TryGetValue(frame, out other) && other != checksum)
                        {
                            Console.WriteLine("[tcp] checksums differ at frame " + frame);
                            Broadcast(room, SC.SC_SAMPLE_ERROR_NTF, w => w.Write(frame));
                        }
                        room.Checksums[frame] = checksum;
                    }
                    break;
            }
        }

        private void TickLoop()
        {
            while (true)
            {
                Thread.Sleep(1000 / FrameRate);
                lock (sync)
                {
                    if (waiting.Count > 0 && (waiting.Count >= roomSize || (DateTime.UtcNow - firstWaiting).TotalMilliseconds >= matchWaitMillis))
                    {
                        StartRoom();
                    }
                    foreach (Room room in rooms)
                    {
                        Tick(room);
                    }
                    rooms.RemoveAll(room => room.Over);
                }
            }
        }

        private void StartRoom()
        {
            Room room = new Room();
            int count = Math.Max(roomSize, Math.Min(waiting.Count, 10));
            room.Clients.AddRange(waiting.GetRange(0, Math.Min(waiting.Count, count)));
            waiting.RemoveRange(0, room.Clients.Count);
            room.Buttons = new byte[count];
            room.Percents = new byte[count];
            room.AiStatus = new byte[count];
            string roomId = Guid.NewGuid().ToString("N");
            for (int i = 0; i < count; i++)
            {
                room.AiStatus[i] = (byte)(i < room.Clients.Count ? 0 : 1);
                room.Percents[i] = (byte)(i < room.Clients.Count ? 0 : 100);
            }
            for (int i = 0; i < room.Clients.Count; i++)
            {
                room.Clients[i].Room = room;
                room.Clients[i].PlayerId = i;
            }
            foreach (Client client in room.Clients)
            {
                Send(client, SC.SC_START_MATCH_RES, w =>
                {
                    WriteString(w, roomId);
                    w.Write(matchSeconds);
                    w.Write((byte)client.PlayerId);
                    w.Write((byte)count);
                    for (int i = 0; i < count; i++)
                    {
                        Client player = i < room.Clients.Count ? room.Clients[i] : null;
                        w.Write((byte)(player == null ? 1 : 0));
                        w.Write((ushort)0);
                        w.Write(player == null ? 0u : player.UserId);
                        w.Write(player == null ? (byte)0 : player.RankLevel);
                        w.Write(player == null ? (ushort)0 : player.RankScore);
                        w.Write(player == null ? (ushort)0 : player.RankLvup);
                        WriteString(w, player == null ? "robot" + i : player.Name);
                    }
                });
            }
            rooms.Add(room);
            Console.WriteLine("[tcp] match " + roomId + " starts with " + room.Clients.Count + " players and " + (count - room.Clients.Count) + " robots");
        }

        private void Tick(Room room)
        {
            if (room.Loading)
            {
                if (Array.TrueForAll(room.Percents, p => p >= 100))
                {
                    room.Loading = false;
                    Broadcast(room, SC.SC_START_GAME_NTF, w => { });
                }
                else
                {
                    Broadcast(room, SC.SC_FRAME_UPD_LDPRG, w => WriteBytes(w, room.Percents));
                }
            }
            else if (room.Frame >= matchSeconds * FrameRate || room.Clients.TrueForAll(c => c.Left))
            {
                room.Over = true;
                Broadcast(room, SC.SC_FRAME_UPD_GOVER, w => w.Write(room.Frame));
            }
            else
            {
                Broadcast(room, SC.SC_FRAME_UPD_INPUT, w => { w.Write(room.Frame); WriteBytes(w, room.Buttons); });
                room.Frame++;
            }
        }

        private void Broadcast(Room room, SC id, Action<BinaryWriter> body)
        {
            foreach (Client client in room.Clients)
            {
                Send(client, id, body);
            }
        }

        private void Send(Client client, SC id, Action<BinaryWriter> body)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write((ushort)0);
            w.Write((ushort)id);
            body(w);
            byte[] frame = ms.ToArray();
            frame[0] = (byte)frame.Length;
            frame[1] = (byte)(frame.Length >> 8);
            try
            {
                client.Write(client.Binary ? ToBinary(id, frame) : frame);
            }
            catch (Exception)
            {
                // the reader thread sees the closed connection
            }
        }

        private static void WriteString(BinaryWriter w, string s)
        {
            w.Write(Encoding.UTF8.GetBytes(s));
            w.Write((byte)0);
        }

        private static void WriteBytes(BinaryWriter w, byte[] bytes)
        {
            w.Write((byte)bytes.Length);
            w.Write(bytes);
        }
    }
}
