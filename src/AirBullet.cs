/*
 * Air-gun bullet built as a kinematic, gravity-free square. Once its life counter passes 40, it
 * stops and asks GameLayer for a single explosion at its position, then removes itself after
 * lifeTimeMax.
 */
using UnityEngine;

using TrueSync;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;

public class AirBullet : Bullet
{
	public GameObject Flare_1;
	public GameObject Flare_2;
	public GameObject Flare_3;
	public GameObject Flare_4;
	
	public override EquipmentIds bulletType
	{
		get { return EquipmentIds.kEquipmentId_AirGun; }
	}
	
	public override void Init(TSVector2 point, FP angleInRads, FP chargeRatio, HumanoidWithGun shooter)
	{
		base.Init(point, angleInRads, chargeRatio, shooter);
	}
	
	// override CreateBulletShapes Function
	protected override void CreateBulletShapes()
	{
		PolygonShape bulletShape = new PolygonShape();
	  	// SetAsBox takes half-extents, so 0.3 is scaled by the addition percents: a 50% addition
	  	// gives a half-size of 0.3 × 1.5 = 0.45.
	  	bulletShape.SetAsBox(
					0.3f * (FP.One + shapeSizeWidthAdditionPercent),
					0.3f * (FP.One + shapeSizeHeightAdditionPercent));
		bulletShape.Density = 0f;
		
		Fixture fix = bulletBody.CreateFixture(bulletShape);
		fix.Friction = 0f;
		fix.Restitution = 0f;
		fix.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
		fix.CollidesWith = bulletCategoryMask;
		
		bulletBody.AngularDamping = 0f;
		bulletBody.GravityScale = 0f;
		bulletBody.BodyType = BodyType.Kinematic;
	}
	
	public override void update(float dt)
	{
		// exploted limits the explosion to one call even though lifeTime stays above 40 on later
		// frames.
		if (lifeTime > 40 && !exploted)
		{
			bulletBody.LinearVelocity = TSVector2.Zero;
			
		   	SceneSingletonRequireExisting<GameLayer>.Instance.AddExplosionAtPosition(bulletBody.Position, shooter as Player, damageLeft, explotedRange);
			exploted = true;
		}
		
		if (lifeTime > lifeTimeMax)
		{
			RemoveBullet();
		}
		
		// Advanced after the checks, so each frame tests the value left by the previous frame.
		lifeTime += FPSManager.sharedManager.LFPSRatioTS;
	}
}
