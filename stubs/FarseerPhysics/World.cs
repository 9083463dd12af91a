// Stand-in for the physics engine (FarseerPhysics.Dynamics.World, ContactManager): a plain fixed-point world.
// Step moves bodies by velocity, gravity and damping, then finds fixtures whose world boxes touch, reports
// them to the ContactManager delegates and pushes a dynamic body out of a static or kinematic one along the
// shallow axis of the box overlap. No rotation dynamics, no friction or restitution; the only joints solved are a
// revolute joint to a static body, which holds the other body at its anchor, and a weld, which carries its body A
// with body B.
using System;
using System.Collections.Generic;
using System.Linq;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using TrueSync;

namespace FarseerPhysics.Dynamics
{
    /// <summary>Return false to disable the new contact for this step.</summary>
    public delegate bool BeginContactDelegate(Contact contact);

    public delegate void EndContactDelegate(Contact contact);

    public delegate void PreSolveDelegate(Contact contact, ref Manifold oldManifold);

    public delegate void PostSolveDelegate(Contact contact, ContactVelocityConstraint impulse);

    /// <summary>Return -1 to ignore the fixture, 0 to stop, the fraction to clip the ray there, 1 to go on.</summary>
    public delegate FP RayCastCallback(Fixture fixture, TSVector2 point, TSVector2 normal, FP fraction);

    public class ContactManager
    {
        private readonly Dictionary<(Fixture, Fixture), Contact> pairs = new Dictionary<(Fixture, Fixture), Contact>();
        private readonly ContactVelocityConstraint constraint = new ContactVelocityConstraint();

        public BeginContactDelegate BeginContact;
        public EndContactDelegate EndContact;
        public PreSolveDelegate PreSolve;
        public PostSolveDelegate PostSolve;

        /// <summary>The touching contacts, oldest first.</summary>
        public List<Contact> ContactList { get; } = new List<Contact>();

        /// <summary>Finds the touching pairs: BeginContact for new ones, PreSolve for all non-sensor ones,
        /// EndContact for those that stopped touching.</summary>
        internal void Collide(List<Body> bodies)
        {
            List<Fixture> fixtures = new List<Fixture>();
            List<AABB> boxes = new List<AABB>();
            foreach (Body body in bodies)
            {
                if (!body.Enabled)
                {
                    continue;
                }
                foreach (Fixture fixture in body.FixtureList)
                {
                    fixtures.Add(fixture);
                    boxes.Add(fixture.ComputeAABB());
                }
            }
            foreach (Contact contact in ContactList)
            {
                contact.Found = false;
            }
            for (int i = 0; i < fixtures.Count; i++)
            {
                AABB boxA = boxes[i];
                for (int j = i + 1; j < fixtures.Count; j++)
                {
                    AABB boxB = boxes[j];
                    if (!AABB.TestOverlap(ref boxA, ref boxB) || !ShouldCollide(fixtures[i], fixtures[j]))
                    {
                        continue;
                    }
                    Contact contact;
                    Manifold oldManifold;
                    if (pairs.TryGetValue((fixtures[i], fixtures[j]), out contact))
                    {
                        oldManifold = contact.Manifold;
                        contact.Enabled = true;
                        contact.Found = true;
                        contact.Evaluate();
                    }
                    else
                    {
                        contact = new Contact(fixtures[i], fixtures[j]);
                        oldManifold = contact.Manifold;
                        contact.Found = true;
                        pairs.Add((fixtures[i], fixtures[j]), contact);
                        ContactList.Add(contact);
                        contact.Evaluate();
                        if (BeginContact != null && !BeginContact(contact))
                        {
                            contact.Enabled = false;
                        }
                    }
                    if (PreSolve != null && !contact.FixtureA.IsSensor && !contact.FixtureB.IsSensor)
                    {
                        PreSolve(contact, ref oldManifold);
                    }
                }
            }
            End(ContactList.Where(c => !c.Found).ToList());
        }

        /// <summary>Pushes each dynamic body out of the static or kinematic body it touches, then PostSolve.</summary>
        internal void Solve()
        {
            for (int i = 0; i < ContactList.Count; i++)
            {
                Contact contact = ContactList[i];
                if (!contact.Enabled || contact.IsSensor || contact.FixtureA.IsSensor || contact.FixtureB.IsSensor)
                {
                    continue;
                }
                bool dynamicA = contact.FixtureA.Body.BodyType == BodyType.Dynamic;
                bool dynamicB = contact.FixtureB.Body.BodyType == BodyType.Dynamic;
                if (dynamicA && !dynamicB)
                {
                    PushOut(contact.FixtureA, contact.FixtureB);
                }
                else if (dynamicB && !dynamicA)
                {
                    PushOut(contact.FixtureB, contact.FixtureA);
                }
                if (PostSolve != null)
                {
                    PostSolve(contact, constraint);
                }
            }
        }

        internal void RemoveContactsOf(Body body)
        {
            End(ContactList.Where(c => c.FixtureA.Body == body || c.FixtureB.Body == body).ToList());
        }

        /// <summary>Rebuilds every body's ContactList from the touching contacts.</summary>
        internal void RebuildEdges(List<Body> bodies)
        {
            foreach (Body body in bodies)
            {
                body.ContactList = null;
            }
            for (int i = ContactList.Count - 1; i >= 0; i--)
            {
                Contact contact = ContactList[i];
                Body a = contact.FixtureA.Body;
                Body b = contact.FixtureB.Body;
                a.ContactList = new ContactEdge { Contact = contact, Next = a.ContactList };
                b.ContactList = new ContactEdge { Contact = contact, Next = b.ContactList };
            }
        }

        private void End(List<Contact> ended)
        {
            foreach (Contact contact in ended)
            {
                ContactList.Remove(contact);
                pairs.Remove((contact.FixtureA, contact.FixtureB));
            }
            if (EndContact != null)
            {
                foreach (Contact contact in ended)
                {
                    EndContact(contact);
                }
            }
        }

        /// <summary>Different bodies, at least one dynamic, categories accepted both ways, and no joint
        /// between them that has CollideConnected false.</summary>
        private static bool ShouldCollide(Fixture fixtureA, Fixture fixtureB)
        {
            Body a = fixtureA.Body;
            Body b = fixtureB.Body;
            if (a == b || (a.BodyType != BodyType.Dynamic && b.BodyType != BodyType.Dynamic) || !fixtureA.CollidesWithFixture(fixtureB))
            {
                return false;
            }
            for (JointEdge edge = b.JointList; edge != null; edge = edge.Next)
            {
                if (edge.Other == a && !edge.Joint.CollideConnected)
                {
                    return false;
                }
            }
            return true;
        }

        private static void PushOut(Fixture moving, Fixture fixedFixture)
        {
            AABB m = moving.ComputeAABB();
            AABB f = fixedFixture.ComputeAABB();
            bool alongX;
            int side;
            FP depth;
            if (!World.Penetration(ref m, ref f, out alongX, out side, out depth))
            {
                return;
            }
            Body body = moving.Body;
            TSVector2 v = body.LinearVelocity;
            if (alongX)
            {
                body.Position += new TSVector2(depth * side, 0);
                if (v.x * side < FP.Zero)
                {
                    body.LinearVelocity = new TSVector2(0, v.y);
                }
            }
            else
            {
                body.Position += new TSVector2(0, depth * side);
                if (v.y * side < FP.Zero)
                {
                    // Friction (mixed as the square root of the product): the sideways speed drops by at most
                    // friction times the speed the contact stopped.
                    FP slow = TSMath.Sqrt(moving.Friction * fixedFixture.Friction) * TSMath.Abs(v.y);
                    FP vx = TSMath.Abs(v.x) <= slow ? FP.Zero : v.x > FP.Zero ? v.x - slow : v.x + slow;
                    body.LinearVelocity = new TSVector2(vx, 0);
                }
            }
        }
    }

    public class World
    {
        private readonly List<Body> removeList = new List<Body>();
        private bool locked;

        public World(TSVector2 gravity)
        {
            Gravity = gravity;
            ContactManager = new ContactManager();
        }

        public TSVector2 Gravity { get; set; }
        public List<Body> BodyList { get; } = new List<Body>();
        public List<FarseerJoint> JointList { get; } = new List<FarseerJoint>();
        public ContactManager ContactManager { get; private set; }

        internal void AddBody(Body body)
        {
            BodyList.Add(body);
        }

        /// <summary>Ends the body's contacts and removes its joints; during a step this waits for the step's end.</summary>
        public void RemoveBody(Body body)
        {
            if (locked)
            {
                if (!removeList.Contains(body))
                {
                    removeList.Add(body);
                }
                return;
            }
            if (!BodyList.Remove(body))
            {
                return;
            }
            while (body.JointList != null)
            {
                RemoveJoint(body.JointList.Joint);
            }
            ContactManager.RemoveContactsOf(body);
            ContactManager.RebuildEdges(BodyList);
            body.ContactList = null;
        }

        public void AddJoint(FarseerJoint joint)
        {
            JointList.Add(joint);
            joint.EdgeA = new JointEdge { Joint = joint, Other = joint.BodyB };
            joint.EdgeB = new JointEdge { Joint = joint, Other = joint.BodyA };
            Link(joint.BodyA, joint.EdgeA);
            Link(joint.BodyB, joint.EdgeB);
        }

        public void RemoveJoint(FarseerJoint joint)
        {
            if (!JointList.Remove(joint))
            {
                return;
            }
            Unlink(joint.BodyA, joint.EdgeA);
            Unlink(joint.BodyB, joint.EdgeB);
        }

        public void Step(FP dt)
        {
            locked = true;
            try
            {
                for (int i = 0; i < BodyList.Count; i++)
                {
                    BodyList[i].Integrate(dt, Gravity);
                }
                ContactManager.Collide(BodyList);
                ContactManager.Solve();
                HoldJoints();
                ClearForces();
            }
            finally
            {
                locked = false;
            }
            foreach (Body body in removeList.ToList())
            {
                RemoveBody(body);
            }
            removeList.Clear();
            ContactManager.RebuildEdges(BodyList);
        }

        /// <summary>A revolute joint from a dynamic body to a static one keeps the dynamic body's anchor on the
        /// static one's (its motor and limits are not solved). A weld carries its dynamic body A with body B:
        /// the anchors stay together and A takes B's velocities.</summary>
        private void HoldJoints()
        {
            foreach (FarseerJoint joint in JointList)
            {
                if (joint is RevoluteJoint && joint.BodyA.BodyType == BodyType.Dynamic && joint.BodyB.BodyType == BodyType.Static)
                {
                    joint.BodyA.Position += joint.BodyB.GetWorldPoint(joint.LocalAnchorB) - joint.BodyA.GetWorldPoint(joint.LocalAnchorA);
                    joint.BodyA.LinearVelocity = TSVector2.Zero;
                }
                else if (joint is WeldJoint && joint.BodyA.BodyType == BodyType.Dynamic)
                {
                    joint.BodyA.Position += joint.BodyB.GetWorldPoint(joint.LocalAnchorB) - joint.BodyA.GetWorldPoint(joint.LocalAnchorA);
                    joint.BodyA.LinearVelocity = joint.BodyB.LinearVelocity;
                    joint.BodyA.AngularVelocity = joint.BodyB.AngularVelocity;
                }
            }
        }

        public void ClearForces()
        {
            foreach (Body body in BodyList)
            {
                body.ClearForces();
            }
        }

        /// <summary>Calls back every fixture whose world box overlaps aabb, until the callback returns false.</summary>
        public void QueryAABB(Func<Fixture, bool> callback, ref AABB aabb)
        {
            List<Fixture> found = new List<Fixture>();
            foreach (Body body in BodyList.Where(b => b.Enabled))
            {
                foreach (Fixture fixture in body.FixtureList)
                {
                    AABB box = fixture.ComputeAABB();
                    if (AABB.TestOverlap(ref box, ref aabb))
                    {
                        found.Add(fixture);
                    }
                }
            }
            foreach (Fixture fixture in found)
            {
                if (!callback(fixture))
                {
                    return;
                }
            }
        }

        /// <summary>Calls back, nearest first, each fixture whose world box the segment point1-point2 enters,
        /// with the entry point, the box face normal and the fraction along the segment.</summary>
        public void RayCast(RayCastCallback callback, TSVector2 point1, TSVector2 point2)
        {
            TSVector2 d = point2 - point1;
            var hits = new List<(Fixture fixture, TSVector2 normal, FP fraction)>();
            foreach (Body body in BodyList.Where(b => b.Enabled))
            {
                foreach (Fixture fixture in body.FixtureList)
                {
                    AABB box = fixture.ComputeAABB();
                    FP fraction;
                    TSVector2 normal;
                    if (RayEntersBox(point1, d, ref box, out fraction, out normal))
                    {
                        hits.Add((fixture, normal, fraction));
                    }
                }
            }
            FP maxFraction = FP.One;
            foreach (var hit in hits.OrderBy(h => h.fraction))
            {
                if (hit.fraction > maxFraction)
                {
                    return;
                }
                FP value = callback(hit.fixture, point1 + d * hit.fraction, hit.normal, hit.fraction);
                if (value == FP.Zero)
                {
                    return;
                }
                if (value > FP.Zero)
                {
                    maxFraction = value;
                }
            }
        }

        /// <summary>When the boxes touch: the shallow axis, the side (-1/+1) a must move to on it, and how far.</summary>
        internal static bool Penetration(ref AABB a, ref AABB b, out bool alongX, out int side, out FP depth)
        {
            alongX = false;
            side = 1;
            depth = FP.Zero;
            if (!AABB.TestOverlap(ref a, ref b))
            {
                return false;
            }
            FP negX = a.UpperBound.x - b.LowerBound.x;
            FP posX = b.UpperBound.x - a.LowerBound.x;
            FP negY = a.UpperBound.y - b.LowerBound.y;
            FP posY = b.UpperBound.y - a.LowerBound.y;
            FP depthX = negX < posX ? negX : posX;
            FP depthY = negY < posY ? negY : posY;
            if (depthX < depthY)
            {
                alongX = true;
                side = negX < posX ? -1 : 1;
                depth = depthX;
            }
            else
            {
                side = negY < posY ? -1 : 1;
                depth = depthY;
            }
            return true;
        }

        /// <summary>Slab test of the segment p + t d, t in [0, 1]; a segment starting inside the box does not hit it.</summary>
        private static bool RayEntersBox(TSVector2 p, TSVector2 d, ref AABB box, out FP fraction, out TSVector2 normal)
        {
            fraction = FP.Zero;
            normal = TSVector2.Zero;
            bool entered = false;
            FP exit = FP.One;
            for (int axis = 0; axis < 2; axis++)
            {
                FP pa = axis == 0 ? p.x : p.y;
                FP da = axis == 0 ? d.x : d.y;
                FP low = axis == 0 ? box.LowerBound.x : box.LowerBound.y;
                FP high = axis == 0 ? box.UpperBound.x : box.UpperBound.y;
                if (da == FP.Zero)
                {
                    if (pa < low || pa > high)
                    {
                        return false;
                    }
                    continue;
                }
                FP t1 = Ratio(low - pa, da);
                FP t2 = Ratio(high - pa, da);
                int face = -1;
                if (t1 > t2)
                {
                    FP t = t1;
                    t1 = t2;
                    t2 = t;
                    face = 1;
                }
                if (!entered || t1 > fraction)
                {
                    entered = true;
                    fraction = t1;
                    normal = axis == 0 ? new TSVector2(face, 0) : new TSVector2(0, face);
                }
                if (t2 < exit)
                {
                    exit = t2;
                }
            }
            return entered && fraction >= FP.Zero && fraction < exit;
        }

        /// <summary>num / den, saturated instead of overflowing when den is tiny.</summary>
        private static FP Ratio(FP num, FP den)
        {
            Int128 q = ((Int128)num.RawValue << 32) / den.RawValue;
            return FP.FromRaw(q > long.MaxValue ? long.MaxValue : q < long.MinValue ? long.MinValue : (long)q);
        }

        private static void Link(Body body, JointEdge edge)
        {
            edge.Next = body.JointList;
            if (body.JointList != null)
            {
                body.JointList.Prev = edge;
            }
            body.JointList = edge;
        }

        private static void Unlink(Body body, JointEdge edge)
        {
            if (edge.Prev != null)
            {
                edge.Prev.Next = edge.Next;
            }
            else
            {
                body.JointList = edge.Next;
            }
            if (edge.Next != null)
            {
                edge.Next.Prev = edge.Prev;
            }
        }
    }
}
