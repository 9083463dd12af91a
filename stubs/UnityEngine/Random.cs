// Stand-in for the Unity engine (UnityEngine.Random): random ranges from one seeded System.Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>A float in [min, max], both ends included.</summary>
        public static float Range(float min, float max)
        {
            float t = generator.Next(0x1000001) / (float)0x1000000;
            return min + (max - min) * t;
        }

        /// <summary>An int in [min, max), max excluded; min when the range is empty.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }
    }
}
