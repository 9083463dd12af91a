// Stand-in for TrueSync (TrueSync.FP): a deterministic Q32.32 fixed-point number on a 64-bit raw value.
// All FP arithmetic is integer maths on RawValue; a float or double only enters through a conversion.
using System;
using System.Globalization;

namespace TrueSync
{
    public struct FP : IEquatable<FP>, IComparable<FP>
    {
        internal const int FractionBits = 32;
        internal const long OneRaw = 1L << FractionBits;

        /// <summary>The value times 2^32.</summary>
        public readonly long RawValue;

        private FP(long rawValue)
        {
            RawValue = rawValue;
        }

        internal static FP FromRaw(long rawValue)
        {
            return new FP(rawValue);
        }

        public static readonly FP Zero = FromRaw(0);
        public static readonly FP One = FromRaw(OneRaw);
        public static readonly FP Half = FromRaw(OneRaw / 2);
        public static readonly FP EN1 = FromRaw(429496730);
        public static readonly FP EN3 = FromRaw(4294967);
        public static readonly FP EN4 = FromRaw(429497);
        public static readonly FP EN5 = FromRaw(42950);
        public static readonly FP MaxValue = FromRaw(long.MaxValue);
        public static readonly FP Pi = FromRaw(13493037705);
        public static readonly FP PiOver2 = FromRaw(6746518852);

        public float AsFloat()
        {
            return (float)this;
        }

        public int AsInt()
        {
            return (int)this;
        }

        public FP Square()
        {
            return this * this;
        }

        public static FP operator +(FP a, FP b)
        {
            return FromRaw(a.RawValue + b.RawValue);
        }

        public static FP operator -(FP a, FP b)
        {
            return FromRaw(a.RawValue - b.RawValue);
        }

        public static FP operator -(FP a)
        {
            return FromRaw(-a.RawValue);
        }

        public static FP operator *(FP a, FP b)
        {
            return FromRaw((long)(((Int128)a.RawValue * b.RawValue) >> FractionBits));
        }

        // Dividing by zero does not throw: it saturates to the largest value of the dividend's sign
        // (the game divides by a kinematic body's zero mass in ZCPhysicHelper.changeBodyMass).
        public static FP operator /(FP a, FP b)
        {
            if (b.RawValue == 0)
            {
                return a.RawValue < 0 ? FromRaw(long.MinValue) : MaxValue;
            }
            return FromRaw((long)(((Int128)a.RawValue << FractionBits) / b.RawValue));
        }

        public static FP operator %(FP a, FP b)
        {
            return FromRaw(a.RawValue % b.RawValue);
        }

        public static bool operator ==(FP a, FP b)
        {
            return a.RawValue == b.RawValue;
        }

        public static bool operator !=(FP a, FP b)
        {
            return a.RawValue != b.RawValue;
        }

        public static bool operator <(FP a, FP b)
        {
            return a.RawValue < b.RawValue;
        }

        public static bool operator >(FP a, FP b)
        {
            return a.RawValue > b.RawValue;
        }

        public static bool operator <=(FP a, FP b)
        {
            return a.RawValue <= b.RawValue;
        }

        public static bool operator >=(FP a, FP b)
        {
            return a.RawValue >= b.RawValue;
        }

        public static implicit operator FP(int value)
        {
            return FromRaw((long)value << FractionBits);
        }

        /// <summary>The float's value is scaled by 2^32 (exact in double) and rounded once to the raw value.</summary>
        public static implicit operator FP(float value)
        {
            return FromRaw((long)Math.Round((double)value * OneRaw));
        }

        /// <summary>Implicit as well, since callers write double literals where an FP is expected (new TSVector2(1, 0.1)).</summary>
        public static implicit operator FP(double value)
        {
            return FromRaw((long)Math.Round(value * OneRaw));
        }

        public static explicit operator FP(long value)
        {
            return FromRaw(value << FractionBits);
        }

        public static explicit operator float(FP value)
        {
            return (float)((double)value.RawValue / OneRaw);
        }

        public static explicit operator double(FP value)
        {
            return (double)value.RawValue / OneRaw;
        }

        /// <summary>Truncates toward zero, as a cast from float does.</summary>
        public static explicit operator int(FP value)
        {
            return (int)(long)value;
        }

        public static explicit operator long(FP value)
        {
            long whole = value.RawValue >> FractionBits;
            if (value.RawValue < 0 && (value.RawValue & (OneRaw - 1)) != 0)
            {
                whole++;
            }
            return whole;
        }

        public bool Equals(FP other)
        {
            return RawValue == other.RawValue;
        }

        public override bool Equals(object obj)
        {
            return obj is FP other && RawValue == other.RawValue;
        }

        public override int GetHashCode()
        {
            return RawValue.GetHashCode();
        }

        public int CompareTo(FP other)
        {
            return RawValue.CompareTo(other.RawValue);
        }

        public override string ToString()
        {
            return ((double)this).ToString(CultureInfo.InvariantCulture);
        }
    }
}
