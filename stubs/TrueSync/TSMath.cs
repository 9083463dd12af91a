// Stand-in for TrueSync (TrueSync.TSMath): fixed-point maths on FP, integer-only and deterministic.
// Sqrt is an integer Newton iteration; Sin and Atan2 are Taylor series evaluated in FP.
using System;

namespace TrueSync
{
    public static class TSMath
    {
        public static readonly FP Pi = FP.Pi;
        public static readonly FP PiOver2 = FP.PiOver2;
        public static readonly FP Deg2Rad = FP.FromRaw(74961321);
        public static readonly FP Rad2Deg = FP.FromRaw(246083499208);

        private static readonly FP TwoPi = FP.FromRaw(26986075409);

        public static FP Abs(FP value)
        {
            return value.RawValue < 0 ? -value : value;
        }

        public static FP Max(FP a, FP b)
        {
            return a > b ? a : b;
        }

        public static int Sign(FP value)
        {
            return Math.Sign(value.RawValue);
        }

        /// <summary>Rounds to the nearest whole number, halves to even (as Math.Round).</summary>
        public static FP Round(FP value)
        {
            long fraction = value.RawValue & (FP.OneRaw - 1);
            long floor = value.RawValue - fraction;
            long half = FP.OneRaw / 2;
            if (fraction < half || (fraction == half && ((floor >> FP.FractionBits) & 1) == 0))
            {
                return FP.FromRaw(floor);
            }
            return FP.FromRaw(floor + FP.OneRaw);
        }

        public static FP Sqrt(FP value)
        {
            if (value.RawValue < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(value), "Square root of a negative number.");
            }
            // sqrt(raw / 2^32) * 2^32 = sqrt(raw * 2^32)
            UInt128 n = (UInt128)(ulong)value.RawValue << FP.FractionBits;
            if (n == 0)
            {
                return FP.Zero;
            }
            UInt128 x = n;
            UInt128 y = (x + 1) >> 1;
            while (y < x)
            {
                x = y;
                y = (x + n / x) >> 1;
            }
            return FP.FromRaw((long)(ulong)x);
        }

        public static FP Sin(FP angle)
        {
            // Bring the angle into [-pi, pi], then into [-pi/2, pi/2] where the series converges fast.
            FP x = angle % TwoPi;
            if (x > Pi)
            {
                x -= TwoPi;
            }
            else if (x < -Pi)
            {
                x += TwoPi;
            }
            if (x > PiOver2)
            {
                x = Pi - x;
            }
            else if (x < -PiOver2)
            {
                x = -Pi - x;
            }
            FP x2 = x * x;
            FP term = x;
            FP sum = x;
            for (int k = 1; term.RawValue != 0; k++)
            {
                term = -(term * x2) / ((2 * k) * (2 * k + 1));
                sum += term;
            }
            return sum;
        }

        public static FP Cos(FP angle)
        {
            return Sin(angle % TwoPi + PiOver2);
        }

        public static FP Atan2(FP y, FP x)
        {
            if (x.RawValue == 0 && y.RawValue == 0)
            {
                return FP.Zero;
            }
            FP ax = Abs(x);
            FP ay = Abs(y);
            FP angle = ay <= ax ? Atan(ay / ax) : PiOver2 - Atan(ax / ay);
            if (x.RawValue < 0)
            {
                angle = Pi - angle;
            }
            return y.RawValue < 0 ? -angle : angle;
        }

        /// <summary>atan for 0 &lt;= z &lt;= 1: two half-angle steps bring z under 0.2, then the series.</summary>
        private static FP Atan(FP z)
        {
            for (int i = 0; i < 2; i++)
            {
                z = z / (FP.One + Sqrt(FP.One + z * z));
            }
            FP z2 = z * z;
            FP power = z;
            FP sum = z;
            for (int k = 1; power.RawValue != 0; k++)
            {
                power = -(power * z2);
                sum += power / (2 * k + 1);
            }
            return sum * 4;
        }
    }
}
