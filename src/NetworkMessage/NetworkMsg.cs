namespace NetworkMessage
{
    /// <summary>
    /// Base of every message of the game's protocol; MsgId is the id written in the frame header.
    /// </summary>
    public abstract class NetworkMsg
    {
        public abstract int MsgId { get; }
    }
}
