/*
 * Passes TCP session callbacks on to NetworkModule as connection events, and returns sent messages
 * to MsgAllocator.
 */
using MNF;
using NetworkMessage;

public class ClientSession : TCPSession<ManagedDramevoMessageSerializer, ManagedDramevoMessageDeserializer>
{
    public override int onConnectSuccess()
    {
        // No-delay is set before listeners hear of the connection, so their first sends already
        // use it.
        setNoDelay();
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
        // After this, a sent message belongs to the allocator again, so callers must not reuse it.
        MsgAllocator.Free(msg as NetworkMsg);
    }

    public override void onDataRecv(object msg, byte[] buffer, int length)
    {
    }
}
