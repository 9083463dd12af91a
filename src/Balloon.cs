/*
 * Balloon driven by a Farseer body. initWithWorld places a dynamic circle raised 24 pixels above
 * the body origin, and PostUpdate pushes it upward and twists it. update, run by the Scheduler
 * while the component is enabled, copies the body pose to the transform and grows the scale.
 * Contact callbacks accept every contact and do nothing else.
 */
using UnityEngine;
using FarseerPhysics;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;

public class Balloon : MonoBehaviour, ISelectorProtocol, IBodyUserData {
	
	public GameObject sprite;
	
	public Body ropeBody { get; set; }
	public Body Body { get; set; }
	
	public static Balloon createWithWorld(Vector2 spawnPoint)
	{
		return null;
	}
	
	public bool initWithWorld(Vector2 spawnPoint)
	{
		ZCUtility.SetPosition(transform, spawnPoint);
		string texture = "res/balloon/balloon";
		
		Body = BodyFactory.CreateBody(SceneSingletonRequireExisting<PhysicWorld>.Instance.World, ZCPhysicHelper.toMeters(spawnPoint), this);
		// create shape
		CircleShape shape = new CircleShape(TrueSync.FP.Zero, 1f);
		// 24 pixels divided by the pixels-per-meter ratio; the same offset is the point where
		// PostUpdate applies its force.
		shape.Position = new TrueSync.TSVector2(0, ((TrueSync.FP) 24) / ZCPhysicHelper.PTM_RATIO_FP);
		Fixture f = Body.CreateFixture(shape);
		
		Body.BodyType = BodyType.Dynamic;
		
		f.Friction = GraphicItem.DEFAULT_GRAPHIC_ITEM_FRICTION;
		f.Restitution = 0.8f;
		
		// config collision
		f.CollisionCategories = ZCPhysicHelper.CATEGORY_HARPOON_ROPE;
		f.CollidesWith = ZCPhysicHelper.MASK_HARPOON_BALLOON;

		// Set after the fixture is created so this fixed mass replaces any mass derived from the
		// shape.
		Body.Mass = 0.3f;
		
		return true;
	}
	
	private float _lifeTime = 0;
	public void PostUpdate()
	{
		float speed_y = 32f;
		float speed_x = speed_y;
		
		_lifeTime += FPSManager.sharedManager.LFPSRatio;
		
		// An upward force of speed_x is applied only while vertical speed is under 10, which caps
		// the climb rate; it acts at the 24-pixel circle center.
		if (Body.LinearVelocity.Y < 10)
		    Body.ApplyForce(new TrueSync.TSVector2(0, speed_x), Body.GetWorldPoint(ZCPhysicHelper.toMeters(new Vector2(0, 24))));
		
		Body.ApplyTorque(Body.Rotation * 1.2f);
	}
	
	/**
	 * implement ISelectorProtocol
	 */
	public void update(float dt)
	{
		// set rotation and position
		ZCUtility.SetPosition(transform, ZCPhysicHelper.toPixels(Body.Position));
		// The sign is flipped for the transform.
		ZCUtility.SetRotation(transform, -Constants.RADIANS_TO_DEGREES * (float)Body.Rotation);
		// _lifeTime is clamped at 20, so scale is 0.3 + t/20 × 0.7: t = 10 gives 0.65, and t ≥ 20
		// gives 1.0.
		int fullSizeLifeTime = 20;
		if (_lifeTime > fullSizeLifeTime) _lifeTime = fullSizeLifeTime;
		// set scale
		ZCUtility.SetScale(gameObject, 0.3f + _lifeTime / fullSizeLifeTime * 0.7f);
	}
	
	
	/**
	 * implement IBodyUserData
	 */
	public bool OnContactBegin(Contact contact, IBodyUserData other)
	{
		return true;
	}
	
	public void OnContactEnd(Contact contact, IBodyUserData other)
	{
	}
	
	public void OnContactPreSolve(Contact contact, IBodyUserData other)
	{
	}
	
	public void OnContactPostSolve(Contact contact, IBodyUserData other)
	{
	}
	
	
	#region implement ISelectorProtocol

	protected virtual void OnEnable()
	{
		// Registering while enabled is what makes update run each frame.
		Singleton<Scheduler>.Instance.Schedule(this);
	}
	
	protected virtual void OnDisable()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
	}

	
	#endregion
}
