/*
 * Reliable-UDP transport on MNF with an explicit handshake. Connect creates a session on local
 * port 9000, points it at the configured server and sends a connect request; the session counts as
 * connected only when the server's connect response arrives. Disconnect likewise sends a request,
 * and teardown happens when the disconnect response comes back. Received messages arrive wrapped
 * in a UdpMessageInfo and are unwrapped before NetworkModule.HandleMessage.
 */
using System.Net;
using NetworkMessage;

#pragma warning disable
public class UdpNetworkProvider : NetworkProvider
{
    protected ReliableUdpSession session;

    /// <summary>
    /// Session that turns connect and disconnect into request messages and raises NetworkModule
    /// connection events from the server's replies.
    /// </summary>
    public class ReliableUdpSession : MNF.UdpSession
    {
        public void Connect()
        {
            // Only sends the request; IsConnected stays false until onConnectSuccess runs.
            MessageDefinition.PACK_CS_UDP_CONNECT_REQ req = new MessageDefinition.PACK_CS_UDP_CONNECT_REQ();
            this.reliableSendTo(EndPoint, ref req);
        }

        /// <summary>
        /// Notifies the server instead of closing; the base close runs later in onDisconnect.
        /// </summary>
        public override void disconnect()
        {
            MessageDefinition.PACK_CS_UDP_DISCONNECT_REQ req = new MessageDefinition.PACK_CS_UDP_DISCONNECT_REQ();
            base.reliableSendTo(EndPoint, ref req);
        }

        public override bool IsConnected
        {
            get { return isConnected; }
        }

        public override int onConnectSuccess()
        {
            IsConnected = true;
            NetworkModule.DispatchConnectionEvent(NetworkModule.ConnectionEvent.ConnectSuccess);
            return 0;
        }

        public override int onConnectFail()
        {
            IsConnected = false;
            NetworkModule.DispatchConnectionEvent(NetworkModule.ConnectionEvent.ConnectFailure);
            return 0;
        }

        /// <summary>
        /// Listeners are notified before the base disconnect runs.
        /// </summary>
        public override int onDisconnect()
        {
            IsConnected = false;
            NetworkModule.DispatchConnectionEvent(NetworkModule.ConnectionEvent.Disconnected);
            base.disconnect();
            return 0;
        }

        public override void onDataSent(object msg, byte[] buffer, int length)
        {
            // Sent messages are freed once onDataSent reports them, ending the sender's ownership.
            NetworkMessage.MsgAllocator.Free(msg as NetworkMsg);
        }

        public override void onDataRecv(object managed, byte[] buffer, int length)
        {
        }
    }

    /// <summary>
    /// Same per-id forwarding as the TCP dispatcher, but typed on the base UdpSession.
    /// </summary>
    public class ClientMessageDispatcher : MNF.DefaultDispatchHelper<MNF.UdpSession>
    {
        public override bool onInit()
        {
            if (!exportFunctionFromEnum<MessageDefinition.ENUM_SC_>())
            {
                return false;
            }

            if (!exportClassFromEnum<MessageDefinition, MessageDefinition.ENUM_SC_>())
            {
                return false;
            }

            return true;
        }

        private int onSC_START_MATCH_RES(MNF.UdpSession session, object message)
        {
            // The payload is the UdpMessage inside the UdpMessageInfo wrapper; it is not freed
            // here.
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)((MNF.UdpMessageInfo)message).UdpMessage);
        }

        private int onSC_FRAME_UPD_INPUT(MNF.UdpSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)((MNF.UdpMessageInfo)message).UdpMessage);
        }

        private int onSC_FRAME_UPD_LDPRG(MNF.UdpSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)((MNF.UdpMessageInfo)message).UdpMessage);
        }

        private int onSC_FRAME_UPD_GOVER(MNF.UdpSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)((MNF.UdpMessageInfo)message).UdpMessage);
        }

        private int onSC_START_GAME_NTF(MNF.UdpSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)((MNF.UdpMessageInfo)message).UdpMessage);
        }

        private int onSC_SAMPLE_ERROR_NTF(MNF.UdpSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)((MNF.UdpMessageInfo)message).UdpMessage);

        }

        private int onSC_PING_RES(MNF.UdpSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)((MNF.UdpMessageInfo)message).UdpMessage);
        }

#pragma warning disable // Not implemented msg yet
        private int onSC_UDP_CONNECT_RES(MNF.UdpSession session, object message)
        {
            // Keeps repeated connect responses from raising ConnectSuccess twice.
            if (!session.IsConnected)
            {
                session.onConnectSuccess();
            }

            return 0;
        }

        private int onSC_UDP_DISCONNECT_RES(MNF.UdpSession session, object message)
        {
            // Disconnect responses while not connected are ignored.
            if (session.IsConnected)
            {
                session.onDisconnect();
            }

            return 0;
        }

        private int onSC_UDP_HEARTBEAT_RES(MNF.UdpSession session, object message)
        {
            // ignored
            return 0;
        }
    }


    public UdpNetworkProvider()
    {
        // A failed start is only logged; the provider is still created.
        var success = MNF.Singleton<MNF.UdpHelper>.Instance.run(false);
        if (!success)
            DebugUtil.Error("Udp network initialization failed.");
    }

    public override void Connect()
    {
        // Each call creates a new session, bound with an empty host string and local port 9000.
        session = MNF.Singleton<MNF.UdpHelper>.Instance.create<ReliableUdpSession>(typeof(ClientMessageDispatcher), string.Empty, "9000");
        session.EndPoint = MNF.Utility.getIPEndPoint(NetworkProperty.GameServerIp, NetworkProperty.GameServerPort);
        // Cleared before the request so the connect response is handled as a new connection.
        session.IsConnected = false;
        session.Connect();
    }

    public override void Disconnect()
    {
        if (null != session)
        {
            // Sends the disconnect request; the session itself is not closed here.
            session.disconnect();
        }
        // destroyed manager by helper
        session = null;
    }

    public override void DispatchMessage()
    {
        MNF.Singleton<MNF.UdpHelper>.Instance.dipatchMessage();
    }

    public override void SendMsg(NetworkMessage.NetworkMsg msg)
    {
        // Sends whenever a session exists, even before the handshake completes.
        if (null != session)
        {
            session.reliableSendTo((EndPoint)session.EndPoint, ref msg);
        }
        else
        {
            DebugUtil.Warn("session is null object");
        }
    }

    public override void OnDestroy()
    {
        // Disconnect runs first so the request goes out before the helper is released.
        Disconnect();
        MNF.Singleton<MNF.UdpHelper>.Instance.release();
    }
}
#pragma warning restore
