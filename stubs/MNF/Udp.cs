// Stand-in for the MNF networking library (MNF.UdpHelper, MNF.UdpSession, MNF.UdpMessageInfo): a UDP socket
// bound to a local port; each datagram is one frame in the BinarySession format. Loss and retransmission
// are not handled: reliableSendTo sends the datagram once.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

namespace MNF
{
    public class UdpMessageInfo
    {
        public object UdpMessage { get; internal set; }
    }

    public class UdpHelper
    {
        private readonly List<UdpSession> sessions = new List<UdpSession>();

        /// <summary>isRunThread: dispatch on a thread of its own. Only false is offered: the caller dispatches each frame.</summary>
        public bool run(bool isRunThread)
        {
            return !isRunThread;
        }

        /// <summary>Makes a session with a dispatcher of dispatcherType, bound to ip:port (an empty ip is any address).</summary>
        public T create<T>(Type dispatcherType, string ip, string port) where T : UdpSession, new()
        {
            DispatchHelper dispatcher = (DispatchHelper)Activator.CreateInstance(dispatcherType);
            if (!dispatcher.onInit())
            {
                throw new InvalidOperationException(dispatcherType + ".onInit failed");
            }
            T session = new T();
            session.DispatchHelper = dispatcher;
            session.Helper = this;
            session.open(Utility.getIPEndPoint(ip, port));
            sessions.Add(session);
            return session;
        }

        /// <summary>Main thread: dispatches every datagram received since the last call.</summary>
        public void dipatchMessage()
        {
            foreach (UdpSession session in sessions.ToArray())
            {
                session.dispatchReceived();
            }
        }

        public void release()
        {
            foreach (UdpSession session in sessions.ToArray())
            {
                session.close();
            }
        }

        internal void remove(UdpSession session)
        {
            sessions.Remove(session);
        }
    }

    public class UdpSession : SessionBase
    {
        private readonly ConcurrentQueue<byte[]> received = new ConcurrentQueue<byte[]>();
        private readonly byte[] frameBuffer = new byte[Serializer.MaxFrameSize];
        private Socket socket;
        protected bool isConnected;

        internal UdpHelper Helper { get; set; }

        /// <summary>The remote end the game sends to.</summary>
        public EndPoint EndPoint { get; set; }

        public virtual bool IsConnected
        {
            get { return isConnected; }
            set { isConnected = value; }
        }

        /// <summary>Closes the socket and leaves the helper.</summary>
        public virtual void disconnect()
        {
            close();
        }

        /// <summary>Sends the message as one datagram; its id is the message's MsgId property.</summary>
        public void reliableSendTo<T>(EndPoint endPoint, ref T message)
        {
            int messageId = (int)message.GetType().GetProperty("MsgId", BindingFlags.Public | BindingFlags.Instance).GetValue(message);
            int length = BinaryCodec.writeFrame(messageId, message, frameBuffer);
            socket.SendTo(frameBuffer, length, SocketFlags.None, endPoint);
            onDataSent(message, frameBuffer, length);
        }

        internal void open(IPEndPoint local)
        {
            socket = new Socket(local.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            socket.Bind(local);
            Task.Run(receive);
        }

        internal void close()
        {
            isConnected = false;
            socket.Close();
            Helper.remove(this);
        }

        /// <summary>Socket thread: queues each datagram until the socket closes.</summary>
        private async Task receive()
        {
            byte[] datagram = new byte[Serializer.MaxFrameSize];
            EndPoint any = new IPEndPoint(IPAddress.Any, 0);
            try
            {
                while (true)
                {
                    SocketReceiveFromResult result = await socket.ReceiveFromAsync(new ArraySegment<byte>(datagram), SocketFlags.None, any);
                    received.Enqueue(datagram.AsSpan(0, result.ReceivedBytes).ToArray());
                }
            }
            catch (Exception)
            {
            }
        }

        internal void dispatchReceived()
        {
            byte[] frame;
            while (received.TryDequeue(out frame))
            {
                if (frame.Length < BinaryCodec.HeaderSize || frame[0] + frame[1] * 0x100 != frame.Length)
                {
                    continue;
                }
                DispatchInfo info = DispatchHelper.tryGetMessageDispatch(frame[2] + frame[3] * 0x100);
                if (info == null || info.messageType == null)
                {
                    continue;
                }
                int offset = BinaryCodec.HeaderSize;
                UdpMessageInfo messageInfo = new UdpMessageInfo { UdpMessage = BinaryCodec.read(info.messageType, frame, ref offset) };
                onDataRecv(messageInfo, frame, frame.Length);
                if (info.dispatcher != null)
                {
                    DispatchHelper.dispatch(this, info.dispatcher, messageInfo);
                }
            }
        }
    }
}
