/*
 * Chicken-shaped bullet that explodes on its first relevant contact or when its lifetime runs out.
 * Both paths ask GameLayer for an explosion at the body's position and then call Explosion.
 * Explosion stops the body, shrinks the sprite over 0.1 seconds, removes the bullet and plays the
 * sound. Once exploted is set, update, PostUpdate and OnContactBegin all return early.
 */
using UnityEngine;
using System.Collections;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using TrueSync;

public class BombChicken : Bullet
{
	[FMODUnity.EventRef]
	[SerializeField]
	private string explosionSound = null;



	override
	public EquipmentIds bulletType
	{
		get{
			return EquipmentIds.kEquipmentId_BombChicken;
		}
	}


	protected override void CreateBulletShapes()
	{

		FP widthScaling = FP.One + shapeSizeWidthAdditionPercent;
		FP heightScaling = FP.One + shapeSizeHeightAdditionPercent;

		// Radii grow with the width addition. With a zero addition widthScaling is 1, so the
		// weapon circle radius is 0.3125 × 2 = 0.625 and the legs radius is 0.438.
		CircleShape weapon = new CircleShape(0.3125f * (FP.One + widthScaling), 1);
		weapon.Position = new TSVector2(0.0f, 0.14f);


		CircleShape legs = new CircleShape(0.219f * (FP.One + widthScaling), 1);
		legs.Position = new TSVector2(0.0719f, -0.341f);


		// Both fixtures use the player-bullet category and collide only with bulletCategoryMask.
		Fixture weaponFixture = bulletBody.CreateFixture(weapon);
		weaponFixture.Friction = 0.8f;
		weaponFixture.Restitution = (FP) 0;
		weaponFixture.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
		weaponFixture.CollidesWith = bulletCategoryMask;

		Fixture legsFixture = bulletBody.CreateFixture(legs);
		legsFixture.Friction = 0.8f;
		legsFixture.Restitution = (FP) 0;
		legsFixture.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
		legsFixture.CollidesWith = bulletCategoryMask;
		bulletBody.AngularDamping = 0.1f;
		bulletBody.GravityScale = 1;
	}

	public override void Init (TSVector2 point, FP angleInRads, FP chargeRatio, HumanoidWithGun shooter)
	{
		base.Init(point, angleInRads, chargeRatio, shooter);
		// The spin direction follows the shooter's facing: -5 when going right, 5 otherwise.
		bulletBody.AngularVelocity = shooter.IsGoingRight? -5 :5;

	}

	override public void update(float dt)
	{
		if (exploted) {
			return;
		}
		base.update (dt);
		if (lifeTime > lifeTimeMax) {
			SceneSingletonRequireExisting<GameLayer>.Instance.AddExplosionAtPosition (bulletBody.Position,
				true, shooter as Player, damageLeft, explotedRange);
			Explosion ();
		}
	}

	protected virtual void Explosion()
	{
		// Velocity is zeroed so the body stays in place while it shrinks.
		bulletBody.LinearVelocity = TSVector2.Zero;
		IEnumerator delayAction = ZCUtility.CreateScaleToAction (this, true, transform, 0, 0.1f, EaseType.normal);
		IEnumerator callback = ZCUtility.CreateCallbackAction (this, RemoveBullet);
		IEnumerator sequence = ZCUtility.CreateSequenceAction(this, true, new System.Collections.Generic.List<IEnumerator>() { delayAction, callback }, AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_NO_ANIMATION, sequence);
		SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(explosionSound, transform.position);
		exploted = true;
	}

	override
	public bool OnContactBegin(Contact contact, IBodyUserData other)
	{
		if (exploted || hasRemoved)
		{
			return false;
		}


		// Pickable equipment and area bodies never trigger the explosion.
		if (other is PickableEquip || other is AreaBodyData) {
			return false;
		} else if (other is LevelBodyData) {

			LevelFixtureData fixtureData = (contact.FixtureB.UserData as LevelFixtureData) ?? (contact.FixtureA.UserData as LevelFixtureData);
			// For platform fixtures, a zero or downward-pointing manifold normal turns the contact
			// into a sensor so the body passes through; the explosion below still follows.
			if (fixtureData.fixtrueCollisionTypes == LevelCollisionTypes.Platform) {
				TSVector2 worldManifold;					
				FarseerPhysics.Common.FixedArray2<TSVector2> pointArray = new FarseerPhysics.Common.FixedArray2<TSVector2> ();
				contact.GetWorldManifold (out worldManifold, out pointArray);
				if (worldManifold==TSVector2.Zero) {
					contact.IsSensor = true;
				}
				if (worldManifold.Y < 0) {
					contact.IsSensor = true;
				}

			}
		} else if (other is ActorBodyPart && ((other as ActorBodyPart).Owner == shooter)) {
			// The shooter's own body parts are ignored.
			return false;
		}

		// Any other contact, including level geometry, explodes with the remaining damage and
		// explotedRange.
		SceneSingletonRequireExisting<GameLayer>.Instance.AddExplosionAtPosition (bulletBody.Position,
			true, shooter as Player, damageLeft, explotedRange);
		bulletBody.LinearVelocity = TSVector2.Zero;
		Explosion ();

		return true;
	}

	public override void PostUpdate()
	{
		if (exploted) {
			return;
		}
		base.PostUpdate();
	}
}
