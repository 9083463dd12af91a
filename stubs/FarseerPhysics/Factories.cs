// Stand-in for the physics engine (FarseerPhysics.Factories): shortcuts that build bodies, fixtures and joints.
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using TrueSync;

namespace FarseerPhysics.Factories
{
    public static class BodyFactory
    {
        public static Body CreateBody(World world)
        {
            return new Body(world);
        }

        public static Body CreateBody(World world, TSVector2 position, object userData = null)
        {
            Body body = new Body(world);
            body.Position = position;
            body.UserData = userData;
            return body;
        }
    }

    public static class FixtureFactory
    {
        public static Fixture AttachCircle(FP radius, FP density, Body body)
        {
            return body.CreateFixture(new CircleShape(radius, density));
        }
    }

    public static class JointFactory
    {
        /// <summary>anchor is in bodyB's coordinates; the joint is not added to a world.</summary>
        public static RevoluteJoint CreateRevoluteJoint(Body bodyA, Body bodyB, TSVector2 anchor)
        {
            return new RevoluteJoint(bodyA, bodyB, bodyA.GetLocalPoint(bodyB.GetWorldPoint(anchor)), anchor);
        }

        /// <summary>worldAnchor is in world coordinates; the joint is added to the world.</summary>
        public static RevoluteJoint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, TSVector2 worldAnchor)
        {
            RevoluteJoint joint = new RevoluteJoint(bodyA, bodyB, bodyA.GetLocalPoint(worldAnchor), bodyB.GetLocalPoint(worldAnchor));
            world.AddJoint(joint);
            return joint;
        }

        /// <summary>worldAnchor is in world coordinates; the joint is not added to a world.</summary>
        public static WeldJoint CreateWeldJoint(Body bodyA, Body bodyB, TSVector2 worldAnchor)
        {
            return new WeldJoint(bodyA, bodyB, bodyA.GetLocalPoint(worldAnchor), bodyB.GetLocalPoint(worldAnchor));
        }
    }
}
