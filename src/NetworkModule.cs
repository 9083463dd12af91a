/*
 * Central network hub: it picks a transport provider from the GAME_NETWORK environment variable,
 * pumps it every Update, and routes each incoming message by id to a static handler found by
 * reflection. Providers report connection changes through a static event, and a Disconnected event
 * stops pinging. While pinging, it sends a timestamped ping at a fixed interval and folds each
 * echoed timestamp into maximum and running-average round-trip times.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[MessageHandlerClass]
public class NetworkModule : SceneSingletonRequireExisting<NetworkModule>
{
	public enum ConnectionEvent : int
	{
		ConnectSuccess = 0,
		ConnectFailure = 1,
		Disconnected = 2,
	};
    public delegate void onConnectionEvent(ConnectionEvent @event);
	/// <summary>
	/// Static so providers can raise events without a module reference; raising with no subscribers
	/// does nothing.
	/// </summary>
	public static event onConnectionEvent ConnectionEvents;
	public static void DispatchConnectionEvent(ConnectionEvent @event)
	{
		if (ConnectionEvents != null)
		{
			ConnectionEvents(@event);
		}
	}

    public delegate int NetworkMessageDelegate(NetworkMessage.NetworkMsg msg);
    /// <summary>
    /// Static and shared by every instance; one handler per id, and the first registration wins.
    /// </summary>
    private static Dictionary<int, NetworkMessageDelegate> messageHandlers = new Dictionary<int, NetworkMessageDelegate>();

	private NetworkProvider provider;
	public NetworkProvider Provider
	{
		get { return provider; }
	}

	private System.Diagnostics.Stopwatch stopWatch;
	public long CurrentTime
	{
		// Only advances between StartPing and StopPing.
		get { return stopWatch.ElapsedMilliseconds; }
	}

	protected override void Init()
	{
		DontDestroyOnLoad(this);
		this.stopWatch = new System.Diagnostics.Stopwatch();

		ConnectionEvents += OnConnectionEvent;

		// Unset or unrecognised values fall back to the last provider; the mock setup uses 4
		// players.
		this.provider = System.Environment.GetEnvironmentVariable("GAME_NETWORK") switch
		{
			"mock" => new MockNetworkProvider(4),
			"tcp" => new TcpNetworkProvider(),
			"udp" => new UdpNetworkProvider(),
			_ => (NetworkProvider)new ManagedDramevoTcpNetworkProvider(),
		};
        EnumerateAndRegisterMessageHandlers();
    }
	public void SendGameMsg(NetworkMessage.NetworkMsg msg)
	{
		provider.SendMsg(msg);
	}

	public void Update()
	{
		provider.DispatchMessage();

		if(pingEnabled)
		{
			pingTimeAccumulated += Time.unscaledDeltaTime;

			if(pingTimeAccumulated >= pingInterval)
			{
				// Subtracting keeps the remainder so pings stay on cadence, e.g. 1.03 accumulated
				// with a 1.0 interval leaves 0.03.
				pingTimeAccumulated -= pingInterval;
                var msg = NetworkMessage.MsgAllocator.Allocator<MessageDefinition.PACK_CS_PING_REQ>.Alloc();
				msg.mills = this.stopWatch.ElapsedMilliseconds;
				this.provider.SendMsg(msg);
			}
		}
	}

	protected override void OnDestroy()
	{
		this.provider.OnDestroy();
		ConnectionEvents -= OnConnectionEvent;
		base.OnDestroy();
	}

	public void Connect()
	{
		this.provider.Connect();
	}

	public void Disconnect()
	{
		this.provider.Disconnect();
	}

    protected void OnConnectionEvent(ConnectionEvent @event)
    {
        switch (@event)
        {
            case ConnectionEvent.Disconnected:
                StopPing();
                break;
            default:
                break;
        }
    }

	/// <summary>
	/// Use for fight cosnsuming message(10)
	/// </summary>
	public void StartPing()
	{
		// Stats reset on each start; a second call while running returns early and keeps them.
		if(pingEnabled)
		{
			return;
		}

		stopWatch.Reset();
		stopWatch.Start();

		this.pingEnabled = true;
		this.pingTimeAccumulated = 0;
		this.pingCount = 0;
		this.PingMax = 0;
		this.PingAvg = 0;
	}

	public void StopPing()
	{
		if (!this.pingEnabled)
		{
			return;
		}

		this.stopWatch.Stop();
		this.pingEnabled = false;
	}

	/// <param name="mills">Time stamp in mills</param>
	public void CollectPingResponse(long mills)
	{
		// Round trip is the current stopwatch time minus the echoed send time.
		uint msecond = (uint)(this.stopWatch.ElapsedMilliseconds - mills);
		this.PingMax = this.PingMax < msecond ? msecond : this.PingMax;

		// Running mean with integer division: an average of 40 over 3 samples plus a new 60 gives
		// (120 + 60) / 4 = 45.
		long temp = this.PingAvg * this.pingCount + msecond;
		this.PingAvg = (uint)(temp / (++this.pingCount));
	}

	public uint PingMax { get; private set; }

	public uint PingAvg { get; private set; }

	public float pingInterval = 1.0f;
	private bool pingEnabled;
	private float pingTimeAccumulated;
	private int pingCount;

    public static int HandleMessage(NetworkMessage.NetworkMsg msg, bool freeMsgImmediately = false)
    {
        NetworkMessageDelegate handler = GetMessageHandler(msg.MsgId);
        // Ids with no registered handler yield 0 and are otherwise ignored.
        int res = null == handler ? 0 : handler(msg);
        // Only the mock path passes true here; the TCP and UDP dispatchers leave the message
        // unfreed.
        if(freeMsgImmediately)
        {
            NetworkMessage.MsgAllocator.Free(msg);
        }
        return res;
    }

    private static NetworkMessageDelegate GetMessageHandler(int msgId)
    {
        NetworkMessageDelegate handler;
        if (messageHandlers.TryGetValue(msgId, out handler))
        {
            return handler;
        }
        return null;
    }

    private static void RegisterHandler(int msgId, NetworkMessageDelegate handler)
    {
        if (messageHandlers.ContainsKey(msgId))
        {
            return; // PreventRepeatRegistration
        }
        messageHandlers.Add(msgId, handler);
    }

    private static void EnumerateAndRegisterMessageHandlers()
    {
        var declaredClasses = ClassEnumerator.EnumerateAttribute(typeof(NetworkModule).Assembly, typeof(MessageHandlerClassAttribute), false);

        for (int i = 0; i < declaredClasses.Count; ++i)
        {
            var type = declaredClasses[i];
            // GetMethods returns only public methods, so a handler must be public and static to be
            // found.
            MethodInfo[] methodArray = type.GetMethods();

            if( null != methodArray)
            {
                for (int n = 0; n < methodArray.Length; ++n)
                {
                    var method = methodArray[n];
                    if (!method.IsStatic)
                    {
                        continue;
                    }

                    var attrs = method.GetCustomAttributes(typeof(MessageHandlerMethodAttribute), true);
                    for (int k = 0; k < attrs.Length; ++k)
                    {
                        var attr = attrs[k] as MessageHandlerMethodAttribute;
                        if (null != attr)
                        {
                            // CreateDelegate throws if the method's signature does not match
                            // NetworkMessageDelegate; only the first matching attribute on a
                            // method is used.
                            RegisterHandler(attr.messageId, (NetworkModule.NetworkMessageDelegate)System.Delegate.CreateDelegate(typeof(NetworkModule.NetworkMessageDelegate), method));
                            break;
                        }
                    }
                }
            }
        }
    }

    [MessageHandlerMethodAttribute(MessageDefinition.ENUM_SC_.SC_PING_RES)]
    public static int HandlePing(NetworkMessage.NetworkMsg message)
    {
        MessageDefinition.PACK_SC_PING_RES msg = (MessageDefinition.PACK_SC_PING_RES)message;

        SceneSingletonRequireExisting<NetworkModule>.Instance.CollectPingResponse(msg.mills);

        return 0;
    }
}
