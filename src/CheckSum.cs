 
/// <summary>
/// Computes a 16-bit Fletcher-style checksum over the first size bytes of data, with both sums
/// starting at 255. Both sums are folded every 20 bytes so they stay within ushort range, and the
/// high sum goes in the upper byte.
/// </summary>
public static class CheckSum
{
    public static ushort Fletcher16(byte[] data, int size)
    {
        ushort Low = 255;
        ushort High = 255;
        int Length;
        int Tlen = 0;

        while (size > 0) {
            Length = (size >= 20 ? 20 : size);
            size -= Length;
            do {
                High += Low += data[Tlen++];
                Length--;
            } while (Length > 0);

            Low = (ushort)((Low & 0xFF) + (Low >> 8));
            High = (ushort)((High & 0xFF) + (High >> 8));
        }

        Low = (ushort)((Low & 0xFF) + (Low >> 8));
        High = (ushort)((High & 0xFF) + (High >> 8));

        return (ushort)((High << 8) | Low);
    }
}
