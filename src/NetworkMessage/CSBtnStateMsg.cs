using Weldarix;
using Weldarix.JSON;

//SC  = S2C
//CS  = C2S


namespace NetworkMessage
{
    //本asset 自转的网络消息
    public class CSBtnStateMsg : MsgObject
    {
        /// <summary>
        /// One player's button state for the given simulation frame number.
        /// </summary>
        public uint playerId;
        public long frameNo;
        public short btnState;
    }
}
