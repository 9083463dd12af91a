namespace NetworkMessage
{
    /// <summary>
    /// One frame's input: the frame number and each player's button byte.
    /// </summary>
    public struct FrameData
    {
        public ulong frame;
        public GenericArray<byte> buttons;
    }
}
