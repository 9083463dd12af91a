// Stand-in for TrueSync (TrueSync.TSVector2): a 2D vector of FP, fields x/y with X/Y properties over them.
using System;

namespace TrueSync
{
    public struct TSVector2 : IEquatable<TSVector2>
    {
        public FP x;
        public FP y;

        public static readonly TSVector2 Zero = new TSVector2(0, 0);
        public static readonly TSVector2 right = new TSVector2(1, 0);
        public static readonly TSVector2 up = new TSVector2(0, 1);

        public TSVector2(FP x, FP y)
        {
            this.x = x;
            this.y = y;
        }

        public FP X
        {
            get { return x; }
            set { x = value; }
        }

        public FP Y
        {
            get { return y; }
            set { y = value; }
        }

        public FP magnitude
        {
            get { return TSMath.Sqrt(LengthSquared()); }
        }

        public FP LengthSquared()
        {
            return x * x + y * y;
        }

        public void Set(FP x, FP y)
        {
            this.x = x;
            this.y = y;
        }

        public static FP Distance(TSVector2 a, TSVector2 b)
        {
            return TSMath.Sqrt(DistanceSquared(a, b));
        }

        public static FP DistanceSquared(TSVector2 a, TSVector2 b)
        {
            return (a - b).LengthSquared();
        }

        public static TSVector2 operator +(TSVector2 a, TSVector2 b)
        {
            return new TSVector2(a.x + b.x, a.y + b.y);
        }

        public static TSVector2 operator -(TSVector2 a, TSVector2 b)
        {
            return new TSVector2(a.x - b.x, a.y - b.y);
        }

        public static TSVector2 operator -(TSVector2 a)
        {
            return new TSVector2(-a.x, -a.y);
        }

        public static TSVector2 operator *(TSVector2 a, FP s)
        {
            return new TSVector2(a.x * s, a.y * s);
        }

        public static TSVector2 operator *(FP s, TSVector2 a)
        {
            return new TSVector2(a.x * s, a.y * s);
        }

        public static bool operator ==(TSVector2 a, TSVector2 b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(TSVector2 a, TSVector2 b)
        {
            return !(a == b);
        }

        public bool Equals(TSVector2 other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is TSVector2 other && this == other;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
