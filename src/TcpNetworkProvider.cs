/*
 * TCP transport built on the MNF library. The constructor starts the shared TcpHelper. Connect
 * opens an asynchronous session whose callbacks raise NetworkModule connection events, and
 * DispatchMessage pumps the helper so received messages reach the dispatcher's per-id methods,
 * which pass them to NetworkModule.HandleMessage. The session frees each message once it has been
 * sent.
 */
using NetworkMessage;
using System;

public class TcpNetworkProvider : NetworkProvider
{
    protected MNF.TCPSession session;

    /// <summary>
    /// Session callbacks raise NetworkModule connection events; each returns 0.
    /// </summary>
    public class ClientSession : MNF.BinarySession
    {
        private string netlogFnameSend;
        private string netlogFnameRecv;

        public override int onConnectSuccess()
        {
            var persistPath = UnityEngine.Application.persistentDataPath;
            // Colons in the remote endpoint text become dots so it can form part of a file name.
            var ipaddr = this.Socket.RemoteEndPoint.ToString().Replace(':', '.');
            var nowTime = System.DateTime.Now.ToString("-yy-MM-dd-hh-mm-ss-");

            // Base name is persistent data path, endpoint, timestamp and this session's hash code,
            // with .zcs and .zcr suffixes for the send and receive names.
            var fblock = System.IO.Path.Combine(persistPath, ipaddr + nowTime + this.GetHashCode());
            this.netlogFnameSend = fblock + ".zcs";
            this.netlogFnameRecv = fblock + ".zcr";


            // When TCP established, close Nagle algorithm
            this.setNoDelay();

            // Raised after Nagle is turned off, so listeners get an already configured session.
            NetworkModule.DispatchConnectionEvent(NetworkModule.ConnectionEvent.ConnectSuccess);

            return 0;
        }

        public override int onConnectFail()
        {
            NetworkModule.DispatchConnectionEvent(NetworkModule.ConnectionEvent.ConnectFailure);
            return 0;
        }

        public override int onDisconnect()
        {
            NetworkModule.DispatchConnectionEvent(NetworkModule.ConnectionEvent.Disconnected);
            return 0;
        }

        public override void onDataSent(object msg, byte[] buffer, int length)
        {
            // The sender's ownership ends here: the message is freed after sending, so it must not
            // be used afterwards.
            NetworkMessage.MsgAllocator.Free(msg as NetworkMsg);
        }

        public override void onDataRecv(object msg, byte[] buffer, int length)
        {
        }
    }

    public class ClientMessageDispatcher : MNF.DefaultDispatchHelper<ClientSession>
    {
        /// <summary>
        /// Init fails if either export from the ENUM_SC_ enum fails.
        /// </summary>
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

        /// <summary>
        /// Handler names are "on" plus an ENUM_SC_ member name; each passes the message on without
        /// freeing it.
        /// </summary>
        private int onSC_START_MATCH_RES(ClientSession session, object message)
        {
            // handle match result
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)message);
        }

        private int onSC_FRAME_UPD_INPUT(ClientSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)message);
        }

        private int onSC_FRAME_UPD_LDPRG(ClientSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)message);
        }

        private int onSC_FRAME_UPD_GOVER(ClientSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)message);
        }

        private int onSC_START_GAME_NTF(ClientSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)message);
        }

        private int onSC_SAMPLE_ERROR_NTF(ClientSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)message);
        }

        private int onSC_PING_RES(ClientSession session, object message)
        {
            return NetworkModule.HandleMessage((NetworkMessage.NetworkMsg)message);
        }

#pragma warning disable // Not implemented msg yet
        /// <summary>
        /// UDP control responses are accepted and ignored on the TCP path.
        /// </summary>
        private int onSC_UDP_CONNECT_RES(ClientSession session, object message)
        {
            // client do not hold it's udp listening address
            // cannot create a udp session and write onConnectSuccess here
            return 0;
        }

        private int onSC_UDP_DISCONNECT_RES(ClientSession session, object message)
        {
            return 0;
        }

        private int onSC_UDP_HEARTBEAT_RES(ClientSession session, object message)
        {
            return 0;
        }
#pragma warning restore
    }


    public TcpNetworkProvider()
    {
        // A failed start is only logged; the provider is still created.
        var success = MNF.Singleton<MNF.TcpHelper>.Instance.run(false);
        if (!success)
            DebugUtil.Error("Tcp network initialization failed.");
    }

    public override void DispatchMessage()
    {
        MNF.Singleton<MNF.TcpHelper>.Instance.dispatchNetworkInterMessage();
    }

    public override void SendMsg(NetworkMessage.NetworkMsg msg)
    {
        // Messages go out only on a connected session; otherwise a warning is logged and nothing
        // is sent.
        if (null != session && session.IsConnected)
        {
            session.asyncSend(msg.MsgId, ref msg);
        }
        else
        {
            DebugUtil.Warn("session is null object");
        }
    }

    public override void Connect()
    {
        // Returns early when already connected; a session that exists but is not connected is
        // replaced by a new attempt.
        if (null != session && session.IsConnected)
        {
            return;
        }

        // The outcome arrives later through onConnectSuccess or onConnectFail.
        session = MNF.Singleton<MNF.TcpHelper>.Instance.asyncConnect<ClientSession, ClientMessageDispatcher>(NetworkProperty.GameServerIp, NetworkProperty.GameServerPort);
    }

    public override void Disconnect()
    {
        if (null != session && session.IsConnected)
        {
            session.disconnect();
        }
        // The reference is dropped even when the session was not connected.
        session = null;
    }

    public override void OnDestroy()
    {

        // The session is closed before the helper stops.
        Disconnect();
        MNF.Singleton<MNF.TcpHelper>.Instance.stop();
    }
}
