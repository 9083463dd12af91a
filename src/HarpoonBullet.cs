/*
 * A harpoon projectile whose contact callback sorts out what it struck: an actor body part, a
 * level fixture by material, or a hazard. It plays a matching sound and then decides whether to
 * bounce, slow down, stick, or queue damage. OnContactBegin only sets flags (stickOnActor,
 * stickOnGroundMaterial, needExploed) and hands the actual welding to PostUpdate, so the joint is
 * created once hasHit is set and outside the contact callback. update counts down the unstick
 * timers and calls Explosion after a damaging hazard hit or when lifetime runs out. Explosion
 * shrinks the harpoon away and removes it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;

using TrueSync;
using PelvoNia;

public class HarpoonBullet : Bullet
{
	//using with bulletsSprite
	public Sprite harpoonSprite;
	public Sprite stuckHarpoonSprite;
	
	public override EquipmentIds bulletType
	{
		get {
			return EquipmentIds.kEquipmentId_weaponHarpoonGunV1;
		}
	}
	private Fixture harpoonTipFixture;
	private Fixture harpoonBodyFixture;
	
	
	public RevoluteJoint hardStuckJoint;
	public RevoluteJoint gentleStuckJoint;
	/// <summary>
	/// Offset, in pixel units, along the travel direction that is applied to the display offset of
	/// a fast or head-on hit.
	/// </summary>
	private FP stickDistance = 8f; //8f (Default)	
	public bool isStuckHardOnActor;
	public bool isStuckGentlyOnActor;
	public Humanoid stuckedActor;
	private int jointPullDelay;
	private int jointPullDelayBackup;
		
	/// <summary>
	/// Latch that makes PostUpdate create the stick joints only once per shot. InitParameter clears
	/// it.
	/// </summary>
	protected bool madeIneffective = false;
	private WeldJoint stuckOnGroundWeldJoint;
	private bool stickOnGroundMaterial = false;
	private WeldJoint stuckOnActorWeldJoint;
	private bool stickOnActor = false;
	
	private bool reelingIn = false; //bullet purposely pulling back the shooter
	private int reelInDelay;
	private int gentlyUnstuckDelay;
	private int unstuckDelay;
	
	[Space(10)]
	[SerializeField][FMODUnity.EventRef]
	private string hitActorBodySound;
	[Space(10)]
	[SerializeField][FMODUnity.EventRef]
	private string hithazardSound;

	[Space(10)]
	[SerializeField][FMODUnity.EventRef]
	private string hitTreeSound;
	[Space(10)]
	[SerializeField][FMODUnity.EventRef]
	private string hitGroundSound;
	[Space(10)]
	[SerializeField][FMODUnity.EventRef]
	private string hitRockSound;
	[Space(10)]
	[SerializeField][FMODUnity.EventRef]
	private string hitMetalSound;

	/// <summary>
	/// Set when a hazard takes the damaging branch. The next update call sees it and triggers
	/// Explosion.
	/// </summary>
	private bool needExploed;

    /// <summary>
    /// Returns false for contacts it ignores: any contact after a hit, pickups and area triggers.
    /// It returns true for all others, including the shooter's own body, which becomes a sensor.
    /// </summary>
    public override bool OnContactBegin(Contact contact, IBodyUserData other)
	{
		if (hasHit)
		{
			return false;
		}

		Actor actor = null;
		LevelMaterialTypes type = LevelMaterialTypes.undefined;
		LevelFixtureData levelData = null;
		Hazard hazard = null;

		if (other != null)
		{
			if (other is PickableEquip || other is AreaBodyData)
			{
				return false;
			}
			else if (other is ActorBodyPart)
			{
				ActorBodyPart actorBodyPart = other as ActorBodyPart;
				actor = actorBodyPart.Owner;
				// A contact with the shooter's own body parts is made a sensor. The harpoon passes
				// through with no physical response, no sound and no damage.
				if (shooter == actor)
				{
					contact.IsSensor = true;
					return true;
				}
			
				SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(hitActorBodySound, this.transform.position);
			} 
			else if (other is LevelBodyData)
			{
				// The level fixture data may sit on either fixture of the contact pair, so B is
				// checked first and then A.
				if (contact.FixtureB.UserData is LevelFixtureData)
					levelData = contact.FixtureB.UserData as LevelFixtureData;
				else if (contact.FixtureA.UserData is LevelFixtureData)
					levelData = contact.FixtureA.UserData as LevelFixtureData;
			}
			else if (other is Hazard)
			{
				hazard = other as Hazard;
				SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(hithazardSound, this.transform.position);
			}
		}

		TSVector2 normal;
		FarseerPhysics.Common.FixedArray2<TSVector2> hitPoints;
		contact.GetWorldManifold(out normal, out hitPoints);
		// Only the first manifold point is used as the hit location.
		TSVector2 hitPoint = hitPoints[0];

		// Snaps the harpoon to the contact point, converted from meters to pixels, so effects and
		// the later stick position start there.
		ZCUtility.SetPosition(this.transform, ZCPhysicHelper.toPixels(hitPoint));

		// Uses (X, Y) argument order, measuring from the Y axis. The level-fixture branch
		// recomputes this angle with the standard (Y, X) order.
		FP hitAngleInRads = TSMath.Atan2(normal.X, normal.Y);
		FP hitAngleInDegs = TSMath.Rad2Deg * hitAngleInRads;
		TSVector2 localhitPoint = bulletBody.GetLocalPoint(hitPoint);
		
		FP linearVAngle = TSMath.Atan2(bulletBody.LinearVelocity.Y, bulletBody.LinearVelocity.X);
		// Normalises the travel heading into 0..360, for example -90 becomes 270.
		FP velocityAngleInDegree = (TSMath.Rad2Deg * linearVAngle) % 360;
		if (velocityAngleInDegree < 0) {
			velocityAngleInDegree = 360f + velocityAngleInDegree;
		}
		
		FP mRot = (TSMath.Rad2Deg * bulletBody.Rotation) % 360;
		if (mRot < 0) {
			mRot = 360f + mRot;
		}
		// Angle between the travel heading and the body's rotation, folded into 0..180. For
		// example, heading 30 and rotation 0 give (30+180-0)%360 = 210, then 210-180 = 30, abs 30.
		FP collidingAngle = TSMath.Abs(((velocityAngleInDegree + 180 - mRot) % 360) - 180) % 360;
		if (collidingAngle > 180) {
			collidingAngle = 360 - collidingAngle;	
		}
		
		// Speed scaled from physics units to pixels. It is compared later against the 500, 100 and
		// 50 thresholds.
		FP velocityMagnitude = TSMath.Sqrt(bulletBody.LinearVelocity.X*bulletBody.LinearVelocity.X + bulletBody.LinearVelocity.Y * bulletBody.LinearVelocity.Y) * ZCPhysicHelper.PTM_RATIO_FP;
		
		//Determine if we need to stick the arrow/bullet at all
		bool stickSurface = true;

		//Determine if we keep bouncing the arrow/bullet
		bool continueBouncing = true;

		//Determine if the bulleit prefers gravity
		bool favored = true;
		
		// Determine if bullet is gonna lose any damage
		bool loseDamage = true;

		//Determine if we really did hit the next inline surface, if don't keep bouncing
		if (localhitPoint.X * ZCPhysicHelper.PTM_RATIO_FP < -2f)
		{
			// The tip box spans about -51 to +1 px on local X (centre -25, half width 26, before
			// size additions). A contact more than 2 px behind the front end therefore counts as a
			// graze and does not stick, unless the harpoon has just been fired (lifetime under
			// 10).
			stickSurface = false;	
			
			if (lifeTime < 10) // was hitting player not enemies
			{
				stickSurface = true;
			}
		}
		
		if (levelData != null)
		{
			type =  levelData.fixtureMaterialType;

			playHitLevelFixtureSound(type);
			
			FP velocityAngle = bulletBody.LinearVelocity.X;
			FP velocityAngeleY = bulletBody.LinearVelocity.Y; 
			FP ang = TSMath.Atan2(velocityAngeleY, velocityAngle);
			
			// Raw physics speed without the pixel scaling, so the 20 thresholds in this block are
			// in body units.
			FP vangle = bulletBody.LinearVelocity.magnitude; 
			
			// Recomputes the normal's heading in standard form; the degree value is negated for
			// the graphics calls.
			hitAngleInRads = TSMath.Atan2(normal.Y, normal.X);
			hitAngleInDegs = -TSMath.Rad2Deg * hitAngleInRads;
			
			this.lastHitMaterial = type;
			// Rock and metal never stick. Slow hits only show the hit graphic, and faster ones
			// reflect off the surface.
			if (type == LevelMaterialTypes.Rock || type == LevelMaterialTypes.Metal)
			{
				stickOnGroundMaterial = false;
				if (vangle <= 20f)
				{
                    FrontGraphicsHolder.sharedHolder().bulletHit(0, this, ZCPhysicHelper.toPixels(hitPoint), hitAngleInDegs.AsFloat());
                }
				else
				{
					this.BulletHitFirstObject();
					
					vangle *= .2f; // if speed > 20
					
					// Mirror reflection of the heading about the normal. For example, normal 90°
					// and heading -45° give 2·90+45-180 = 45°, so the harpoon leaves up and to the
					// right.
					FP reflectionAngleInRad = 2f*hitAngleInRads - ang - TSMath.Pi;
					// Despite the name this is in radians: the turn from the current rotation to
					// the reflected heading, wrapped into -π..π. Dividing it by 0.5 spins the
					// harpoon to face its new direction in about half a time unit.
					FP reflectionAngleInDegs = reflectionAngleInRad - bulletBody.Rotation; //Reflection vector - arrow head vector
					
					if (reflectionAngleInDegs < -TSMath.Pi)
						reflectionAngleInDegs += TSMath.Pi * 2; //convert to ++ rotations;
					else if (reflectionAngleInDegs > TSMath.Pi) // 180
						reflectionAngleInDegs -= TSMath.Pi * 2; //converto to -- rotations;				

					//Set the new magnitude for the new velocity
					bulletBody.LinearVelocity = new TSVector2(TSMath.Cos(reflectionAngleInRad) * vangle, TSMath.Sin(reflectionAngleInRad) * vangle);
					bulletBody.AngularVelocity = reflectionAngleInDegs / 0.5f; //magic number to compensation for the planet's gravity
					bulletBody.GravityScale = 1f;
					FrontGraphicsHolder.sharedHolder().addSparklesAtPosition(ZCUtility.GetPosition(this.transform), (hitAngleInDegs).AsFloat());
				}
			}
			else if (type == LevelMaterialTypes.Wood)
			{
				// favored and continueBouncing are still true at this point. Wood therefore sticks
				// whenever stickSurface holds; otherwise the harpoon keeps half its velocity and
				// gets a random spin.
				bool hitWood = true;
				
				//Different velocity to stick on wood
				if (stickSurface && favored && stickSurface && continueBouncing)
				{
					stickOnGroundMaterial = true;
				}
				else if (stickSurface)
				{
					if (vangle > 20f) // if speed > 20
					{
						hitWood = false;
					}
					FrontGraphicsHolder.sharedHolder().addWoodSplintersAtPosition(ZCPhysicHelper.toPixels(hitPoint), hitAngleInDegs.AsFloat());
				}
				else
				{
					bulletBody.LinearVelocity = new TSVector2( bulletBody.LinearVelocity.X * .5f, bulletBody.LinearVelocity.Y * .5f);
					bulletBody.AngularVelocity = VKRandom.RangeTS(0f, 1f)*10; //magic number to compensation for the planet's gravity
				}
				
				// The hit graphic is pushed 10 px forward along the harpoon's rotation.
				Vector2 hitPixelPoisition = ZCPhysicHelper.toPixels(hitPoint);
				float dist = 10f;
				hitPixelPoisition += new Vector2(Mathf.Cos(bulletBody.Rotation.AsFloat()) * dist, Mathf.Sin(bulletBody.Rotation.AsFloat()) * dist);

				if (hitWood)
					FrontGraphicsHolder.sharedHolder().bulletHit(0, this, hitPixelPoisition, hitAngleInDegs.AsFloat());
			}
			else
			{
				// With loseDamage, favored and continueBouncing all still true here,
				// needBreakTenstion becomes true only when stickSurface is false.
				bool needBreakTenstion = false;
				
				if (!loseDamage || !favored || !stickSurface)
				{
					this.lastHitMaterial = LevelMaterialTypes.Ground;
					needBreakTenstion = true;
				}
				
				if (!continueBouncing)
				{
					needBreakTenstion = true;
					this.lastHitMaterial = LevelMaterialTypes.Ground;

					if (vangle > 20f) // if speed > 20
					{
						FP reflectionAngleInRad = 2f*hitAngleInRads - ang - TSMath.Pi;
						bulletBody.LinearVelocity = new TSVector2(TSMath.Cos(reflectionAngleInRad), TSMath.Sin(reflectionAngleInRad));
						this.BulletHitFirstObject();
					}				
				}
				
				// A harpoon that does not stick keeps half its speed, and friction 0.98 on every
				// fixture makes it slide to a stop.
				if (this.lastHitMaterial == LevelMaterialTypes.Ground && needBreakTenstion )
				{
					bulletBody.LinearVelocity = new TSVector2( bulletBody.LinearVelocity.X * .5f, bulletBody.LinearVelocity.Y * .5f);
					
					List<Fixture> fl = bulletBody.FixtureList;
					foreach (Fixture f in fl)
					{
						f.Friction = 0.98f;
					}
				}
				
				Vector2 hitPixelPoisition1 = ZCPhysicHelper.toPixels(hitPoint);
				// Only a true Ground material with stickSurface sticks. Other unlisted materials
				// fall through to the hit graphic alone.
				if (this.lastHitMaterial == LevelMaterialTypes.Ground && !needBreakTenstion)
				{
					stickOnGroundMaterial = true;
					float dist = 10f;
					hitPixelPoisition1 += new Vector2(Mathf.Cos(bulletBody.Rotation.AsFloat()) * dist, Mathf.Sin(bulletBody.Rotation.AsFloat()) * dist);
				}
				FrontGraphicsHolder.sharedHolder().bulletHit(0, this, hitPixelPoisition1, hitAngleInDegs.AsFloat());
			}
		}
		
		// Fast harpoons (over 500) stay favored up to an 89° colliding angle, slower ones up to
		// 80°. For example, speed 300 at 85° is not favored. A just-fired harpoon is always
		// favored.
		if (actor != null || hazard != null)
		{
			if (velocityMagnitude > 500f)
			{
				if (collidingAngle > 89)
				{
					favored = false;
				}
			}
			else if (collidingAngle > 80)
			{
				favored = false;
			}
			
			if (lifeTime < 10) // was hitting player not enemies
			{
				favored = true;
			}
		}
		
		// Below 500 pixel speed loseDamage is false, and the damage branches below require it.
		// Slow harpoons therefore damage neither actors nor hazards.
		if (velocityMagnitude < 500f)
		{
			loseDamage = false;
		}

		//Normal hit to actors
		if (actor != null)
		{
			TSVector2 diff = hitPoint - actor.Body.Position;
			TSVector2 diffCentered = new TSVector2(diff.X * ZCPhysicHelper.PTM_RATIO_FP, diff.Y * ZCPhysicHelper.PTM_RATIO_FP);
			bool hitOnHead = false;
			
			HumanoidPhysicComponent actorBody = actor.GetComponent<HumanoidPhysicComponent>();
			if (diffCentered.Y > actorBody.headStartingPosition)
			{
				hitOnHead = true;
			}

			bool stickActorFlag = false;
			bool groundStickFlag = false;

			//Check if should be damaged
			if (stickSurface && favored && loseDamage && damageLeft > 0)
			{
				if (!groundStickFlag)
				{
					contact.Disable(); //Bullet stops after first hit, do this as arrow plays a role of bullet in except harpoon.
				}
			
				AddNeedDamageActors(actor);
				
				if (!groundStickFlag)
				{
					bulletBody.AngularVelocity = bulletBody.AngularVelocity + (VKRandom.RangeTS(-1f, 1f)) * 2; //magic number to compensation for the planet's gravity
					
					// stuckedActor and stickOnActor tell PostUpdate to weld. When the actor is a
					// Player, the harpoon subscribes to the death event; RemoveBullet
					// unsubscribes.
					stuckedActor = actor as Humanoid;
					stickOnActor = true; // Resume
					if (stuckedActor is Player)
						Player._onPlayerDie += DisableBodyWhenPlayerDead;
					
					Vector2 hitPixelPoisition1 = ZCPhysicHelper.toPixels(hitPoint);
					float dist = 10f;
					hitPixelPoisition1 += new Vector2(Mathf.Cos(bulletBody.Rotation.AsFloat()) * dist, Mathf.Sin(bulletBody.Rotation.AsFloat()) * dist);

					FrontGraphicsHolder.sharedHolder().bulletHit(2, this, hitPixelPoisition1, hitAngleInDegs.AsFloat());
				}
			
				this.BulletHitFirstObject();
			}
			else
			{
				
				//Did not hit actor, continueBouncing, but not stick
				if (stickSurface) //Greater and normal velocity limit
				{
					if ((favored && velocityMagnitude > 100f)|| (collidingAngle < 20f && velocityMagnitude > 50f))
					{
						if (damageLeft > 0)
						{
							//Move the position out for displaying
							diffCentered += new TSVector2(TSMath.Cos(linearVAngle) * stickDistance, TSMath.Sin(linearVAngle) * stickDistance);
						}
					}
				}
				
				//then reset the angle of the hit to 0, to guarateee scale flip specified angle
				this.BulletHitFirstObject();
			}
			
			hitAngleInDegs = 0;
		}

		// Hazards use the same damage gate as actors but are never welded to. A damaging hit sets
		// needExploed instead, so the harpoon is removed on the next update.
		if (hazard != null)
		{
			TSVector2 diff = hitPoint - hazard.body.Position;
			TSVector2 diffCentered = new TSVector2(diff.X * ZCPhysicHelper.PTM_RATIO_FP, diff.Y * ZCPhysicHelper.PTM_RATIO_FP);
			
			bool stickActorFlag = false;
			bool groundStickFlag = false;
			
			//Check if should be damaged
			if (stickSurface && favored && loseDamage && damageLeft > 0)
			{
				if (!groundStickFlag)
				{
					contact.Disable(); //Bullet stops after first hit, do this as arrow plays a role of bullet in except harpoon.
				}

				AddNeedDamageHazard(hazard);

				if (!groundStickFlag)
				{
					bulletBody.AngularVelocity = bulletBody.AngularVelocity + (VKRandom.RangeTS(-1f, 1f)) * 2; //magic number to compensation for the planet's gravity
				}

				this.BulletHitFirstObject();
				needExploed = true;
			}
			else
			{
				
				//Did not hit actor, continueBouncing, but not stick
				if (stickSurface) //Greater and normal velocity limit
				{
					if ((favored && velocityMagnitude > 100f)|| (collidingAngle < 20f && velocityMagnitude > 50f))
					{
						if (damageLeft > 0)
						{
							//Move the position out for displaying
							diffCentered += new TSVector2(TSMath.Cos(linearVAngle) * stickDistance, TSMath.Sin(linearVAngle) * stickDistance);
						}
					}
				}
				
				//then reset the angle of the hit to 0, to guarateee scale flip specified angle
				this.BulletHitFirstObject();
			}
			
			hitAngleInDegs = 0;
		}

		//Set the gravity back to original value incase the bullet is on another set
		bulletBody.GravityScale = 1f;
		// GravityScale is set to 1 after any contact, replacing the 0.1 used in flight.
		return true;
	}

	/// <summary>
	/// Only Ground, Wood, Rock and Metal have sounds; any other material is silent.
	/// </summary>
	private void playHitLevelFixtureSound(LevelMaterialTypes type){
		switch (type) {
			case LevelMaterialTypes.Ground: SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(hitGroundSound, this.transform.position);
					break;
			case LevelMaterialTypes.Wood: SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(hitTreeSound, this.transform.position);
					break;
			case LevelMaterialTypes.Rock: SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(hitRockSound, this.transform.position);
					break;
			case LevelMaterialTypes.Metal: SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(hitMetalSound, this.transform.position);
					break;	
		}
	}

    //This update run at the end of Update Loop
    public override void PostUpdate()
	{
		//Actually hit the target, should stick on an object respectively
		if (exploted || hasRemoved)
			return;
		
		bool shouldBeMadeIneffective = true;
		// Runs once per hit because of madeIneffective. Welding also needs canBePickedUp.
		if (hasHit && !madeIneffective)
		{
			bool groundConnect = false;
			
			if (hasHit && canBePickedUp)
			{
				//ground connect first
				if (stickOnGroundMaterial)
				{
					groundConnect = true;
					
				}
				//Hit an actor connect
				if (stickOnActor)
				{
					// The body is moved back to bulletHitPosition before welding. The anchor is 15
					// px forward in the body's local frame, and the actor joint keeps collisions
					// between the two bodies.
					bulletBody.SetTransform(ZCPhysicHelper.toMeters(bulletHitPosition), bulletBody.Rotation);
					TSVector2 anchorPosition = bulletBody.GetWorldPoint(ZCPhysicHelper.toMeters(new Vector2(15, 0)));
					WeldJoint weldJoint = JointFactory.CreateWeldJoint(bulletBody, stuckedActor.Body, anchorPosition);
					weldJoint.CollideConnected = true;
					SceneSingletonRequireExisting<PhysicWorld>.Instance.World.AddJoint(weldJoint);
					stuckOnActorWeldJoint = weldJoint;
					HarpoonStuck();
				}
			}
			
			if (groundConnect)
			{
				// Ground welding attaches to the level's ground body, with collisions between the
				// welded bodies turned off.
				bulletBody.SetTransform(ZCPhysicHelper.toMeters(bulletHitPosition), bulletBody.Rotation);
				TSVector2 anchorPosition = bulletBody.GetWorldPoint(ZCPhysicHelper.toMeters(new Vector2(15, 0)));
				WeldJoint weldJoint = JointFactory.CreateWeldJoint(bulletBody, SceneSingletonRequireExisting<GameLayer>.Instance.Level.groundBody, anchorPosition);
				weldJoint.CollideConnected = false;
				SceneSingletonRequireExisting<PhysicWorld>.Instance.World.AddJoint(weldJoint);
				stuckOnGroundWeldJoint = weldJoint;
				HarpoonStuck();
			}
			
			madeIneffective = true;
		}
		
		//Normal updates
		base.PostUpdate();

		float harpoonLength = Bullet.HARPOON_LENGTH;
	}
	
	/// <summary>
	/// The collider is a 52×4 px tip box centred 25 px behind the body origin, enlarged by the
	/// size-addition percentages. The 4×4 px body box at the origin collides with nothing.
	/// </summary>
	protected override void CreateBulletShapes()
	{
		//Create a body shape for the harpoon bullet
		FP polygonRadius = 0.02f;
		FP friction = 0.8f;
		PolygonShape harpoonTipShape = new PolygonShape(polygonRadius);
		harpoonTipShape.SetAsBox((26/ZCPhysicHelper.PTM_RATIO_FP)*(FP.One + shapeSizeWidthAdditionPercent), (2/ZCPhysicHelper.PTM_RATIO_FP)*(FP.One + shapeSizeHeightAdditionPercent), ZCPhysicHelper.toMeters(new Vector2(-25, 0)), 0);
		harpoonTipFixture = bulletBody.CreateFixture(harpoonTipShape);
		harpoonTipFixture.Friction = friction;
		harpoonTipFixture.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
		harpoonTipFixture.CollidesWith = bulletCategoryMask;
		
		FP shapeBodyDensity = 1f;
		
		//Harpoon body does not collide, only the TIP does
		PolygonShape harpoonBodyShape = new PolygonShape(polygonRadius);
		harpoonBodyShape.SetAsBox(2/ZCPhysicHelper.PTM_RATIO_FP, 2/ZCPhysicHelper.PTM_RATIO_FP);
		harpoonBodyFixture = bulletBody.CreateFixture(harpoonBodyShape);
		harpoonBodyFixture.Friction = friction;
		harpoonBodyFixture.CollisionCategories = Category.None;
		harpoonBodyFixture.CollidesWith = Category.None;
		
		//Balance the density of the harpoon no matter how big the size is
		FP area = (shapeBodyDensity/bulletBody.Mass);
		FP bodyDensity = harpoonBodyFixture.Shape.Density * area;
		FP tipDensity = harpoonTipFixture.Shape.Density * area;
		
		harpoonBodyFixture.Shape.Density = bodyDensity;
		harpoonTipFixture.Shape.Density = tipDensity;
		
		bulletBody.ResetMassData();
		
		bulletBody.AngularDamping = 3f;
		// Low gravity while in flight keeps the trajectory nearly straight.
		bulletBody.GravityScale = 0.1f;
	}
	
	/// <summary>
	/// Clears all per-shot state, so a reused instance starts unwelded, unstuck and with the flying
	/// sprite.
	/// </summary>
	protected override void InitParameter()
	{	
		base.InitParameter();
		
		//using harpoon sprite
		bulletSpriteRenderer.sprite = harpoonSprite;

		harpoonBodyFixture = null;
		hardStuckJoint = null;
		gentleStuckJoint = null;
		isStuckHardOnActor = false;
		isStuckGentlyOnActor = false;
		stuckedActor = null;
		jointPullDelay = 0;
		jointPullDelayBackup = 0;
		
		stuckOnGroundWeldJoint = null;
		stickOnGroundMaterial = false;
		stuckOnActorWeldJoint = null;
		stickOnActor = false;

		tweenStartingPosition = TSVector2.Zero;
		
		madeIneffective = false;
		
		reelingIn = false;
		reelInDelay = 0;
		unstuckDelay = 0;
		
		jointPullDelay = 0;

		needExploed = false;


	}
	
	private void HarpoonUnstuck()
	{
		// update counts this down and restores the flying sprite when it reaches zero.
		unstuckDelay = 2;
	}
	
	public void HarpoonStuck()
	{
		bulletSpriteRenderer.sprite = stuckHarpoonSprite;
	}
	
	/// <summary>
	/// Safe to call repeatedly: the joint is removed only when present, then cleared.
	/// </summary>
	public void UnstuckFromActor()
	{
		isStuckGentlyOnActor = false;
		if (gentleStuckJoint != null)
		{
			SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveJoint(gentleStuckJoint);
		}
		gentleStuckJoint = null;
	}
	
    //This update run at the beginning of Update Loop
    public override void update(float dt)
	{
		if (hasRemoved || exploted)
			return;

		base.update(dt);

		if (isStuckGentlyOnActor)
		{		
			// Both timers decrease by the frame ratio on each update, so they run at the same pace
			// at any frame rate.
			gentlyUnstuckDelay -= FPSManager.sharedManager.LFPSRatioTS;
			if (gentlyUnstuckDelay <= 0)
			{
				gentlyUnstuckDelay = 0;
				UnstuckFromActor();
			}
		}
		
		if (unstuckDelay > 0)
		{
			unstuckDelay -= FPSManager.sharedManager.LFPSRatioTS;
			if (unstuckDelay <= 0)
			{
				bulletSpriteRenderer.sprite = harpoonSprite;
			}
		}

		// Both a damaging hazard hit and an expired lifetime lead to removal.
		if (needExploed || lifeTime > lifeTimeMax)
		{
			Explosion();
		}
	}
	
	#pragma warning disable 0114
	/// <summary>
	/// exploted is set at once, so update, PostUpdate and repeated calls stop. The transform
	/// shrinks to 0 over 0.1, and then RemoveBullet runs.
	/// </summary>
	protected virtual void Explosion()
	{
		if (exploted)
			return;
		
		bulletBody.LinearVelocity = TSVector2.Zero;
		IEnumerator disappearBulletSprite = ZCUtility.CreateScaleToAction(this, true, transform, 0f, 0.1f, EaseType.normal);
		IEnumerator callback = ZCUtility.CreateCallbackAction(this, RemoveBullet);
		IEnumerator sequence = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>{disappearBulletSprite, callback}, AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this, true, sequence);
		exploted = true;
	}
	#pragma warning restore 0114

	public void DisableBodyWhenPlayerDead(int playerId)
	{
		// Every harpoon stuck on a player is subscribed, so this checks that the player who died
		// is the stuck one.
		if (stuckedActor is Player && ((Player)stuckedActor).PlayerID == playerId)
			bulletBody.Enabled = false;
	}
	
	public override void RemoveBullet()
	{
		// Drops the death-event subscription made when the harpoon stuck to a player, then removes
		// the bullet.
		if (stuckedActor != null && stuckedActor is Player)
			Player._onPlayerDie -= DisableBodyWhenPlayerDead;
		base.RemoveBullet();
	}
}
