/*
 * Offline provider that routes traffic through the in-process MockServer singleton instead of a
 * socket. Sent messages go straight to the server and are then freed. Each DispatchMessage
 * advances the server one tick and hands at most one queued reply to NetworkModule, which frees it
 * after handling.
 */
using NetworkMessage;
using System.Collections;
using System.Collections.Generic;

public class MockNetworkProvider: NetworkProvider
{
	private bool isConnected;
    /// <summary>
    /// The message queue
    /// </summary>
    private Queue<NetworkMessage.NetworkMsg> msgQueue = new Queue<NetworkMessage.NetworkMsg>();

    public MockNetworkProvider(int playerCount)
	{
		this.isConnected = false;
		MockServer.Instance.PlayerCount = playerCount;
	}

	public bool IsConnected
	{
		get { return this.isConnected; }
	}

    public override void SendMsg(NetworkMessage.NetworkMsg msg)
    {
        MockServer.Instance.ReceiveMessage(msg);
        // ReceiveMessage has returned by now, so the message goes back to the allocator; callers
        // must not reuse it after sending.
        MsgAllocator.Free(msg);
    }

    public override void DispatchMessage()
	{
		var server = MockServer.Instance;
		server.ServerLoop();
		NetworkMessage.NetworkMsg msg = server.PumpMessage();
        if (null != msg)
        {
            NetworkModule.HandleMessage(msg, true);
        }
    }

    public override void Connect()
    {
		if(isConnected)
		{
			return;
		}

		NetworkModule.DispatchConnectionEvent(NetworkModule.ConnectionEvent.ConnectSuccess);
    }

    public override void Disconnect()
    {
		if(isConnected)
        {
            isConnected = false;
            NetworkModule.DispatchConnectionEvent(NetworkModule.ConnectionEvent.Disconnected);
        }
    }

	public override void OnDestroy() {}
}
