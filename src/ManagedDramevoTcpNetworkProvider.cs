/*
 * Owns the TCP client for the game server. Construction starts the shared TcpHelper and runs a
 * one-time static setup. That setup pre-creates message allocators for every PACK_ class and
 * registers the marshalers. Connect, Disconnect and SendMsg then act on one stored session, and
 * DispatchMessage asks TcpHelper to dispatch pending network messages.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using NetworkMessage;
using MNF;

public class ManagedDramevoTcpNetworkProvider : NetworkProvider
{
    protected ClientSession session;

    public ManagedDramevoTcpNetworkProvider()
    {
        bool runRes = MNF.Singleton<TcpHelper>.Instance.run(false);
        if (!runRes)
        {
            // A failed start is only logged, and setup continues.
            DebugUtil.Error("Dramevo Tcp network initialization failed.");
        }
        Init();
    }

    private static bool isInit = false;
    private static void Init()
    {
        // The guard matters because marshaler registration uses Dictionary.Add and would throw on
        // a second run.
        if (isInit) return;
        //////////////////////////////////////////////////////////////////////////
        // MessageAllocator prepare
        //////////////////////////////////////////////////////////////////////////
        pregenMessageAllocators<MessageDefinition, MessageDefinition.ENUM_SC_>();
        pregenMessageAllocators<MessageDefinition, MessageDefinition.ENUM_CS_>();
        pregenMessageAllocators<DramevoMessage, DramevoMessage.ENUM_SC_>();
        pregenMessageAllocators<DramevoMessage, DramevoMessage.ENUM_CS_>();

        //////////////////////////////////////////////////////////////////////////
        // Message Mashaler prepare
        //////////////////////////////////////////////////////////////////////////
        ManagedDramevoMarshaler.RegisterSerializer<MessageDefinition, MessageDefinition.ENUM_CS_>();
        // Client-to-server ids get serializers and server-to-client ids get deserializers, all in
        // the marshaler's single static table.
        ManagedDramevoMarshaler.RegisterSerializer<DramevoMessage, DramevoMessage.ENUM_CS_>();
        ManagedDramevoMarshaler.RegisterDeserializer<MessageDefinition, MessageDefinition.ENUM_SC_>();
        ManagedDramevoMarshaler.RegisterDeserializer<DramevoMessage, DramevoMessage.ENUM_SC_>();

        isInit = true;
    }

    public override void DispatchMessage()
    {
        MNF.Singleton<TcpHelper>.Instance.dispatchNetworkInterMessage();
    }

    public override void Connect()
    {
        // Connecting while already connected does nothing; otherwise a new session replaces the
        // stored one.
        if (session != null && session.IsConnected)
        {
            return;
        }

        session = MNF.Singleton<TcpHelper>.Instance.asyncConnect<ClientSession, ClientMessageDispatcher>(NetworkProperty.GameServerIp, NetworkProperty.GameServerPort);
    }

    public override void Disconnect()
    {
        if (session != null && session.IsConnected)
        {
            session.disconnect();
        }
        // The session is cleared even when it was not connected, so the next Connect always starts
        // fresh.
        session = null;
    }

    public override void SendMsg(NetworkMsg msg)
    {
        if (session != null && session.IsConnected)
        {
            session.asyncSend(msg.MsgId, ref msg);
        }
        else
        {
            // Messages sent while disconnected are dropped with a warning.
            DebugUtil.Warn("session is null object");
        }
    }

    public override void OnDestroy()
    {
        Disconnect();
        MNF.Singleton<TcpHelper>.Instance.stop();
    }

    private static bool pregenMessageAllocators<TClass, TEnum>()
    {
        Type msgAllocGenericType = typeof(MsgAllocator.Allocator<>);
        Type classArtifact = typeof(TClass);
        Dictionary<int, string> dic = Utility.EnumDictionary<TEnum>();
        foreach (KeyValuePair<int, string> pair in dic)
        {
            // Every enum member needs a nested class named PACK_ plus the member name; otherwise
            // GetType returns null and MakeGenericType throws.
            String full = classArtifact.ToString() + "+PACK_" + pair.Value;
            System.Type cs = classArtifact.Assembly.GetType(full);
            MethodInfo mi = msgAllocGenericType.MakeGenericType(cs).GetMethod("Alloc");
            // Alloc is invoked statically, with no arguments, once per message type during setup.
            mi.Invoke(null, null);
        }
        return true;
    }
}
