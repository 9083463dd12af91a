// Stand-in for the MNF networking library (MNF.SessionBase, MNF.TCPSession, MNF.TCPSession<TSerializer, TDeserializer>):
// a TCP connection whose bytes are received on a socket thread into RecvCircularBuffer and whose
// callbacks (on*) are raised on the main thread by TcpHelper.dispatchNetworkInterMessage.
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace MNF
{
    public abstract class SessionBase
    {
        public DispatchHelper DispatchHelper { get; set; }

        public virtual int onConnectSuccess()
        {
            return 0;
        }

        public virtual int onConnectFail()
        {
            return 0;
        }

        public virtual int onDisconnect()
        {
            return 0;
        }

        /// <summary>Raised once a message has been serialized into buffer and handed to the socket.</summary>
        public virtual void onDataSent(object msg, byte[] buffer, int length)
        {
        }

        /// <summary>Raised by the deserializer when it reads received bytes.</summary>
        public virtual void onDataRecv(object msg, byte[] buffer, int length)
        {
        }
    }

    public abstract class TCPSession : SessionBase
    {
        private readonly object sendGate = new object();
        private Task sending = Task.CompletedTask;
        private volatile bool connected;
        private bool finished; // the last callback was raised, or the helper stopped

        internal TcpHelper Helper { get; set; }

        public Socket Socket { get; internal set; }

        public CircularBuffer RecvCircularBuffer { get; } = new CircularBuffer(16 * 1024);

        public bool IsConnected
        {
            get { return connected; }
        }

        public void setNoDelay()
        {
            Socket.NoDelay = true;
        }

        /// <summary>Closes the connection; onDisconnect follows at the next dispatch.</summary>
        public void disconnect()
        {
            connected = false;
            Socket.Close();
        }

        public abstract void asyncSend<T>(int messageId, ref T message);

        protected void send(byte[] frame)
        {
            lock (sendGate)
            {
                sending = sending.ContinueWith(_ => sendAll(frame), TaskScheduler.Default);
            }
        }

        private void sendAll(byte[] frame)
        {
            try
            {
                for (int sent = 0; sent < frame.Length;)
                {
                    sent += Socket.Send(frame, sent, frame.Length - sent, SocketFlags.None);
                }
            }
            catch (Exception)
            {
                closed();
            }
        }

        /// <summary>Socket thread: connects, then receives into RecvCircularBuffer until the connection ends.</summary>
        internal async Task run(System.Net.IPEndPoint endPoint)
        {
            try
            {
                await Socket.ConnectAsync(endPoint);
            }
            catch (Exception)
            {
                Helper.post(() =>
                {
                    if (finished)
                    {
                        return;
                    }
                    finished = true;
                    Socket.Close();
                    Helper.remove(this);
                    onConnectFail();
                });
                return;
            }
            Helper.post(() =>
            {
                if (finished)
                {
                    return;
                }
                connected = true;
                onConnectSuccess();
            });
            byte[] chunk = new byte[8192];
            try
            {
                while (true)
                {
                    int received = await Socket.ReceiveAsync(new ArraySegment<byte>(chunk), SocketFlags.None);
                    if (received == 0)
                    {
                        break;
                    }
                    RecvCircularBuffer.write(chunk, 0, received);
                }
            }
            catch (Exception)
            {
            }
            closed();
        }

        private void closed()
        {
            Helper.post(() =>
            {
                if (finished)
                {
                    return;
                }
                finished = true;
                connected = false;
                Socket.Close();
                Helper.remove(this);
                onDisconnect();
            });
        }

        /// <summary>Closes the socket without raising onDisconnect later.</summary>
        internal void abandon()
        {
            finished = true;
            connected = false;
            Socket.Close();
        }

        /// <summary>Main thread: parses every complete message in the receive buffer and calls its handler.</summary>
        internal void dispatchReceived()
        {
            while (connected && RecvCircularBuffer.ReadableSize > 0)
            {
                ParsingResult result = new ParsingResult();
                deserialize(ref result);
                if (result.parsingResultEnum == ParsingResult.ParsingResultEnum.PARSING_INCOMPLETE)
                {
                    return;
                }
                if (result.parsingResultEnum == ParsingResult.ParsingResultEnum.PARSING_ERROR)
                {
                    Singleton<LogManager>.Instance.WriteError("Unreadable message from " + Socket.RemoteEndPoint + "; disconnecting.");
                    disconnect();
                    return;
                }
                if (result.dispatcher != null)
                {
                    DispatchHelper.dispatch(this, result.dispatcher, result.message);
                }
            }
        }

        protected abstract void deserialize(ref ParsingResult result);
    }

    public class TCPSession<TSerializer, TDeserializer> : TCPSession
        where TSerializer : Serializer, new()
        where TDeserializer : Deserializer, new()
    {
        private readonly TSerializer serializer = new TSerializer();
        private readonly TDeserializer deserializer = new TDeserializer();

        /// <summary>Serializes the message into a frame, queues it for the socket, then raises onDataSent.</summary>
        public override void asyncSend<T>(int messageId, ref T message)
        {
            serializer.serialize(messageId, ref message);
            byte[] frame = new byte[serializer.SerializedLength];
            Array.Copy(serializer.getSerializedBuffer(), frame, frame.Length);
            send(frame);
            onDataSent(message, frame, frame.Length);
        }

        protected override void deserialize(ref ParsingResult result)
        {
            deserializer.deserialize(this, ref result);
        }
    }
}
