/*
 * Transport contract NetworkModule drives: connect, disconnect, send, per-frame dispatch of
 * received messages, and teardown.
 */
using UnityEngine;
using NetworkMessage;

public abstract class NetworkProvider
{
    public abstract void DispatchMessage();
    public abstract void SendMsg(NetworkMessage.NetworkMsg msg);
    public abstract void Connect();
    public abstract void Disconnect();
    public abstract void OnDestroy();
}
