// Stand-in for the MNF networking library (MNF.Serializer<THeader>, MNF.Deserializer<THeader>,
// MNF.Message.BinaryMessageHeader): the hooks through which a session turns messages into bytes and back.
using System.Runtime.InteropServices;

namespace MNF.Message
{
    /// <summary>The 4-byte frame header: total size, then message id, both uint16 little-endian.</summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct BinaryMessageHeader
    {
        public ushort messageSize;
        public ushort messageId;
    }
}

namespace MNF
{
    public abstract class Serializer
    {
        /// <summary>A frame's size field is 16 bits, so no frame is longer than this.</summary>
        public const int MaxFrameSize = 0xffff;

        private readonly byte[] serializedBuffer = new byte[MaxFrameSize];

        /// <summary>Length of the frame the last serialize wrote to the buffer.</summary>
        public int SerializedLength { get; set; }

        public byte[] getSerializedBuffer()
        {
            return serializedBuffer;
        }

        /// <summary>Writes one whole frame (header and body) to the buffer and sets SerializedLength.</summary>
        public void serialize<T>(int messageId, ref T message)
        {
            SerializedLength = 0;
            _serialize(messageId, ref message);
        }

        protected abstract void _serialize<T>(int messageId, ref T message);
    }

    public abstract class Serializer<THeader> : Serializer where THeader : struct
    {
    }

    public abstract class Deserializer
    {
        protected Deserializer(int headerSize)
        {
            SerializedHeaderSize = headerSize;
        }

        /// <summary>Scratch space for one frame read out of the session's receive buffer.</summary>
        public byte[] SerializedBuffer { get; } = new byte[Serializer.MaxFrameSize];

        public int SerializedHeaderSize { get; }

        /// <summary>Takes at most one message off the session's receive buffer.</summary>
        public void deserialize(SessionBase session, ref ParsingResult parsingResult)
        {
            _deserialize(session, ref parsingResult);
        }

        protected abstract void _deserialize(SessionBase session, ref ParsingResult parsingResult);
    }

    public abstract class Deserializer<THeader> : Deserializer where THeader : struct
    {
        protected Deserializer() : base(Marshal.SizeOf<THeader>())
        {
        }
    }
}
