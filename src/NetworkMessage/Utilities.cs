using System;

namespace NetworkMessage
{
    public static class Utilities
    {
        /// <summary>
        /// Copies src into dst's storage (grown if too small) and sets dst.Length.
        /// </summary>
        public static void CopyArray<T>(T[] src, ref GenericArray<T> dst)
        {
            if (dst.array == null || dst.array.Length < src.Length)
            {
                dst.array = new T[src.Length];
            }
            Array.Copy(src, dst.array, src.Length);
            dst.Length = (byte)src.Length;
        }

        /// <summary>
        /// A new array of the Length elements in use, so it outlives the pooled message.
        /// </summary>
        public static T[] GetArrayCopy<T>(GenericArray<T> src)
        {
            T[] copy = new T[src.Length];
            Array.Copy(src.array, copy, src.Length);
            return copy;
        }
    }
}
