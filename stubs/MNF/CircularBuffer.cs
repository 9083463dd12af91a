// Stand-in for the MNF networking library (MNF.CircularBuffer): the receive ring buffer of a session.
// The socket thread writes at the tail; the main thread peeks with read and consumes with pop.
using System;

namespace MNF
{
    public class CircularBuffer
    {
        private readonly object gate = new object();
        private byte[] buffer;
        private int head;
        private int count;

        public CircularBuffer(int capacity)
        {
            buffer = new byte[capacity];
        }

        public int ReadableSize
        {
            get { lock (gate) { return count; } }
        }

        /// <summary>Appends bytes; the buffer grows when they don't fit.</summary>
        public void write(byte[] source, int offset, int size)
        {
            lock (gate)
            {
                if (count + size > buffer.Length)
                {
                    byte[] bigger = new byte[Math.Max(buffer.Length * 2, count + size)];
                    copyOut(0, bigger, count);
                    buffer = bigger;
                    head = 0;
                }
                int tail = (head + count) % buffer.Length;
                int first = Math.Min(size, buffer.Length - tail);
                Array.Copy(source, offset, buffer, tail, first);
                Array.Copy(source, offset + first, buffer, 0, size - first);
                count += size;
            }
        }

        /// <summary>Copies the first size readable bytes to dest[0..] without consuming them.</summary>
        public bool read(byte[] dest, int size)
        {
            return read(dest, 0, size);
        }

        /// <summary>Copies size bytes, starting offset bytes past the read position, to dest[0..] without consuming them.</summary>
        public bool read(byte[] dest, int offset, int size)
        {
            lock (gate)
            {
                if (offset < 0 || size < 0 || offset + size > count || size > dest.Length)
                {
                    return false;
                }
                copyOut(offset, dest, size);
                return true;
            }
        }

        /// <summary>Consumes size bytes.</summary>
        public bool pop(int size)
        {
            lock (gate)
            {
                if (size < 0 || size > count)
                {
                    return false;
                }
                head = (head + size) % buffer.Length;
                count -= size;
                return true;
            }
        }

        private void copyOut(int offset, byte[] dest, int size)
        {
            int start = (head + offset) % buffer.Length;
            int first = Math.Min(size, buffer.Length - start);
            Array.Copy(buffer, start, dest, 0, first);
            Array.Copy(buffer, 0, dest, first, size - first);
        }
    }
}
