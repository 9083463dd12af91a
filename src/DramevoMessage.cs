/*
 * Declares an extra message set with no client-to-server ids and one server notice that carries a
 * version number.
 */
using MNF;
using NetworkMessage;

public class DramevoMessage
{
    public enum ENUM_CS_ : int { }
    public enum ENUM_SC_ : int
    {
        PROTOCOL_VERSION_NTF = 0xfffc,
    }

    public class PACK_PROTOCOL_VERSION_NTF : NetworkMsg
    {
        public override int MsgId { get { return (int)ENUM_SC_.PROTOCOL_VERSION_NTF; } }

        public uint version;
    };
}
