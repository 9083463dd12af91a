using TrueSync;

namespace PelvoNia
{
    /// <summary>
    /// The lockstep random generator: a splitmix64 sequence on integers, so every client draws the
    /// same numbers from the same seed. Each maximum is exclusive.
    /// </summary>
    public static class VKRandom
    {
        private static ulong state;

        public static void SetSeed(int seed)
        {
            state = (ulong)(uint)seed;
        }

        private static ulong Next()
        {
            unchecked
            {
                state += 0x9E3779B97F4A7C15UL;
                ulong z = state;
                z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
                z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
                return z ^ (z >> 31);
            }
        }

        /// <summary>
        /// 24 random bits, a fraction in [0, 1) counted in 1/2^24.
        /// </summary>
        private static int Next24()
        {
            return (int)(Next() >> 40);
        }

        /// <summary>
        /// min when the range is empty.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return (int)(min + (long)(Next() % (ulong)((long)max - min)));
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * (Next24() / 16777216f);
        }

        public static FP RangeTS(float min, float max)
        {
            FP low = min;
            FP high = max;
            return low + (high - low) * ((FP)Next24() / 16777216);
        }
    }
}
