// Stand-in for the physics engine (FarseerPhysics.Dynamics.Contacts): a contact is a pair of fixtures whose
// world boxes touch; its manifold is taken from the overlap of the two boxes.
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using TrueSync;

namespace FarseerPhysics.Dynamics.Contacts
{
    public class Contact
    {
        private TSVector2 normal;
        private FixedArray2<TSVector2> points;

        internal Contact(Fixture fixtureA, Fixture fixtureB)
        {
            FixtureA = fixtureA;
            FixtureB = fixtureB;
            Enabled = true;
        }

        public Fixture FixtureA { get; private set; }
        public Fixture FixtureB { get; private set; }
        public Manifold Manifold;

        /// <summary>Set back to true at each step; false means no response for this step.</summary>
        public bool Enabled { get; set; }

        /// <summary>While true the contact keeps reporting but never pushes the bodies apart.</summary>
        public bool IsSensor { get; set; }

        /// <summary>Found again in the current step.</summary>
        internal bool Found;

        public void Disable()
        {
            Enabled = false;
        }

        /// <summary>The stand-in has no friction solver, so there is no mixed friction to reset.</summary>
        public void ResetFriction()
        {
        }

        /// <summary>The normal points from A to B along the shallow axis of the box overlap; the two points
        /// are the ends of the overlap across that axis, halfway through its depth.</summary>
        public void GetWorldManifold(out TSVector2 normal, out FixedArray2<TSVector2> points)
        {
            normal = this.normal;
            points = this.points;
        }

        internal void Evaluate()
        {
            AABB a = FixtureA.ComputeAABB();
            AABB b = FixtureB.ComputeAABB();
            bool alongX;
            int side;
            FP depth;
            if (!World.Penetration(ref a, ref b, out alongX, out side, out depth))
            {
                Manifold.PointCount = 0;
                return;
            }
            FP lowX = TSMath.Max(a.LowerBound.x, b.LowerBound.x);
            FP highX = a.UpperBound.x < b.UpperBound.x ? a.UpperBound.x : b.UpperBound.x;
            FP lowY = TSMath.Max(a.LowerBound.y, b.LowerBound.y);
            FP highY = a.UpperBound.y < b.UpperBound.y ? a.UpperBound.y : b.UpperBound.y;
            if (alongX)
            {
                normal = new TSVector2(-side, 0);
                FP midX = (lowX + highX) / 2;
                points.Value0 = new TSVector2(midX, lowY);
                points.Value1 = new TSVector2(midX, highY);
            }
            else
            {
                normal = new TSVector2(0, -side);
                FP midY = (lowY + highY) / 2;
                points.Value0 = new TSVector2(lowX, midY);
                points.Value1 = new TSVector2(highX, midY);
            }
            Manifold.PointCount = 2;
        }
    }

    /// <summary>One entry of a body's contact list.</summary>
    public class ContactEdge
    {
        public Contact Contact { get; internal set; }
        public ContactEdge Next { get; internal set; }
    }

    /// <summary>Handed to PostSolve; the stand-in solves no impulses, so it carries none.</summary>
    public class ContactVelocityConstraint
    {
    }
}
