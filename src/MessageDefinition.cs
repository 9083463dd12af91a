using NetworkMessage;

/// <summary>
/// The game's protocol: message ids and one PACK_ class per id. ManagedDramevoMarshaler,
/// ClientMessageDispatcher and the allocator find the classes by name ("PACK_" + enum member).
/// On the wire a message is [u16 length][u16 id][body], little-endian; the field comments give
/// the body order.
/// </summary>
public class MessageDefinition
{
    // Capacity of the per-player arrays in SC messages: the parse copies into the existing array.
    private const int MaxPlayerCount = 10;

    public enum ENUM_CS_ : int
    {
        CS_PING_REQ = 1,
        CS_START_MATCH_REQ = 2,
        CS_INPUT_UPDATE_NTF = 3,
        CS_LDPRG_UPDATE_NTF = 4,
        CS_CHECK_SAMPLE_NTF = 5,
        CS_SAMPLE_ERROR_NTF = 6,
        CS_UDP_CONNECT_REQ = 7,
        CS_UDP_DISCONNECT_REQ = 8,
    }

    public enum ENUM_SC_ : int
    {
        SC_START_MATCH_RES = 101,
        SC_START_GAME_NTF = 102,
        SC_FRAME_UPD_INPUT = 103,
        SC_FRAME_UPD_LDPRG = 104,
        SC_FRAME_UPD_GOVER = 105,
        SC_FRAME_UPD_AICHG = 106,
        SC_SAMPLE_ERROR_NTF = 107,
        SC_PING_RES = 108,
        SC_UDP_CONNECT_RES = 109,
        SC_UDP_DISCONNECT_RES = 110,
        SC_UDP_HEARTBEAT_RES = 111,
    }

    /// <summary>
    /// One player of a match. Wire order: isAI(1), matchTime(2), userId(4), rankLevel(1),
    /// rankScore(2), rankLvup(2), name (UTF-8, NUL-terminated).
    /// </summary>
    public struct PlayerProfileInfo
    {
        public bool isAI;
        public ushort matchTime;
        public uint userId;
        public byte rankLevel;
        public ushort rankScore;
        public ushort rankLvup;
        public string name;
    }

    // ---------------- client to server ----------------

    /// <summary>mills(8)</summary>
    public class PACK_CS_PING_REQ : NetworkMsg
    {
        public override int MsgId => (int)ENUM_CS_.CS_PING_REQ;

        public long mills;
    }

    /// <summary>level(1), userId(4), rankLevel(1), rankScore(2), rankLvup(2), name (UTF-8, NUL-terminated)</summary>
    public class PACK_CS_START_MATCH_REQ : NetworkMsg
    {
        public override int MsgId => (int)ENUM_CS_.CS_START_MATCH_REQ;

        public byte level;
        public uint userId;
        public byte rankLevel;
        public ushort rankScore;
        public ushort rankLvup;
        public byte[] nameByteArray;
    }

    /// <summary>buttonState(1)</summary>
    public class PACK_CS_INPUT_UPDATE_NTF : NetworkMsg
    {
        public override int MsgId => (int)ENUM_CS_.CS_INPUT_UPDATE_NTF;

        public byte buttonState;
    }

    /// <summary>percent(1)</summary>
    public class PACK_CS_LDPRG_UPDATE_NTF : NetworkMsg
    {
        public override int MsgId => (int)ENUM_CS_.CS_LDPRG_UPDATE_NTF;

        public byte percent;
    }

    /// <summary>frameNo(8), checksum(4)</summary>
    public class PACK_CS_CHECK_SAMPLE_NTF : NetworkMsg
    {
        public override int MsgId => (int)ENUM_CS_.CS_CHECK_SAMPLE_NTF;

        public long frameNo;
        public uint checksum;
    }

    /// <summary>no body</summary>
    public class PACK_CS_SAMPLE_ERROR_NTF : NetworkMsg
    {
        public override int MsgId => (int)ENUM_CS_.CS_SAMPLE_ERROR_NTF;
    }

    /// <summary>no body</summary>
    public class PACK_CS_UDP_CONNECT_REQ : NetworkMsg
    {
        public override int MsgId => (int)ENUM_CS_.CS_UDP_CONNECT_REQ;
    }

    /// <summary>no body</summary>
    public class PACK_CS_UDP_DISCONNECT_REQ : NetworkMsg
    {
        public override int MsgId => (int)ENUM_CS_.CS_UDP_DISCONNECT_REQ;
    }

    // ---------------- server to client ----------------

    /// <summary>roomId (NUL-terminated), gameTime(2), playerId(1), count(1), count x PlayerProfileInfo</summary>
    public class PACK_SC_START_MATCH_RES : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_START_MATCH_RES;

        public string roomId;
        public ushort gameTime;
        public byte playerId;
        public byte playerCount;
        public GenericArray<PlayerProfileInfo> playerInfos = new GenericArray<PlayerProfileInfo>(MaxPlayerCount);
    }

    /// <summary>no body</summary>
    public class PACK_SC_START_GAME_NTF : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_START_GAME_NTF;
    }

    /// <summary>frameNo(8), count(1), count x button byte</summary>
    public class PACK_SC_FRAME_UPD_INPUT : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_FRAME_UPD_INPUT;

        public long frameNo;
        public GenericArray<byte> buttons = new GenericArray<byte>(MaxPlayerCount);
    }

    /// <summary>count(1), count x percent byte</summary>
    public class PACK_SC_FRAME_UPD_LDPRG : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_FRAME_UPD_LDPRG;

        public GenericArray<byte> percents = new GenericArray<byte>(MaxPlayerCount);
    }

    /// <summary>frameNo(8)</summary>
    public class PACK_SC_FRAME_UPD_GOVER : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_FRAME_UPD_GOVER;

        public long frameNo;
    }

    /// <summary>frameNo(8), count(1), count x AI flag byte (0 = human)</summary>
    public class PACK_SC_FRAME_UPD_AICHG : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_FRAME_UPD_AICHG;

        public long frameNo;
        public GenericArray<byte> aiStatus = new GenericArray<byte>(MaxPlayerCount);
    }

    /// <summary>frameNo(8)</summary>
    public class PACK_SC_SAMPLE_ERROR_NTF : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_SAMPLE_ERROR_NTF;

        public long frameNo;
    }

    /// <summary>mills(8), echoed from CS_PING_REQ</summary>
    public class PACK_SC_PING_RES : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_PING_RES;

        public long mills;
    }

    /// <summary>no body</summary>
    public class PACK_SC_UDP_CONNECT_RES : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_UDP_CONNECT_RES;
    }

    /// <summary>no body</summary>
    public class PACK_SC_UDP_DISCONNECT_RES : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_UDP_DISCONNECT_RES;
    }

    /// <summary>no body</summary>
    public class PACK_SC_UDP_HEARTBEAT_RES : NetworkMsg
    {
        public override int MsgId => (int)ENUM_SC_.SC_UDP_HEARTBEAT_RES;
    }
}
