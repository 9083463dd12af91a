/*
 * Frames outgoing messages and parses incoming ones for a TCP session. The serializer reserves
 * four header bytes and lets the marshaler write the body after them. It then fills in two bytes
 * of total length and two bytes of message id. The deserializer peeks at the header, checks that
 * the id has a dispatcher and that the whole packet has arrived, then reads it, fills an allocated
 * message and pops the packet.
 */
using System;
using NetworkMessage;
using MNF;
using MNF.Message;


public class ManagedDramevoMessageSerializer : Serializer<BinaryMessageHeader>
{
    protected ManagedDramevoMarshaler marshaler = new ManagedDramevoMarshaler();

    ///<summary>
    ///netowrk msg -> binary package
    ///</summary>
    protected override void _serialize<TMessageData>(int messageId, ref TMessageData managedData)
    {
        byte[] serializedBuffer = getSerializedBuffer();

        int actualLength = marshaler.Serialize(messageId, managedData as NetworkMsg, serializedBuffer, 4/*leave place for header*/, marshaler.Converter);

        // The length counts the header too, so a 10-byte body gives 14.
        SerializedLength = actualLength + 4;

        byte[] sizeBuffer = marshaler.Converter.GetByte(SerializedLength);
        // Only the first two bytes of each converted value are kept; the deserializer reads byte 0
        // as the low byte and byte 1 as the high byte.
        serializedBuffer[0] = sizeBuffer[0];
        serializedBuffer[1] = sizeBuffer[1];

        byte[] mids = marshaler.Converter.GetByte(messageId);
        serializedBuffer[2] = mids[0];
        serializedBuffer[3] = mids[1];
    }


}

public class ManagedDramevoMessageDeserializer : Deserializer<BinaryMessageHeader>
{
    protected ManagedDramevoMarshaler marshaler = new ManagedDramevoMarshaler();

    ///<summary>
    ///binary package --> network msg
    ///</summary>
    protected override void _deserialize(SessionBase session, ref ParsingResult parsingResult)
    {
        TCPSession client = (session as TCPSession);

        // if header is incomplete , continue
        if (client.RecvCircularBuffer.ReadableSize < SerializedHeaderSize)
        {
            // Nothing is popped on this return, so the next call retries once more data has
            // arrived.
            parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_INCOMPLETE;
            return;
        }

        // header readable, peek
        if (!client.RecvCircularBuffer.read(SerializedBuffer, SerializedHeaderSize))
        {
            parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_ERROR;
            return;
        }

        // message total size, htons
        int totalPackageSize = SerializedBuffer[1] * 0x100 + SerializedBuffer[0];
        // Byte 1 is the high byte, so bytes 0x0E 0x00 give a total of 14. The body size is that
        // total minus the header size.
        int bodySize = totalPackageSize - SerializedHeaderSize;

        // message id 
        int messageId = SerializedBuffer[3] * 0x100 + SerializedBuffer[2];

        session.onDataRecv(null, SerializedBuffer, SerializedHeaderSize);

        // parse dispatcher from message id
        DispatchInfo info = client.DispatchHelper.tryGetMessageDispatch(messageId);
        // An unknown id is a parse error, found before waiting for the body.
        if (info == null)
        {
            parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_ERROR;
            return;
        }

        // make sure message is completed by total length
        if (client.RecvCircularBuffer.ReadableSize < totalPackageSize)
        {
            // The whole packet, header included, must be readable, since nothing is popped until
            // the end.
            parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_INCOMPLETE;
            return;
        }

        // we got it
        if (!client.RecvCircularBuffer.read(SerializedBuffer, SerializedHeaderSize, bodySize))
        {
            parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_ERROR;
            return;
        }

        // alloc message base on messageid; and info.messageType;

        NetworkMsg dataInst = MsgAllocator.Alloc(messageId, info.messageType);

        marshaler.Deserialize(messageId, dataInst, SerializedBuffer, 0, marshaler.Converter);


        parsingResult.parsingResultEnum = ParsingResult.ParsingResultEnum.PARSING_COMPLETE;

        parsingResult.dispatcher = info.dispatcher;

        parsingResult.message = dataInst;

        parsingResult.messageSize = totalPackageSize;

        // Popping last means an error or incomplete return never drops bytes from the stream.
        client.RecvCircularBuffer.pop(totalPackageSize);
    }
}
