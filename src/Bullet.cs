/*
 * Runs a pooled projectile that pairs a Unity transform with a Farseer rigid body. Init resets
 * stat bonuses and derives damage, speed, lifetime and blast range from weapon data and a charge
 * ratio. It then builds a dynamic bullet body moving along the launch angle and registers with the
 * scheduler. Each update advances lifetime and counts slow frames, marking a hit on timeout or
 * stalling. PostUpdate copies the body pose to the transform and applies damage queued during
 * contacts. RemoveBullet frees the body, unschedules and returns the object to the spawner pool;
 * the hasRemoved flag turns later updates into no-ops.
 */
using UnityEngine;
using System.Collections.Generic;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Collision;
using TrueSync;

/// <summary>
/// Implements IBodyUserData so the physics body, whose UserData points here, can route contact
/// callbacks to this object.
/// </summary>
public class Bullet : MonoBehaviour, IBodyUserData, ISelectorProtocol
{
    public const int BULLET_HIT_GROUND = 0;
    public const int BULLET_HIT_ZOMBIE = 1;
    public const int BULLET_HIT_HUMAN_ENEMY = 2;
    public const int BULLET_HIT_ARMOR = 3;
    public const int BULLET_HIT_PLAYER = 4;
    public const int BULLET_HIT_TURRET = 5;

    protected FarseerPhysics.Dynamics.World gameWorld;

    protected float bulletLiveTime;
    protected float initialScale;
    protected float targetScale;
    public int damage;
    protected int damageAddition;
    public int damageLeft { get; set; }

    protected FP initialAngleInRads = FP.Zero;
    protected FP initialSpeed = FP.Zero;
    protected FP damageAdditionPercent = FP.One;

    protected static float HARPOON_LENGTH = 50f;

    public const int HARPOON_HIT_ANIMATION_SIT = 0;
    public const int HARPOON_HIT_ANIMATION_FACE_DOWN = 1;
    public const int HARPOON_HIT_ANIMATION_PIERCE = 2;

    /// <summary>
    /// The default 0.06 plus the added 0.34 gives the 0.4 starting reel-in ratio.
    /// </summary>
    protected FP defaultWeaponReelInRatio = (FP)(0.06f);
    protected FP addedWeaponReelInRatio = (FP)(0.34f);
    protected FP weaponReelInRatio = (FP)(0.4f);

	public SpriteRenderer bulletSpriteRenderer;

    public FP bulletVelocity = (FP)10f;
    protected FP bulletVelocityAddition = FP.Zero;
    protected FP bulletVelocityAdditionPercent = FP.Zero;

    protected FP explotedRange = (FP)(0);
    protected FP explotedRangeAddition = FP.Zero;
    protected FP explotedRangeAdditionPercent = FP.Zero;
    
    protected FP lifeTimeMaxAdditionPercent = FP.Zero;
    public bool scaleBullet;

    public float pushingPowerRatio;

    protected HumanoidWithGun shooter;
    protected Weapon shooterWeapon;
    protected bool hasRemoved;

    protected bool exploted;

    public Vector2 bulletHitPosition;
    public bool canBePickedUp;

    protected FP tweeningToWeaponPhase = (FP)0f;
    protected bool tweeningToWeapon;
    protected TSVector2 tweenStartingPosition = TSVector2.Zero;

    protected bool IsLaunchFinished;

    protected FP shapeSizeWidthAdditionPercent = FP.Zero;
    protected FP shapeSizeHeightAdditionPercent = FP.Zero;

    public LevelMaterialTypes lastHitMaterial; 
    protected Category bulletCategoryMask = ZCPhysicHelper.MASK_PLAYER_BULLET;

    /// <summary>
    /// Holds the lifeTime value at the moment BulletHit ran.
    /// </summary>
    private int lifeTimeWhenHit;
    protected int lifeTime;
    protected int lifeTimeMax;
    protected int lifeTimeMaxAddition;
    /// <summary>
    /// Accumulates frame-ratio units while the body moves slower than 1.5 and resets to zero once
    /// it speeds up again.
    /// </summary>
    protected int numberOfFramesBeenStill;
    private bool bulletHasHitFirstObject;

    protected bool pickable;
    protected int pickDelay;

    protected bool removeDelayActivated;
    protected int removeDelay;

    /// <summary>
    /// Targets queued during a physics step and damaged together in the next PostUpdate, after
    /// which the lists are emptied.
    /// </summary>
    protected List<Actor> needDamageActors = new List<Actor>();
    protected List<Hazard> needDamageHazards = new List<Hazard>();

    public FarseerPhysics.Dynamics.Body bulletBody { get; set; }

    public virtual EquipmentIds bulletType
    {
        get { return EquipmentIds.kEquipmentId_noWeapon; }
    }
    
    public bool hasHit
    {
        get;
        set;
    }
	
	/// <summary>
	/// A body part owned by the shooter turns the contact into a sensor, so the bullet passes
	/// through its own shooter without collision response. Returning true keeps every contact
	/// enabled.
	/// </summary>
	public virtual bool OnContactBegin(FarseerPhysics.Dynamics.Contacts.Contact contact, IBodyUserData other)
	{
        if ((other != null) && other as ActorBodyPart != null)
        {
            ActorBodyPart bodyPart = other as ActorBodyPart;
            Actor actor = bodyPart.Owner;
            if (shooter == actor)
            {
                contact.IsSensor = true;
            }
        }

		return true;
	}

    public virtual void PostUpdate()
    {
        // The body is null after removal, so reading its position below would fail.
        if (hasRemoved)
        {
            return;
        }
        
        ZCUtility.SetPosition(gameObject.transform, ZCPhysicHelper.toPixels(bulletBody.Position));
        ZCUtility.SetRotation(gameObject.transform, -Constants.RADIANS_TO_DEGREES * bulletBody.Rotation.AsFloat());

        TransformBullet();
    
        DamageActorsAndHazards();
    }

    /// <summary>
    /// Every queued target takes the current damageLeft, so all targets in one flush get the same
    /// amount. The direction flag is true when the bullet lies to the right of the actor.
    /// </summary>
    protected virtual void DamageActorsAndHazards()
    {
        for (int i = 0; i < needDamageActors.Count; i++)
        {
            needDamageActors[i].DamageDone(shooter, damageLeft, bulletBody.Position.X > needDamageActors[i].Body.Position.X, GetHitType.Normal);
        }
        needDamageActors.Clear();


        for (int i = 0; i < needDamageHazards.Count; i++)
        {
            needDamageHazards[i].DamageDone(shooter, damageLeft);
        }
        needDamageHazards.Clear();
    }

    /// <summary>
    /// Contains is a linear search; a second contact from the same actor in one step adds nothing,
    /// so the actor is damaged at most once per flush.
    /// </summary>
    protected void AddNeedDamageActors(Actor actor)
    {
        if (!needDamageActors.Contains(actor))
        {
            needDamageActors.Add(actor);
        }
    }

    protected void AddNeedDamageHazard(Hazard hazard)
    {
        if (!needDamageHazards.Contains(hazard))
        {
            needDamageHazards.Add(hazard);
        }
    }

    /// <summary>
    /// Stretches the sprite along X by body speed times 0.04; for example, speed 25 gives scale
    /// 1.0.
    /// </summary>
    protected virtual void TransformBullet()
    {
        if (!scaleBullet)
        {
            return;
        }

        TSVector2 currentBodyVelocity;

        currentBodyVelocity = bulletBody.LinearVelocity;
        ZCUtility.SetScaleX(bulletSpriteRenderer.transform, currentBodyVelocity.magnitude.AsFloat() * 0.04f);
    }

    public virtual void OnContactPostSolve(FarseerPhysics.Dynamics.Contacts.Contact contact, IBodyUserData other)
	{

	}
	
	public virtual void OnContactPreSolve(FarseerPhysics.Dynamics.Contacts.Contact contact, IBodyUserData other)
	{

	}
	
	public virtual void OnContactEnd(FarseerPhysics.Dynamics.Contacts.Contact contact, IBodyUserData other)
	{

	}
    
    protected virtual void InitParameter()
    {
        hasHit = false;
        pickable = false;
        canBePickedUp = false;
        hasRemoved = false;
        lastHitMaterial = LevelMaterialTypes.undefined;
        lifeTime = 0;
        numberOfFramesBeenStill = 0;
        bulletHasHitFirstObject = false;
        tweeningToWeapon = false;
        tweeningToWeaponPhase = (FP)0f;
        exploted = false;
        pickDelay = 0;
        IsLaunchFinished = false;
    }
    
    /// <summary>
    /// Init calls this right before InitBulletMainParameters, so the values left here are the
    /// bonuses that get applied.
    /// </summary>
    protected virtual void ResetbulletMainParameters()
    {
        explotedRangeAddition = FP.Zero;
        explotedRangeAdditionPercent = FP.Zero;

        damageAddition = 0;
        damageAdditionPercent = FP.Zero;

        bulletVelocityAddition = FP.Zero;
        bulletVelocityAdditionPercent = FP.Zero;

        lifeTimeMaxAddition = 0;
        lifeTimeMaxAdditionPercent = FP.Zero;
    }

    protected virtual void InitBulletMainParameters(FP chargeRatio)
    {
        WeaponData weaponData = StaticData.GetWeaponData(bulletType);
        
        // For example, Attack 10, AttackAdd 6 and charge 0.5 give round(3) = 3, so the base is 13.
        // With damageAdditionPercent 1 and damageAddition 2 that becomes 13 * 2 + 2 = 28.
        damage = ((((FP)(weaponData.Attack + TSMath.Round((FP)weaponData.AttackAdd * chargeRatio).AsInt())) * (FP.One + damageAdditionPercent)) + ((FP)damageAddition)).AsInt();

        // The charge bonus is rounded before the percent and flat speed bonuses are applied.
        bulletVelocity = ((((FP)(weaponData.Speed + TSMath.Round((FP)weaponData.SpeedAdd * chargeRatio).AsFloat()))) * (FP.One + bulletVelocityAdditionPercent)) + bulletVelocityAddition;

        lifeTimeMax = ((FP)(weaponData.Life + TSMath.Round((FP)weaponData.LifeAdd * chargeRatio).AsInt()) * (FP.One + lifeTimeMaxAdditionPercent) + ((FP)lifeTimeMaxAddition)).AsInt();

        // Blast range ignores the charge ratio and uses only the weapon value and bonuses.
        explotedRange = ((FP)weaponData.ExplosionRange) * ((FP.One + explotedRangeAdditionPercent)) + explotedRangeAddition;
    }

    public int GetCurrentDamage()
    {
        return damage;
    }

    public void SetCurrentDamage(int damage)
    {
        this.damage = damage;
    }

    public FP GetCurrentBulletVelocity()
    {
        return bulletVelocity;
    }

    public void SetCurrentBulletVelocity(FP bulletVelocity)
    {
        this.bulletVelocity = bulletVelocity;
    }

    public int GetCurrentLifeTimeMax()
    {
        return lifeTimeMax;
    }

    public void SetCurrentLifeTimeMax(int lifeTimeMax)
    {
        this.lifeTimeMax = lifeTimeMax;
    }

    public FP GetCurrentExplotedRange()
    {
        return explotedRange;
    }

    public void SetCurrentExplotedRange(FP explotedRange)
    {
        this.explotedRange = explotedRange;
    }

    public Category GetCurrentBulletCategoryMask()
    {
        return bulletCategoryMask;
    }
    
    /// <summary>
    /// Order matters here. Stats are derived before initialSpeed is captured, and CreateBulletBody
    /// reads initialSpeed to set the velocity. damageLeft is copied only after shapes exist and
    /// damage is final.
    /// </summary>
    public virtual void Init(TSVector2 point, FP angleInRads, FP chargeRatio, HumanoidWithGun shooter)
    {
        this.shooter = shooter;
        this.shooterWeapon = shooter.weapon;

        ResetbulletMainParameters();
        InitBulletMainParameters(chargeRatio);
        
        Transform myTransform = transform;
        initialScale = 1f;
        initialAngleInRads = angleInRads;
        initialSpeed = bulletVelocity;

        CreateBulletBody(point, angleInRads);

        InitParameter();
        CreateBulletShapes();

        damageLeft = damage;

        ZCUtility.SetPosition(this, ZCPhysicHelper.toPixels(bulletBody.Position));
        ZCUtility.SetRotation(this, -Constants.RADIANS_TO_DEGREES * bulletBody.Rotation.AsFloat());
        ZCUtility.SetScale(this, initialScale);

        // A pooled instance may still hold targets from its previous use.
        needDamageActors.Clear();
        needDamageHazards.Clear();
        Singleton<Scheduler>.Instance.Schedule(this);
    }

    /// <summary>
    /// Velocity is (cos, sin) of the angle times initialSpeed; angle pi/2 at speed 10 gives (0,
    /// 10). IsBullet asks Farseer for continuous collision, so fast shots do not tunnel through
    /// thin bodies.
    /// </summary>
    protected virtual void CreateBulletBody(TSVector2 position, FP angleInRads)
    {
        FarseerPhysics.Dynamics.World world = SceneSingletonRequireExisting<PhysicWorld>.Instance.World;

        bulletBody = new FarseerPhysics.Dynamics.Body(world);
        bulletBody.BodyType = BodyType.Dynamic;
        bulletBody.SetTransform(position, angleInRads);

        bulletBody.UserData = this;

        FP velocityX;
        FP velocityY;

        velocityX = TSMath.Cos(angleInRads);
        velocityY = TSMath.Sin(angleInRads);

        bulletBody.LinearVelocity =
            new TSVector2(velocityX * initialSpeed, velocityY * initialSpeed);

        bulletBody.IsBullet = true;

    }

    protected virtual void CreateBulletShapes()
    {
    }

    /// <summary>
    /// Overwrites the stored launch values and the live velocity at once, so the body must already
    /// exist.
    /// </summary>
    public void UpdateInitialSpeed(FP speed, FP angleInRads)
    {
        initialAngleInRads = angleInRads;
        initialSpeed = speed;

        FP velocityX;
        FP velocityY;

        velocityX = TSMath.Cos(angleInRads);
        velocityY = TSMath.Sin(angleInRads);

        bulletBody.LinearVelocity =
            new TSVector2(velocityX * speed, velocityY * speed);
    }

    /// <summary>
    /// Time is counted in LFPSRatioTS units per call rather than dt.
    /// </summary>
    public virtual void update(float dt)
    {
        if (hasRemoved) { return; }
        // lifeTime stops growing once it passes lifeTimeMax, so it ends at most one step beyond
        // the max.
        if (lifeTime <= lifeTimeMax)
        {
            lifeTime += FPSManager.sharedManager.LFPSRatioTS;
        }
        // A squared speed below 2.25 means a speed below 1.5.
        if (bulletBody.LinearVelocity.LengthSquared() < (FP)2.25f)
        {
            numberOfFramesBeenStill += FPSManager.sharedManager.LFPSRatioTS;
            
            // Past 40 units of stillness, BulletHit runs on every update while the bullet stays
            // slow, because hasHit is not checked here.
            if (numberOfFramesBeenStill > 40)
            {
                BulletHit();
            }
        }
        else
        {
            numberOfFramesBeenStill = 0;
        }

        // This timeout is fixed at 120 and does not depend on lifeTimeMax; it fires only while no
        // hit has been recorded.
        if (lifeTime > 120 && !hasHit)
        {
            BulletHit();
        }
    }

    public virtual void BulletHit()
    {
        hasHit = true;
        lifeTimeWhenHit = lifeTime;
    }

	/// <summary>
	/// Repeat calls do nothing. UserData is cleared before the body leaves the world so that no
	/// further callbacks reach this object, and the object is returned to the pool only after it is
	/// unscheduled.
	/// </summary>
	public virtual void RemoveBullet()
	{
        if (hasRemoved) { return; }

        if (bulletBody != null)
        {
            bulletBody.UserData = null;
            SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(bulletBody);
            bulletBody = null;
        }

        hasRemoved = true;
        
        Singleton<Scheduler>.Instance.Unschedule(this);
        Bullet bullet = this;
        ObjectSpawner.Instance.Return<Bullet>(ref bullet, true);
	}

    /// <summary>
    /// A one-shot latch: only the first call changes the flag.
    /// </summary>
    protected void BulletHitFirstObject()
    {
        if (bulletHasHitFirstObject)
        {
            return;
        }
        bulletHasHitFirstObject = true;
    }
}
