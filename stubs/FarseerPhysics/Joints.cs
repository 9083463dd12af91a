// Stand-in for the physics engine (FarseerPhysics.Dynamics.Joints): joints hold their settings and link their
// two bodies (bodies joined with CollideConnected false do not collide); World.Step holds a revolute joint to a
// static body at its anchor and a weld's body A on body B, and solves nothing else.
using TrueSync;

namespace FarseerPhysics.Dynamics.Joints
{
    public abstract class FarseerJoint
    {
        protected FarseerJoint(Body bodyA, Body bodyB, TSVector2 localAnchorA, TSVector2 localAnchorB)
        {
            BodyA = bodyA;
            BodyB = bodyB;
            LocalAnchorA = localAnchorA;
            LocalAnchorB = localAnchorB;
        }

        public Body BodyA { get; private set; }
        public Body BodyB { get; private set; }
        public TSVector2 LocalAnchorA { get; set; }
        public TSVector2 LocalAnchorB { get; set; }
        public bool CollideConnected { get; set; }
        public object UserData { get; set; }

        internal JointEdge EdgeA;
        internal JointEdge EdgeB;
    }

    /// <summary>One entry of a body's joint list.</summary>
    public class JointEdge
    {
        public FarseerJoint Joint { get; internal set; }
        internal Body Other;
        internal JointEdge Prev;
        internal JointEdge Next;
    }

    public class RevoluteJoint : FarseerJoint
    {
        public RevoluteJoint(Body bodyA, Body bodyB, TSVector2 localAnchorA, TSVector2 localAnchorB)
            : base(bodyA, bodyB, localAnchorA, localAnchorB)
        {
        }

        public bool LimitEnabled { get; set; }
        public FP LowerLimit { get; set; }
        public FP UpperLimit { get; set; }
        public bool MotorEnabled { get; set; }
        public FP MotorSpeed { get; set; }
        public FP MaxMotorTorque { get; set; }

        public void SetLimits(FP lower, FP upper)
        {
            LowerLimit = lower;
            UpperLimit = upper;
        }
    }

    public class RopeJoint : FarseerJoint
    {
        /// <summary>MaxLength starts as the distance between the two anchors.</summary>
        public RopeJoint(Body bodyA, Body bodyB, TSVector2 localAnchorA, TSVector2 localAnchorB)
            : base(bodyA, bodyB, localAnchorA, localAnchorB)
        {
            MaxLength = TSVector2.Distance(bodyA.GetWorldPoint(localAnchorA), bodyB.GetWorldPoint(localAnchorB));
        }

        public FP MaxLength { get; set; }
    }

    public class WeldJoint : FarseerJoint
    {
        public WeldJoint(Body bodyA, Body bodyB, TSVector2 localAnchorA, TSVector2 localAnchorB)
            : base(bodyA, bodyB, localAnchorA, localAnchorB)
        {
        }
    }

    public class PrismaticJoint : FarseerJoint
    {
        public PrismaticJoint(Body bodyA, Body bodyB, TSVector2 localAnchorA, TSVector2 localAnchorB, TSVector2 axis)
            : base(bodyA, bodyB, localAnchorA, localAnchorB)
        {
            Axis = axis;
        }

        internal TSVector2 Axis { get; private set; }
        public bool LimitEnabled { get; set; }
        public FP LowerLimit { get; set; }
        public FP UpperLimit { get; set; }
        public bool MotorEnabled { get; set; }

        public void SetLimits(FP lower, FP upper)
        {
            LowerLimit = lower;
            UpperLimit = upper;
        }
    }
}
