/*
 * Reads fixed-width numbers, zero-terminated UTF-8 strings and length-prefixed arrays from a byte
 * buffer. Each parser writes its result through a ref argument and returns how many bytes it
 * consumed. Callers add that count to their running index to reach the next field. Array lengths
 * are a single prefix byte, so a list holds at most 255 entries.
 */
using System;
using NetworkMessage;
using Ionic.Zlib;
using PelvoNia;
using BitConverter = PelvoNia.BitConverter;

public static class ManagedDramevoUtilities
{
    public static int ParseString(ref string str, byte[] buffer, int startIndex)
    {
        int currentIndex = startIndex;
        // The scan stops at the first zero byte or at the end of the buffer.
        for (; currentIndex < buffer.Length; currentIndex++)
        {
            if (buffer[currentIndex] == 0)
            {
                break;
            }
        }

        int len = currentIndex - startIndex;
        str = System.Text.Encoding.UTF8.GetString(buffer, startIndex, len);
        // The +1 skips the terminator, so "ab" followed by zero returns 3. With no terminator, the
        // count still includes one byte past the end.
        return len + 1;
    }

    public static int ParseInt64(ref long num, byte[] buffer, int startIndex, BitConverter converter)
    {
        num = converter.ToInt64(buffer, startIndex);
        return 8;
    }

    public static int ParseUInt64(ref ulong num, byte[] buffer, int startIndex, BitConverter converter)
    {
        num = converter.ToUInt64(buffer, startIndex);
        return 8;
    }

    public static int ParseInt32(ref int num, byte[] buffer, int startIndex, BitConverter converter)
    {
        num = converter.ToInt32(buffer, startIndex);
        return 4;
    }

    public static int ParseUInt32(ref uint num, byte[] buffer, int startIndex, BitConverter converter)
    {
        num = converter.ToUInt32(buffer, startIndex);
        return 4;
    }

    public static int ParseInt16(ref short num, byte[] buffer, int startIndex, BitConverter converter)
    {
        num = converter.ToInt16(buffer, startIndex);
        return 2;
    }

    public static int ParseUInt16(ref ushort num, byte[] buffer, int startIndex, BitConverter converter)
    {
        num = converter.ToUInt16(buffer, startIndex);
        return 2;
    }

    public static int ParseByteArray(ref GenericArray<byte> array, byte[] buffer, int startIndex, BitConverter converter)
    {
        int currentIndex = startIndex;
        int len = buffer[currentIndex++];

        // debug length check
        if (len > array.array.Length)
        {
            // Data longer than the fixed capacity is clamped with a warning, so it does not
            // overrun array.array.
            array.Length = (byte)array.array.Length;
            DebugUtil.Warn("Array from message is larger than ArrayGeneric's fixed-size");
        }
        else
        {
            array.Length = (byte)len;
        }

        Array.Copy(buffer, currentIndex, array.array, 0, array.Length);
        // The index advances by the declared length, not the copied one, so later fields stay
        // aligned. A prefix of 5 into a capacity of 4 copies 4 and returns 6.
        currentIndex += len;

        return (currentIndex - startIndex);
    }

    public static int ParseByteArray(ref byte[] array, byte[] buffer, int startIndex, BitConverter converter)
    {
        int currentIndex = startIndex;
        int len = buffer[currentIndex++];

        int copyLen = len;
        // Same clamping as the GenericArray version, but the target has no separate Length. The
        // return value still counts the declared length, so the caller cannot tell how many bytes
        // were copied.
        if (copyLen > array.Length)
        {
            copyLen = array.Length;
            DebugUtil.Warn("Array from message is larger than target array's fixed-size");
        }

        Array.Copy(buffer, currentIndex, array, 0, copyLen);
        currentIndex += len;

        return (currentIndex - startIndex);
    }

    public static int ParsePlayerDataArray(ref GenericArray<MessageDefinition.PlayerProfileInfo> datas, byte[] buffer, int startIndex, BitConverter converter)
    {
        int currentIndex = startIndex;

        byte len = buffer[currentIndex++];
        // Any existing array is replaced with one of exactly the received count.
        datas.Length = (byte)len;
        datas.array = new MessageDefinition.PlayerProfileInfo[len];

        for (int idx = 0; idx < len; idx++)
        {
            // Each entry holds isAI (1), matchTime (2), userId (4), rankLevel (1), rankScore (2)
            // and rankLvup (2), then a zero-terminated name: 12 fixed bytes plus the name and its
            // terminator.
            datas.array[idx].isAI = !(buffer[currentIndex++] == 0);

            currentIndex += ManagedDramevoUtilities.ParseUInt16(ref datas.array[idx].matchTime, buffer, currentIndex, converter);
            currentIndex += ManagedDramevoUtilities.ParseUInt32(ref datas.array[idx].userId, buffer, currentIndex, converter);
            datas.array[idx].rankLevel = buffer[currentIndex++];
            currentIndex += ManagedDramevoUtilities.ParseUInt16(ref datas.array[idx].rankScore, buffer, currentIndex, converter);
            currentIndex += ManagedDramevoUtilities.ParseUInt16(ref datas.array[idx].rankLvup, buffer, currentIndex, converter);
            currentIndex += ManagedDramevoUtilities.ParseString(ref datas.array[idx].name, buffer, currentIndex);
        }

        return (currentIndex - startIndex);
    }

    public static int ParsePlayerDataArray(ref MessageDefinition.PlayerProfileInfo[] datas, byte[] buffer, int startIndex, BitConverter converter)
    {
        int currentIndex = startIndex;

        byte len = buffer[currentIndex++];
        // This overload reads a shorter entry: only the isAI byte and a zero-terminated name.
        datas = new MessageDefinition.PlayerProfileInfo[len];

        for (int idx = 0; idx < len; idx++)
        {
            datas[idx].isAI = !(buffer[currentIndex++] == 0);
            currentIndex += ManagedDramevoUtilities.ParseString(ref datas[idx].name, buffer, currentIndex);
        }

        return (currentIndex - startIndex);
    }

    public static int ParseFrameData(ref GenericArray<FrameData> datas, byte[] buffer, int startIndex, BitConverter converter)
    {
        int currentIndex = startIndex;

        byte len = buffer[currentIndex++];
        // The ref argument is replaced with a new GenericArray sized to the count byte.
        datas = new GenericArray<FrameData>() { array = new FrameData[len], Length = len };

        for (int idx = 0; idx < len; idx++)
        {
            FrameData data;
            data = new FrameData();
            currentIndex += ManagedDramevoUtilities.ParseUInt64(ref data.frame, buffer, currentIndex, converter);

            // Each frame's button list has its own one-byte count, which follows the 8-byte frame
            // number.
            byte pkgLen = buffer[currentIndex++];
            data.buttons = new GenericArray<byte>() { array = new byte[pkgLen], Length = pkgLen };
            for (int j = 0; j < pkgLen; ++j)
            {
                data.buttons[j] = buffer[currentIndex++];
            }
            datas[idx] = data;
        }

        // The result is 1 plus, for each frame, 8 + 1 + its button count.
        return (currentIndex - startIndex);
    }
}
