// Stand-in for the game's TCP lockstep server: matches the clients that ask within a short wait,
// fills the room with robots, relays loading progress, then sends every player's buttons each
// logic frame (30 a second) until the match time is over. Frames on the wire are
// [u16 total length LE][u16 message id LE][body], the ids those of the game's MessageDefinition.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CS = MessageDefinition.ENUM_CS_;
using SC = MessageDefinition.ENUM_SC_;

namespace GameServer
{
    public class LockstepServer
    {
        private class Client
        {
            public TcpClient Tcp;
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
            this.roomSize = roomSize;
            this.matchWaitMillis = matchWaitMillis;
            this.matchSeconds = matchSeconds;
        }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(TickLoop) { IsBackground = true }.Start();
        }

        private void AcceptLoop()
        {
            while (true)
            {
                Client client = new Client { Tcp = listener.AcceptTcpClient() };
                client.Tcp.NoDelay = true;
                Console.WriteLine("[tcp] client connected");
                new Thread(() => ReadLoop(client)) { IsBackground = true }.Start();
            }
        }

        private void ReadLoop(Client client)
        {
            try
            {
                Stream stream = client.Tcp.GetStream();
                byte[] header = new byte[4];
                while (ReadFully(stream, header, 4))
                {
                    int length = header[0] | header[1] << 8;
                    int id = header[2] | header[3] << 8;
                    byte[] body = new byte[Math.Max(0, length - 4)];
                    if (!ReadFully(stream, body, body.Length))
                    {
                        break;
                    }
                    lock (sync)
                    {
                        OnMessage(client, (CS)id, body);
                    }
                }
            }
            catch (IOException)
            {
            }
            lock (sync)
            {
                Console.WriteLine("[tcp] client " + client.Name + " left");
                waiting.Remove(client);
                if (client.Room != null && !client.Room.Over)
                {
                    client.Room.AiStatus[client.PlayerId] = 1;
                    client.Room.Buttons[client.PlayerId] = 0;
                    client.Room.Percents[client.PlayerId] = 100;
                    Broadcast(client.Room, SC.SC_FRAME_UPD_AICHG, w => { w.Write(client.Room.Frame); WriteBytes(w, client.Room.AiStatus); });
                }
                client.Tcp.Close();
            }
        }

        private static bool ReadFully(Stream stream, byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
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
                    client.Name = Encoding.UTF8.GetString(body, 11, Math.Max(0, Array.IndexOf(body, (byte)0, 11) - 11));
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
            else if (room.Frame >= matchSeconds * FrameRate || room.Clients.TrueForAll(c => !c.Tcp.Connected))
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

        private static void Send(Client client, SC id, Action<BinaryWriter> body)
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
                client.Tcp.GetStream().Write(frame, 0, frame.Length);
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
