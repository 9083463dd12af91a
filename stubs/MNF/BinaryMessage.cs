// Stand-in for the MNF networking library (MNF.BinarySession and its binary message format): a frame is the
// BinaryMessageHeader followed by the message's public fields in declaration order, little-endian; strings
// are UTF-8 and arrays hold elements; both are prefixed by an int32 length (-1 for null); a nested object
// is a presence byte and its own fields.
using System;
using System.Buffers.Binary;
using System.Linq;
using System.Reflection;
using System.Text;
using MNF.Message;

namespace MNF
{
    public class BinarySession : TCPSession<BinaryMessageSerializer, BinaryMessageDeserializer>
    {
    }

    public class BinaryMessageSerializer : Serializer<BinaryMessageHeader>
    {
        protected override void _serialize<T>(int messageId, ref T message)
        {
            SerializedLength = BinaryCodec.writeFrame(messageId, message, getSerializedBuffer());
        }
    }

    public class BinaryMessageDeserializer : Deserializer<BinaryMessageHeader>
    {
        protected override void _deserialize(SessionBase session, ref ParsingResult parsingResult)
        {
            TCPSession client = (TCPSession)session;
            if (!client.RecvCircularBuffer.read(SerializedBuffer, SerializedHeaderSize))
            {
                parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_INCOMPLETE;
                return;
            }
            int totalSize = BinaryPrimitives.ReadUInt16LittleEndian(SerializedBuffer);
            int messageId = BinaryPrimitives.ReadUInt16LittleEndian(SerializedBuffer.AsSpan(2));
            DispatchInfo info = client.DispatchHelper.tryGetMessageDispatch(messageId);
            if (info == null || info.messageType == null || totalSize < SerializedHeaderSize)
            {
                parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_ERROR;
                return;
            }
            if (!client.RecvCircularBuffer.read(SerializedBuffer, totalSize))
            {
                parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_INCOMPLETE;
                return;
            }
            client.RecvCircularBuffer.pop(totalSize);
            session.onDataRecv(null, SerializedBuffer, totalSize);

            int offset = SerializedHeaderSize;
            parsingResult.message = BinaryCodec.read(info.messageType, SerializedBuffer, ref offset);
            parsingResult.dispatcher = info.dispatcher;
            parsingResult.messageSize = totalSize;
            parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_COMPLETE;
        }
    }

    internal static class BinaryCodec
    {
        internal const int HeaderSize = 4;

        /// <summary>Writes header and body to buffer; returns the frame length.</summary>
        internal static int writeFrame(int messageId, object message, byte[] buffer)
        {
            int length = write(message.GetType(), message, buffer, HeaderSize);
            BinaryPrimitives.WriteUInt16LittleEndian(buffer, checked((ushort)length));
            BinaryPrimitives.WriteUInt16LittleEndian(buffer.AsSpan(2), (ushort)messageId);
            return length;
        }

        private static FieldInfo[] fieldsOf(Type type)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken).ToArray();
        }

        /// <summary>Writes value at offset; returns the offset after it.</summary>
        internal static int write(Type type, object value, byte[] buffer, int offset)
        {
            Span<byte> at = buffer.AsSpan(offset);
            if (type.IsEnum)
            {
                type = Enum.GetUnderlyingType(type);
                value = Convert.ChangeType(value, type);
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: at[0] = (bool)value ? (byte)1 : (byte)0; return offset + 1;
                case TypeCode.Byte: at[0] = (byte)value; return offset + 1;
                case TypeCode.SByte: at[0] = (byte)(sbyte)value; return offset + 1;
                case TypeCode.Int16: BinaryPrimitives.WriteInt16LittleEndian(at, (short)value); return offset + 2;
                case TypeCode.UInt16: BinaryPrimitives.WriteUInt16LittleEndian(at, (ushort)value); return offset + 2;
                case TypeCode.Int32: BinaryPrimitives.WriteInt32LittleEndian(at, (int)value); return offset + 4;
                case TypeCode.UInt32: BinaryPrimitives.WriteUInt32LittleEndian(at, (uint)value); return offset + 4;
                case TypeCode.Int64: BinaryPrimitives.WriteInt64LittleEndian(at, (long)value); return offset + 8;
                case TypeCode.UInt64: BinaryPrimitives.WriteUInt64LittleEndian(at, (ulong)value); return offset + 8;
                case TypeCode.Single: BinaryPrimitives.WriteSingleLittleEndian(at, (float)value); return offset + 4;
                case TypeCode.Double: BinaryPrimitives.WriteDoubleLittleEndian(at, (double)value); return offset + 8;
                case TypeCode.String:
                    if (value == null)
                    {
                        BinaryPrimitives.WriteInt32LittleEndian(at, -1);
                        return offset + 4;
                    }
                    int byteCount = Encoding.UTF8.GetBytes((string)value, 0, ((string)value).Length, buffer, offset + 4);
                    BinaryPrimitives.WriteInt32LittleEndian(at, byteCount);
                    return offset + 4 + byteCount;
            }
            if (type.IsArray)
            {
                Array array = (Array)value;
                BinaryPrimitives.WriteInt32LittleEndian(at, array == null ? -1 : array.Length);
                offset += 4;
                for (int i = 0; array != null && i < array.Length; i++)
                {
                    offset = write(type.GetElementType(), array.GetValue(i), buffer, offset);
                }
                return offset;
            }
            if (!type.IsValueType)
            {
                at[0] = value == null ? (byte)0 : (byte)1;
                offset++;
                if (value == null)
                {
                    return offset;
                }
            }
            foreach (FieldInfo field in fieldsOf(type))
            {
                offset = write(field.FieldType, field.GetValue(value), buffer, offset);
            }
            return offset;
        }

        /// <summary>Reads a value of the type at offset and moves offset past it.</summary>
        internal static object read(Type type, byte[] buffer, ref int offset)
        {
            ReadOnlySpan<byte> at = buffer.AsSpan(offset);
            if (type.IsEnum)
            {
                return Enum.ToObject(type, read(Enum.GetUnderlyingType(type), buffer, ref offset));
            }
            switch (Type.GetTypeCode(type))
            {
                case TypeCode.Boolean: offset += 1; return at[0] != 0;
                case TypeCode.Byte: offset += 1; return at[0];
                case TypeCode.SByte: offset += 1; return (sbyte)at[0];
                case TypeCode.Int16: offset += 2; return BinaryPrimitives.ReadInt16LittleEndian(at);
                case TypeCode.UInt16: offset += 2; return BinaryPrimitives.ReadUInt16LittleEndian(at);
                case TypeCode.Int32: offset += 4; return BinaryPrimitives.ReadInt32LittleEndian(at);
                case TypeCode.UInt32: offset += 4; return BinaryPrimitives.ReadUInt32LittleEndian(at);
                case TypeCode.Int64: offset += 8; return BinaryPrimitives.ReadInt64LittleEndian(at);
                case TypeCode.UInt64: offset += 8; return BinaryPrimitives.ReadUInt64LittleEndian(at);
                case TypeCode.Single: offset += 4; return BinaryPrimitives.ReadSingleLittleEndian(at);
                case TypeCode.Double: offset += 8; return BinaryPrimitives.ReadDoubleLittleEndian(at);
                case TypeCode.String:
                    int byteCount = BinaryPrimitives.ReadInt32LittleEndian(at);
                    offset += 4;
                    if (byteCount < 0)
                    {
                        return null;
                    }
                    offset += byteCount;
                    return Encoding.UTF8.GetString(buffer, offset - byteCount, byteCount);
            }
            if (type.IsArray)
            {
                int length = BinaryPrimitives.ReadInt32LittleEndian(at);
                offset += 4;
                if (length < 0)
                {
                    return null;
                }
                Array array = Array.CreateInstance(type.GetElementType(), length);
                for (int i = 0; i < length; i++)
                {
                    array.SetValue(read(type.GetElementType(), buffer, ref offset), i);
                }
                return array;
            }
            if (!type.IsValueType)
            {
                offset++;
                if (at[0] == 0)
                {
                    return null;
                }
            }
            object value = Activator.CreateInstance(type);
            foreach (FieldInfo field in fieldsOf(type))
            {
                field.SetValue(value, read(field.FieldType, buffer, ref offset));
            }
            return value;
        }
    }
}
