/*
 * A shotgun pellet: a small square collider with no gravity, friction or restitution. Its first
 * contact that is not ignored damages the struck actor or hazard (never the shooter). It then
 * explodes whatever it hit, level geometry included. Explosion stops the pellet, plays particles
 * and shrinks the sprite, and RemoveBullet stops the particles before the base removal.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Collision.Shapes;

using TrueSync;
using PelvoNia;

public class ShotgunsBullet : Bullet
{
	
	
	[SerializeField][FMODUnity.EventRef]
	private string hitSound;
	
	[SerializeField]
	protected ParticleSystem explosionParticle;
	
	[SerializeField]
	protected Transform bulletSprite;

	
	public override EquipmentIds bulletType
	{
		get {
			return EquipmentIds.kEquipmentId_weaponShotgunsGun;
		}
	}

	public override void Init(TSVector2 point, FP angleInRads, FP chargeRatio, HumanoidWithGun shooter)
	{
		base.Init(point, angleInRads, chargeRatio, shooter);

		// Explosion scales the sprite to 0, so restoring scale 1 here makes an instance that
		// exploded before visible again.
		ZCUtility.SetScale(bulletSprite, Vector2.one);
	}
	
	public override bool OnContactBegin(Contact contact, IBodyUserData other)
	{
		//Scatter Bullet Since normal bullet does not hit and penetrate
		if (exploted)
			return false;

		// Pickups and area triggers are ignored entirely.
		if (other is PickableEquip || other is AreaBodyData)
		{
			return false;
		}
		else if (other is ActorBodyPart)
		{
			ActorBodyPart actorBodyPart = other as ActorBodyPart;
			Humanoid actor = actorBodyPart.Owner as Humanoid;
			if (shooter != actor)
			{
				AddNeedDamageActors(actor);
				SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(hitSound, this.transform.position);	
				BulletHit();
			}
			else
			{
				// The shooter's own body becomes a sensor and does not trigger the explosion.
				contact.IsSensor = true;
				return true;
			}
		}
		else if (other is Hazard)
		{
			Hazard hazard = other as Hazard;
			AddNeedDamageHazard(hazard);
			BulletHit();
		}
		
		// Every other contact ends the pellet, including level fixtures, which cause no damage.
		Explosion();
		
		return true;
	}
	
	protected override void CreateBulletShapes()
	{
		PolygonShape shape = new PolygonShape();
		// A 0.6×0.6 box scaled by the size-addition percentages. Density 0 and gravity 0 keep its
		// flight straight.
		shape.SetAsBox(0.3f*(FP.One + shapeSizeWidthAdditionPercent), 0.3f*(FP.One + shapeSizeHeightAdditionPercent));
		shape.Density = 0;
		Fixture fixture = bulletBody.CreateFixture(shape);
		fixture.Friction = 0;
		fixture.Restitution = 0;
		fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
		fixture.CollidesWith = bulletCategoryMask;
		bulletBody.AngularDamping = 0;
		bulletBody.GravityScale = 0;
	}

	#pragma warning disable 0114
	protected virtual void Explosion()
	{
		bulletBody.LinearVelocity = TSVector2.Zero;
		explosionParticle.Play();
		IEnumerator appearBulletSprite = ZCUtility.CreateScaleToAction(this, true, bulletSprite, 0f, 0.1f, EaseType.normal);
		IEnumerator callback = ZCUtility.CreateCallbackAction(this, RemoveBullet);
		IEnumerator sequence = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>{appearBulletSprite, callback}, AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_NO_ANIMATION, sequence);
		exploted = true;
	}
	#pragma warning restore 0114
	
	public override void RemoveBullet()
	{
		explosionParticle.Stop();
		base.RemoveBullet();
	}
	
    //This update run at the beginning of Update Loop
    public override void update(float dt)
	{
		// The exploted guard also stops the lifetime check from calling Explosion twice.
		if (exploted)
			return;

		base.update(dt);

		if (lifeTime > lifeTimeMax)
		{
			Explosion();
		}
	}
}
