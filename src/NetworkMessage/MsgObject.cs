namespace NetworkMessage
{
    /// <summary>
    /// Base of the older message classes (CSBtnStateMsg); it holds nothing.
    /// </summary>
    public abstract class MsgObject
    {
    }
}
