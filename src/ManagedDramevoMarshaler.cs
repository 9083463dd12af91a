/*
 * Converts message objects to and from byte buffers through a table of static methods, one per id.
 * RegisterSerializer and RegisterDeserializer scan an enum and build each method name from
 * "onSerialize_" or "onDeserialize_" plus the member name. They store a delegate under the
 * member's value, and Serialize and Deserialize look up the id and run it. The table is static and
 * shared by all instances, so ids must be unique across every registered enum and registration
 * must happen once. Each method works at startIndex and returns the number of bytes it covered.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using NetworkMessage;
using PelvoNia;
using MNF;
using BitConverter = PelvoNia.BitConverter;



public class ManagedDramevoMarshaler
{
    /// <summary>
    /// Per-instance converter, which callers pass back into Serialize and Deserialize through
    /// Converter.
    /// </summary>
    private BitConverter converter = new BitConverter();

    public BitConverter Converter { get { return converter; } }

    public delegate int onMarshal(NetworkMsg message, byte[] buffer, int startIndex, BitConverter converter);
    /// <summary>
    /// Holds serializers and deserializers together, keyed only by message id.
    /// </summary>
    private static Dictionary<int, Delegate> marshalers;

    static ManagedDramevoMarshaler()
    {
        marshalers = new Dictionary<int, Delegate>();
    }

    ///<summary>
    ///完成消息序列化
    ///</summary>
    public int Serialize(int messageId, NetworkMsg managedData, byte[] buffer, int startIndex, BitConverter converter)
    {
        Delegate handler = null;
        if (marshalers.TryGetValue(messageId, out handler))
        {
            onMarshal func = handler as onMarshal;
            // The delegate writes only the body; the caller adds the header.
            return func(managedData, buffer, startIndex, converter);
        }
        // An unregistered id writes nothing and yields a body length of 0.
        return 0;
    }

    ///<summary>
    ///完成消息反序列化
    ///</summary>
    public void Deserialize(int messageId, NetworkMsg managedData, byte[] buffer, int startIndex, BitConverter converter)
    {        Delegate handler = null;
        // An id with no deserializer leaves the message exactly as it was allocated.
        if (marshalers.TryGetValue(messageId, out handler))
        {
            onMarshal func = handler as onMarshal;
            func(managedData, buffer, startIndex, converter);
        }
    }

    public static void RegisterSerializer<TClass, TEnum>()
    {
        Type classArtifact = typeof(TClass);
        Dictionary<int, string> dic = Utility.EnumDictionary<TEnum>();
        Type managedThisType = typeof(ManagedDramevoMarshaler);

        Type d = typeof(onMarshal);

        foreach (KeyValuePair<int, string> pair in dic)
        {
            String full = classArtifact.ToString() + "+PACK_" + pair.Value;
            System.Type cs = classArtifact.Assembly.GetType(full);

            String method_name = "onSerialize_" + pair.Value;
            // Only non-public static methods match. An enum member without one is skipped
            // silently, so each new message needs a method named exactly by this pattern.
            MethodInfo func = managedThisType.GetMethod(method_name, BindingFlags.NonPublic | BindingFlags.Static);
            if (func != null)
            {
                Delegate dd = System.Delegate.CreateDelegate(d, func);
                // Dictionary.Add throws if the id is already present. Calling this twice for the
                // same enum fails, and so does having the same value in two registered enums.
                marshalers.Add(pair.Key, dd);
            }
        }
    }

    public static void RegisterDeserializer<TClass, TEnum>()
    {
        Type classArtifact = typeof(TClass);
        Dictionary<int, string> dic = Utility.EnumDictionary<TEnum>();
        Type managedThisType = typeof(ManagedDramevoMarshaler);

        Type d = typeof(onMarshal);
        foreach (KeyValuePair<int, string> pair in dic)
        {
            String full = classArtifact.ToString() + "+PACK_" + pair.Value;
            System.Type cs = classArtifact.Assembly.GetType(full);

            String method_name = "onDeserialize_" + pair.Value;
            // Same lookup as RegisterSerializer but with the deserializer prefix. Because the
            // table is shared, a serializer and a deserializer cannot both be stored for one id.
            MethodInfo func = managedThisType.GetMethod(method_name, BindingFlags.NonPublic | BindingFlags.Static);
            if (func != null)
            {
                Delegate dd = System.Delegate.CreateDelegate(d, func);
                marshalers.Add(pair.Key, dd);
            }
        }
    }

    #region -- On Serializer --

    /////////////////////////////////////////////////
    /// Serializers
    /////////////////////////////////////////////////

    protected static int onSerialize_CS_PING_REQ(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_CS_PING_REQ data = (MessageDefinition.PACK_CS_PING_REQ)msg;
        // The timestamp goes out as 8 bytes in the converter's byte order.
        System.Array.Copy(converter.GetByte(data.mills), 0, buffer, startIndex, 8);
        return 8;
    }

    protected static int onSerialize_CS_START_MATCH_REQ(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_CS_START_MATCH_REQ data = (MessageDefinition.PACK_CS_START_MATCH_REQ)msg;

        // Layout: level (1), userId (4), rankLevel (1), rankScore (2), rankLvup (2), then the name
        // bytes and a zero terminator.
        buffer[startIndex++] = data.level;

        System.Array.Copy(converter.GetByte(data.userId), 0, buffer, startIndex, 4);
        startIndex += 4;

        buffer[startIndex++] = data.rankLevel;

        System.Array.Copy(converter.GetByte(data.rankScore), 0, buffer, startIndex, 2);
        startIndex += 2;

        System.Array.Copy(converter.GetByte(data.rankLvup), 0, buffer, startIndex, 2);
        startIndex += 2;

        int nameBytesLength = data.nameByteArray.Length;
        System.Array.Copy(data.nameByteArray, 0, buffer, startIndex, nameBytesLength);
        // The terminator is written past the name without advancing startIndex, which is why the
        // returned count adds it separately.
        buffer[startIndex + nameBytesLength] = 0;

        // 10 fixed bytes plus the terminator give 11, so a 3-byte name returns 14.
        return nameBytesLength + 11;
    }

    protected static int onSerialize_CS_INPUT_UPDATE_NTF(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_CS_INPUT_UPDATE_NTF data = (MessageDefinition.PACK_CS_INPUT_UPDATE_NTF)msg;

        // One byte holds the whole button state.
        buffer[startIndex] = data.buttonState;

        return 1;
    }

    protected static int onSerialize_CS_LDPRG_UPDATE_NTF(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_CS_LDPRG_UPDATE_NTF data = (MessageDefinition.PACK_CS_LDPRG_UPDATE_NTF)msg;

        buffer[startIndex] = data.percent;

        return 1;
    }

    protected static int onSerialize_CS_CHECK_SAMPLE_NTF(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_CS_CHECK_SAMPLE_NTF data = (MessageDefinition.PACK_CS_CHECK_SAMPLE_NTF)msg;

        int lastStartIndex = startIndex;

        // 写入8个字节的frameNo
        System.Array.Copy(converter.GetByte(data.frameNo), 0, buffer, lastStartIndex, 8);
        lastStartIndex += 8;


        System.Array.Copy(converter.GetByte(data.checksum), 0, buffer, lastStartIndex, 4);
        lastStartIndex += 4;


        // 8 bytes of frame number plus 4 of checksum, so this is always 12.
        return lastStartIndex - startIndex;
    }
    #endregion

    #region -- On Deserializer --

    /////////////////////////////////////////////////
    /// Deserializers
    /////////////////////////////////////////////////
    protected static int onDeserialize_PROTOCOL_VERSION_NTF(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        DramevoMessage.PACK_PROTOCOL_VERSION_NTF data = (DramevoMessage.PACK_PROTOCOL_VERSION_NTF)msg;
        int lastStartIndex = startIndex;

        // The version is read as 4 bytes, so this returns 4.
        lastStartIndex += ManagedDramevoUtilities.ParseUInt32(ref data.version, buffer, lastStartIndex, converter);

        return lastStartIndex - startIndex;
    }

    protected static int onDeserialize_SC_START_MATCH_RES(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_SC_START_MATCH_RES data = (MessageDefinition.PACK_SC_START_MATCH_RES)msg;
        int lastStartIndex = startIndex;

        // The room id is a zero-terminated UTF-8 string. The returned length includes the
        // terminator, so the next field starts just after it.
        lastStartIndex += ManagedDramevoUtilities.ParseString(ref data.roomId, buffer, lastStartIndex);

        lastStartIndex += ManagedDramevoUtilities.ParseUInt16(ref data.gameTime, buffer, lastStartIndex, converter);

        // playerId is one raw byte.
        data.playerId = buffer[lastStartIndex++];

        lastStartIndex += ManagedDramevoUtilities.ParsePlayerDataArray(ref data.playerInfos, buffer, lastStartIndex, converter);
        // playerCount comes from the parsed array, not from a separate field on the wire.
        data.playerCount = data.playerInfos.Length;

        return lastStartIndex - startIndex;

    }


    protected static int onDeserialize_SC_FRAME_UPD_LDPRG(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_SC_FRAME_UPD_LDPRG data = (MessageDefinition.PACK_SC_FRAME_UPD_LDPRG)msg;
        int lastStartIndex = startIndex;

        // The returned count is one length byte plus the declared length, even when the copy was
        // clamped.
        lastStartIndex += ManagedDramevoUtilities.ParseByteArray(ref data.percents, buffer, startIndex, converter);

        return lastStartIndex - startIndex;
    }

    protected static int onDeserialize_SC_FRAME_UPD_INPUT(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_SC_FRAME_UPD_INPUT data = (MessageDefinition.PACK_SC_FRAME_UPD_INPUT)msg;
        int lastStartIndex = startIndex;

        lastStartIndex += ManagedDramevoUtilities.ParseInt64(ref data.frameNo, buffer, lastStartIndex, converter);

        // Button bytes follow the 8-byte frame number as a length-prefixed list.
        lastStartIndex += ManagedDramevoUtilities.ParseByteArray(ref data.buttons, buffer, lastStartIndex, converter);

        return lastStartIndex - startIndex;
    }

    protected static int onDeserialize_SC_START_GAME_NTF(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        // Game start carries no body, so nothing is read.
        return 0;
    }

    protected static int onDeserialize_SC_FRAME_UPD_GOVER(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_SC_FRAME_UPD_GOVER data = (MessageDefinition.PACK_SC_FRAME_UPD_GOVER)msg;
        int lastStartIndex = startIndex;

        lastStartIndex += ManagedDramevoUtilities.ParseInt64(ref data.frameNo, buffer, lastStartIndex, converter);

        return lastStartIndex - startIndex;
    }

    protected static int onDeserialize_SC_FRAME_UPD_AICHG(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_SC_FRAME_UPD_AICHG data = (MessageDefinition.PACK_SC_FRAME_UPD_AICHG)msg;
        int lastStartIndex = startIndex;

        lastStartIndex += ManagedDramevoUtilities.ParseInt64(ref data.frameNo, buffer, lastStartIndex, converter);

        // Per-player AI flags follow the frame number as a length-prefixed byte list.
        lastStartIndex += ManagedDramevoUtilities.ParseByteArray(ref data.aiStatus, buffer, lastStartIndex, converter);

        return lastStartIndex - startIndex;
    }

    protected static int onDeserialize_SC_SAMPLE_ERROR_NTF(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_SC_SAMPLE_ERROR_NTF data = (MessageDefinition.PACK_SC_SAMPLE_ERROR_NTF)msg;
        int lastStartIndex = startIndex;

        lastStartIndex += ManagedDramevoUtilities.ParseInt64(ref data.frameNo, buffer, lastStartIndex, converter);

        return lastStartIndex - startIndex;
    }

    protected static int onDeserialize_SC_PING_RES(NetworkMsg msg, byte[] buffer, int startIndex, BitConverter converter)
    {
        MessageDefinition.PACK_SC_PING_RES data = (MessageDefinition.PACK_SC_PING_RES)msg;
        int lastStartIndex = startIndex;

        lastStartIndex += ManagedDramevoUtilities.ParseInt64(ref data.mills, buffer, lastStartIndex, converter);

        return lastStartIndex - startIndex;
    }
    #endregion
}
