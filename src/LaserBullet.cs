/*
 * A laser beam with no contact handling. Init builds an axis-aligned box starting at the muzzle
 * point and spanning 1000·cos(angle) along X and 1.25 in height, before size additions. Once
 * lifetime passes 10, each update queries the world with that box through FlameAABBCallBack. It
 * damages every actor and hazard found except the shooter, and does this on every update until
 * lifeTimeMax removes the beam.
 */
using UnityEngine;
using System.Collections.Generic;

using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;

using TrueSync;
using PelvoNia;

public class LaserBullet : Bullet
{
	public TSVector2 position1;
	public TSVector2 position2;

	public override EquipmentIds bulletType
	{
		get {
			return EquipmentIds.kEquipmentId_LaserGun;
		}
	}
	
	public override void Init(TSVector2 point, FP angleInRads, FP chargeRatio, HumanoidWithGun shooter)
	{
		InitParameter();
		this.shooter = shooter;
		shooterWeapon = shooter.weapon;
		
		ResetbulletMainParameters();
		InitBulletMainParameters(chargeRatio);
		
		damageLeft = damage;
		ZCUtility.SetPosition(this, ZCPhysicHelper.toPixels(point));
		FP angleCosine = TSMath.Cos(angleInRads);
		
		FP width = angleCosine *1000* (FP.One + shapeSizeWidthAdditionPercent);
		FP halfHeightInPixel = 0.625f * (FP.One + shapeSizeHeightAdditionPercent);
		
		// At angle 0 the width is 1000, so the box runs from (x, y-0.625) to (x+1000, y+0.625). At
		// angle π the width is -1000 and the box extends left of the point instead, keeping
		// position1 as the lower-left corner.
		if (width > FP.Zero) {
			position1 = point + new TSVector2 (FP.Zero, -halfHeightInPixel);
			position2 = new TSVector2 (point.X + width, point.Y + halfHeightInPixel);
		} else {
			position1 = new TSVector2 (point.X + width, point.Y - halfHeightInPixel);
			position2 = point + new TSVector2 (FP.Zero, halfHeightInPixel);
		}

		ZCUtility.SetRotation(this, Constants.RADIANS_TO_DEGREES * angleInRads.AsFloat());

		Scheduler.Instance.Schedule(this);
	}

	//FUNC - laser bullet damages other objects in the path
	protected void damageOther()
	{
		FarseerPhysics.Collision.AABB aabb = new FarseerPhysics.Collision.AABB(position1, position2);

		FlameAABBCallBack.Instance.Reset();

		SceneSingletonRequireExisting<PhysicWorld>.Instance.World.QueryAABB(FlameAABBCallBack.FlameAABBFunction, ref aabb);

		List<Humanoid> actors = FlameAABBCallBack.Instance.GetActors();
		List<Hazard> hazards = FlameAABBCallBack.Instance.GetHazards();
		
		FP shotterPosition = shooter.Body.Position.X;
		foreach (Humanoid actor in actors)
		{
			if (actor != shooter)
			{
				// The direction flag is true when the shooter stands to the actor's left.
				actor.DamageDone(shooter, damageLeft, shotterPosition < actor.Body.Position.X, GetHitType.Laser);
				
				if (actor is Player)
					((Player) (actor as Player)).LightningPlayer();
			}

		}
		foreach (Hazard hazard in hazards)
		{
			if (hazard != shooter)
			{
				hazard.DamageDone(shooter, damageLeft);
			}
		}
	}
	
	#pragma warning disable 0114
	protected virtual void Explosion()
	{
		exploted = true;
		RemoveBullet();
	}
	#pragma warning restore 0114
	
	public override void update(float dt)
	{
		if (exploted)
			return;
		
		if (lifeTime > lifeTimeMax)
		{
			Explosion();
		} 
		else if (lifeTime > 10) // LifeTime > 10
		{
			damageOther();
			shooter.enableShootingAndChangingWeapon();
		}
		
		// Lifetime advances after the checks, so damage starts on the first update after lifetime
		// exceeds 10.
		lifeTime += FPSManager.sharedManager.LFPSRatioTS;
	}
}
