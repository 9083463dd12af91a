// Stand-in for the physics engine (FarseerPhysics.Collision): axis-aligned boxes and the contact manifold.
using TrueSync;

namespace FarseerPhysics.Collision
{
    public struct AABB
    {
        public TSVector2 LowerBound;
        public TSVector2 UpperBound;

        public AABB(TSVector2 min, TSVector2 max)
        {
            LowerBound = min;
            UpperBound = max;
        }

        /// <summary>True when the boxes overlap or touch.</summary>
        internal static bool TestOverlap(ref AABB a, ref AABB b)
        {
            return a.LowerBound.x <= b.UpperBound.x && b.LowerBound.x <= a.UpperBound.x
                && a.LowerBound.y <= b.UpperBound.y && b.LowerBound.y <= a.UpperBound.y;
        }
    }

    public struct Manifold
    {
        public int PointCount;
    }
}
