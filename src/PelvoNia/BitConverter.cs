/*
 * Converts between integers and raw bytes by overlaying each type on the same eight bytes of one
 * explicit-layout struct, so bytes come out in the machine's native order. Each instance reuses
 * one struct and three fixed arrays. GetByte returns the same 2-, 4- or 8-byte array on every call
 * of that size, so a result is overwritten by the next such call and must be copied if kept.
 * Because this state is shared, two threads using one instance at once interfere with each other.
 */
using System;
using System.Runtime.InteropServices;
namespace PelvoNia
{
    public class BitConverter
    {
        /// <summary>
        /// The integer members share offset 0 and b0..b7 cover one byte each, so writing one member
        /// and reading another reinterprets the same memory. Size = 8 fixes the width.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Size = 8)]
        struct BitConverterHelper
        {
            [FieldOffset(0)]
            public Int64 l;

            [FieldOffset(0)]
            public UInt64 ul;

            [FieldOffset(0)]
            public Int32 i;

            [FieldOffset(0)]
            public UInt32 ui;

            [FieldOffset(0)]
            public Int16 s;

            [FieldOffset(0)]
            public UInt16 us;

            [FieldOffset(0)]
            public float f;

            [FieldOffset(0)]
            public double d;

            [FieldOffset(0)]
            public byte b0;

            [FieldOffset(1)]
            public byte b1;

            [FieldOffset(2)]
            public byte b2;

            [FieldOffset(3)]
            public byte b3;

            [FieldOffset(4)]
            public byte b4;

            [FieldOffset(5)]
            public byte b5;

            [FieldOffset(6)]
            public byte b6;

            [FieldOffset(7)]
            public byte b7;

        }
        public BitConverter()
        {
            helper = new BitConverterHelper();
            array2byte = new byte[2];
            array4byte = new byte[4];
            array8byte = new byte[8];
        }

        BitConverterHelper helper;
        byte[] array2byte;
        byte[] array4byte;
        byte[] array8byte;

        public byte[] GetByte(Int64 value)
        {
            // On a little-endian machine, 0x0102030405060708 yields the bytes 08 07 06 05 04 03 02
            // 01.
            helper.l = value;
            array8byte[0] = helper.b0;
            array8byte[1] = helper.b1;
            array8byte[2] = helper.b2;
            array8byte[3] = helper.b3;
            array8byte[4] = helper.b4;
            array8byte[5] = helper.b5;
            array8byte[6] = helper.b6;
            array8byte[7] = helper.b7;
            return array8byte;
        }

        public byte[] GetByte(UInt64 value)
        {
            helper.ul = value;
            array8byte[0] = helper.b0;
            array8byte[1] = helper.b1;
            array8byte[2] = helper.b2;
            array8byte[3] = helper.b3;
            array8byte[4] = helper.b4;
            array8byte[5] = helper.b5;
            array8byte[6] = helper.b6;
            array8byte[7] = helper.b7;
            return array8byte;
        }

        public byte[] GetByte(Int32 value)
        {
            // Only b0..b3 are copied; the upper four bytes may hold an earlier value but are not
            // returned.
            helper.i = value;
            array4byte[0] = helper.b0;
            array4byte[1] = helper.b1;
            array4byte[2] = helper.b2;
            array4byte[3] = helper.b3;
            return array4byte;
        }

        public byte[] GetByte(UInt32 value)
        {
            helper.ui = value;
            array4byte[0] = helper.b0;
            array4byte[1] = helper.b1;
            array4byte[2] = helper.b2;
            array4byte[3] = helper.b3;
            return array4byte;
        }

        public byte[] GetByte(Int16 value)
        {
            helper.s = value;
            array2byte[0] = helper.b0;
            array2byte[1] = helper.b1;
            return array2byte;
        }

        public byte[] GetByte(UInt16 value)
        {
            helper.us = value;
            array2byte[0] = helper.b0;
            array2byte[1] = helper.b1;
            return array2byte;
        }

        public Int64 ToInt64(byte[] buffer, int startIndex)
        {
            // All eight bytes are written before l is read, so nothing from an earlier call leaks
            // in.
            helper.b0 = buffer[startIndex];
            helper.b1 = buffer[startIndex + 1];
            helper.b2 = buffer[startIndex + 2];
            helper.b3 = buffer[startIndex + 3];
            helper.b4 = buffer[startIndex + 4];
            helper.b5 = buffer[startIndex + 5];
            helper.b6 = buffer[startIndex + 6];
            helper.b7 = buffer[startIndex + 7];
            return helper.l;
        }

        public UInt64 ToUInt64(byte[] buffer, int startIndex)
        {
            helper.b0 = buffer[startIndex];
            helper.b1 = buffer[startIndex + 1];
            helper.b2 = buffer[startIndex + 2];
            helper.b3 = buffer[startIndex + 3];
            helper.b4 = buffer[startIndex + 4];
            helper.b5 = buffer[startIndex + 5];
            helper.b6 = buffer[startIndex + 6];
            helper.b7 = buffer[startIndex + 7];
            return helper.ul;
        }

        public Int32 ToInt32(byte[] buffer, int startIndex)
        {
            // Only the low four bytes are set, and i reads just those, so leftover upper bytes
            // don't affect the result.
            helper.b0 = buffer[startIndex];
            helper.b1 = buffer[startIndex + 1];
            helper.b2 = buffer[startIndex + 2];
            helper.b3 = buffer[startIndex + 3];
            return helper.i;
        }

        public UInt32 ToUInt32(byte[] buffer, int startIndex)
        {
            helper.b0 = buffer[startIndex];
            helper.b1 = buffer[startIndex + 1];
            helper.b2 = buffer[startIndex + 2];
            helper.b3 = buffer[startIndex + 3];
            return helper.ui;
        }

        /// <summary>
        /// On a little-endian machine, bytes FF 7F give 32767 and bytes 00 80 give -32768.
        /// </summary>
        public Int16 ToInt16(byte[] buffer, int startIndex)
        {
            helper.b0 = buffer[startIndex];
            helper.b1 = buffer[startIndex + 1];
            return helper.s;
        }

        public UInt16 ToUInt16(byte[] buffer, int startIndex)
        {
            helper.b0 = buffer[startIndex];
            helper.b1 = buffer[startIndex + 1];
            return helper.us;
        }
    }
}
