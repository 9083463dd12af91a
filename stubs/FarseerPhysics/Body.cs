// Stand-in for the physics engine (FarseerPhysics.Dynamics.Body): a body holds its state and fixtures;
// World.Step moves it. Linear motion only is simulated; rotation just follows AngularVelocity.
using System.Collections.Generic;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using TrueSync;

namespace FarseerPhysics.Dynamics
{
    public enum BodyType
    {
        Static,
        Kinematic,
        Dynamic
    }

    public class Body
    {
        private BodyType bodyType = BodyType.Static;
        private FP rotation;
        private FP cos = FP.One;
        private FP sin = FP.Zero;
        private TSVector2 linearVelocity;
        private bool awake = true;
        private FP friction;
        private FP restitution;

        public Body(World world)
        {
            world.AddBody(this);
        }

        public List<Fixture> FixtureList { get; } = new List<Fixture>();
        public object UserData { get; set; }

        /// <summary>Contacts of this body that are touching, rebuilt by each World.Step.</summary>
        public ContactEdge ContactList { get; internal set; }
        public JointEdge JointList { get; internal set; }

        public TSVector2 Position { get; set; }
        /// <summary>
        /// A plain auto-property here: unlike Farseer, which ignores an angular velocity set on a
        /// static body and wakes the body on a non-zero one, setting it neither wakes the body nor
        /// is refused.
        /// </summary>
        public FP AngularVelocity { get; set; }
        public FP LinearDamping { get; set; }
        public FP AngularDamping { get; set; }
        public FP GravityScale { get; set; } = FP.One;
        public bool FixedRotation { get; set; }
        public bool IsBullet { get; set; }
        public bool Enabled { get; set; } = true;
        public FP Mass { get; set; }
        public FP Inertia { get; set; }
        public TSVector2 LocalCenter { get; set; }

        /// <summary>Force and torque gathered since the last step; the step clears them.</summary>
        public TSVector2 Force { get; private set; }
        public FP Torque { get; private set; }

        public BodyType BodyType
        {
            get { return bodyType; }
            // Unlike Farseer, which on a type change also wakes the body and clears force and
            // torque, this setter only zeroes the velocities of a static body and then recomputes
            // the mass.
            set
            {
                bodyType = value;
                if (value == BodyType.Static)
                {
                    linearVelocity = TSVector2.Zero;
                    AngularVelocity = FP.Zero;
                }
                ResetMassData();
            }
        }

        public FP Rotation
        {
            get { return rotation; }
            set
            {
                rotation = value;
                cos = TSMath.Cos(value);
                sin = TSMath.Sin(value);
            }
        }

        public TSVector2 LinearVelocity
        {
            get { return linearVelocity; }
            // Farseer ignores a velocity set on a static body; this setter stores it anyway, and
            // only a non-zero value wakes the body.
            set
            {
                linearVelocity = value;
                if (value != TSVector2.Zero)
                {
                    awake = true;
                }
            }
        }

        /// <summary>A sleeping body is not moved by the step; putting it to sleep stops it.</summary>
        public bool Awake
        {
            get { return awake; }
            set
            {
                awake = value;
                if (!value)
                {
                    ResetDynamics();
                }
            }
        }

        /// <summary>Setting it sets every fixture's friction.</summary>
        public FP Friction
        {
            get { return friction; }
            set
            {
                friction = value;
                foreach (Fixture fixture in FixtureList)
                {
                    fixture.Friction = value;
                }
            }
        }

        /// <summary>Setting it sets every fixture's restitution.</summary>
        public FP Restitution
        {
            get { return restitution; }
            set
            {
                restitution = value;
                foreach (Fixture fixture in FixtureList)
                {
                    fixture.Restitution = value;
                }
            }
        }

        public TSVector2 WorldCenter
        {
            get { return GetWorldPoint(LocalCenter); }
        }

        public Fixture CreateFixture(Shape shape)
        {
            return new Fixture(this, shape);
        }

        /// <summary>Takes the fixture off this body and recomputes the body's mass.</summary>
        public void DestroyFixture(Fixture fixture)
        {
            FixtureList.Remove(fixture);
            ResetMassData();
        }

        public void SetTransform(TSVector2 position, FP angle)
        {
            Position = position;
            Rotation = angle;
        }

        public void SetTransform(ref TSVector2 position, FP angle)
        {
            SetTransform(position, angle);
        }

        /// <summary>The stand-in never refreshes contacts on a move, so this is SetTransform.</summary>
        public void SetTransformIgnoreContacts(ref TSVector2 position, FP angle)
        {
            SetTransform(position, angle);
        }

        public TSVector2 GetWorldPoint(TSVector2 localPoint)
        {
            return new TSVector2(cos * localPoint.x - sin * localPoint.y, sin * localPoint.x + cos * localPoint.y) + Position;
        }

        public TSVector2 GetLocalPoint(TSVector2 worldPoint)
        {
            TSVector2 d = worldPoint - Position;
            return new TSVector2(cos * d.x + sin * d.y, cos * d.y - sin * d.x);
        }

        public void ApplyForce(TSVector2 force, TSVector2 point)
        {
            if (bodyType != BodyType.Dynamic)
            {
                return;
            }
            awake = true;
            Force += force;
            TSVector2 arm = point - WorldCenter;
            Torque += arm.x * force.y - arm.y * force.x;
        }

        public void ApplyForce(ref TSVector2 force, ref TSVector2 point)
        {
            ApplyForce(force, point);
        }

        public void ApplyForce(TSVector2 force)
        {
            ApplyForce(force, WorldCenter);
        }

        public void ApplyForce(ref TSVector2 force)
        {
            ApplyForce(force, WorldCenter);
        }

        public void ApplyTorque(FP torque)
        {
            if (bodyType != BodyType.Dynamic)
            {
                return;
            }
            awake = true;
            Torque += torque;
        }

        public void ApplyLinearImpulse(TSVector2 impulse, TSVector2 point)
        {
            if (bodyType != BodyType.Dynamic)
            {
                return;
            }
            awake = true;
            linearVelocity += impulse * (FP.One / Mass);
            TSVector2 arm = point - WorldCenter;
            ApplyAngularImpulse(arm.x * impulse.y - arm.y * impulse.x);
        }

        public void ApplyLinearImpulse(ref TSVector2 impulse, ref TSVector2 point)
        {
            ApplyLinearImpulse(impulse, point);
        }

        public void ApplyLinearImpulse(TSVector2 impulse)
        {
            ApplyLinearImpulse(impulse, WorldCenter);
        }

        public void ApplyLinearImpulse(ref TSVector2 impulse)
        {
            ApplyLinearImpulse(impulse, WorldCenter);
        }

        /// <summary>Changes AngularVelocity only when an Inertia has been set.</summary>
        public void ApplyAngularImpulse(FP impulse)
        {
            if (bodyType != BodyType.Dynamic || Inertia <= FP.Zero)
            {
                return;
            }
            awake = true;
            AngularVelocity += impulse / Inertia;
        }

        /// <summary>Stops the body: velocities, force and torque become zero.</summary>
        public void ResetDynamics()
        {
            linearVelocity = TSVector2.Zero;
            AngularVelocity = FP.Zero;
            Force = TSVector2.Zero;
            Torque = FP.Zero;
        }

        /// <summary>Mass = sum of density x area of the fixtures (1 if that is zero) for a dynamic body, else 0.</summary>
        public void ResetMassData()
        {
            // Only Mass is derived here; unlike Farseer, Inertia and LocalCenter are not computed
            // from the shapes, so they keep whatever was set, and forces or impulses turn the body
            // only once Inertia is given a positive value by hand.
            Mass = FP.Zero;
            if (bodyType != BodyType.Dynamic)
            {
                return;
            }
            foreach (Fixture fixture in FixtureList)
            {
                Mass += fixture.Shape.Density * fixture.Shape.Area;
            }
            if (Mass <= FP.Zero)
            {
                Mass = FP.One;
            }
        }

        /// <summary>One step of motion: gravity, force, damping, then velocity into position and rotation.</summary>
        internal void Integrate(FP dt, TSVector2 gravity)
        {
            if (bodyType == BodyType.Static || !Enabled || !awake)
            {
                return;
            }
            if (bodyType == BodyType.Dynamic)
            {
                linearVelocity += (gravity * GravityScale + Force * (FP.One / Mass)) * dt;
                linearVelocity *= FP.One / (FP.One + dt * LinearDamping);
                if (Inertia > FP.Zero)
                {
                    AngularVelocity += dt * Torque / Inertia;
                }
                AngularVelocity *= FP.One / (FP.One + dt * AngularDamping);
            }
            Position += linearVelocity * dt;
            if (!FixedRotation && AngularVelocity != FP.Zero)
            {
                Rotation = rotation + AngularVelocity * dt;
            }
        }

        internal void ClearForces()
        {
            Force = TSVector2.Zero;
            Torque = FP.Zero;
        }
    }
}
