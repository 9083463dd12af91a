/*
 * A returning dart bullet with a kinematic sensor circle and no gravity, so it moves only by the
 * velocity that is set on it. Contacts with humanoids other than the shooter, and with hazards,
 * are queued for damage, and DamageOver runs when contact with such an actor ends. update switches
 * phases by lifetime: first the dart flies, then it hovers in place for the last 20 units before
 * lifeTimeMax, then it comes back. In the comeback phase, PostUpdate steers it at initialSpeed
 * toward the shooter. Once it is close, it removes itself and may re-enable the shooter's weapon.
 * Two smear sprites trail behind it, fed from a five-slot ring of recent positions.
 */
using PelvoNia;
using UnityEngine;
using TrueSync;
using ZCVector = TrueSync.TSVector2;
using tsfloat = TrueSync.FP;

public class ManeuverDart : AOEBullet
{
    public GameObject _dynamiteCord;
    public GameObject _dynamiteSpark;
    public Transform smear1;
    public Transform smear2;
    /// <summary>
    /// Ring buffer of the dart's last five positions. index is the next slot to write.
    /// </summary>
    private Vector2[] oldPositions = new Vector2[5];
    private int index;
    private bool useReloadTime;

    public bool comeback;
    private bool hover;

    [SerializeField]
    [FMODUnity.EventRef]
    string hitSound;

    public override EquipmentIds bulletType
    {
        get { return EquipmentIds.kEquipmentId_ManeuverDart; }
    }

    protected override GetHitType bulletHitType
    {
        get
        {
            return GetHitType.ManeuverDart;
        }
    }


    protected override void InitParameter()
    {
        base.InitParameter();
        // Resets the phase flags so that a reused dart starts in the flying phase.
        comeback = false;
        hover = false;
    }

    public override void Init(ZCVector point, tsfloat angleInRads, tsfloat chargeRatio, HumanoidWithGun shooter)
    {
        base.Init(point, angleInRads, chargeRatio, shooter);

        MiddleGraphicsHolder.sharedHolder().addBatchNodeItem(smear1.gameObject, 6);
        MiddleGraphicsHolder.sharedHolder().addBatchNodeItem(smear2.gameObject, 6);

        // A fresh buffer starts as zero vectors, so the smears sit at the origin until enough
        // PostUpdates have filled the slots.
        oldPositions = new Vector2[5];
        index = 0;

        // Cached at init. It decides whether the return re-enables shooting directly.
        useReloadTime = shooter.weapon.UseReloadTime();

    }

    protected override void CreateBulletShapes()
    {

        FarseerPhysics.Dynamics.Fixture fixture = null;

        // The radius is 25 pixels in physics units, widened by shapeSizeWidthAdditionPercent. For
        // example, 0.2 gives 30 pixels.
        FarseerPhysics.Collision.Shapes.CircleShape circleShape = new FarseerPhysics.Collision.Shapes.CircleShape((tsfloat)(25f / ZCPhysicHelper.PTM_RATIO) * (1 + shapeSizeWidthAdditionPercent), 1);
        fixture = bulletBody.CreateFixture(circleShape);

        fixture.Friction = 0;
        fixture.Restitution = 0;
        fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
        fixture.CollidesWith = bulletCategoryMask;
        fixture.IsSensor = true;
        bulletBody.AngularDamping = 0;
        bulletBody.GravityScale = 0;
        bulletBody.BodyType = FarseerPhysics.Dynamics.BodyType.Kinematic;

    }

    public override void update(float dt)
    {
        base.update(dt);

        // comeback is tested first. With lifeTimeMax 100, lifetimes above 80 up to 100 set hover,
        // and above 100 set comeback. hover is never cleared here, but PostUpdate checks comeback
        // before it.
        if (lifeTime > lifeTimeMax)
        {
            comeback = true;
        }
        else if (lifeTime > lifeTimeMax - 20)
        {
            hover = true;
        }
    }

    public override bool OnContactBegin(FarseerPhysics.Dynamics.Contacts.Contact contact, IBodyUserData other)
    {
        if (other is ActorBodyPart)
        {
            ActorBodyPart abp = other as ActorBodyPart;

            Humanoid infiltrator = abp.Owner as Humanoid;
            // The shooter is excluded, so the dart never damages its owner.
            if (infiltrator != null && shooter != infiltrator)
            {
                AddNeedDamageActors(infiltrator);


                SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(hitSound, this.transform.position);
            }
        }
        else if (other is Hazard)
        {
            Hazard infiltrator = other as Hazard;
            AddNeedDamageHazard(infiltrator);
        }
        // Forces the contact to stay a sensor, so the dart passes through instead of bouncing.
        contact.IsSensor = true;

        return true;
    }

    public override void OnContactEnd(FarseerPhysics.Dynamics.Contacts.Contact contact, IBodyUserData other)
    {
        // Contacts can still end after removal, so they are ignored at that point.
        if (hasRemoved)
            return;
        if (other is ActorBodyPart)
        {
            Actor actor = (other as ActorBodyPart).Owner;
            if (actor != shooter)
            {
                DamageOver(actor);
            }
        }
    }

    public override void PostUpdate()
    {
        base.PostUpdate();
        if (hasRemoved)
            return;

        if (comeback)
        {
            // Both positions are scaled to pixel units, so the 64 threshold below is in pixels.
            ZCVector myPos = bulletBody.Position * ZCPhysicHelper.PTM_RATIO_FP;
            ZCVector personPos = shooter.Body.Position * ZCPhysicHelper.PTM_RATIO_FP;
            tsfloat distanceSqr = ZCVector.DistanceSquared(personPos, myPos);
            // 64 ^2
            if (distanceSqr < 64 * 64)
            {
                RemoveBullet();
                // Weapons that use reload time do not get shooting re-enabled here.
                if (!useReloadTime)
                {
                    shooter.enableShootingAndChangingWeapon();
                }
                return;
            }
            else
            {
                // Aims the velocity straight at the shooter at initialSpeed and recomputes it
                // every PostUpdate, so the dart follows a moving shooter.
                tsfloat angle = TSMath.Atan2(personPos.Y - myPos.Y, personPos.X - myPos.X);
                ZCVector speed = new ZCVector(TSMath.Cos(angle) * initialSpeed, TSMath.Sin(angle) * initialSpeed);
                bulletBody.LinearVelocity = speed;
            }

        }
        else if (hover)
        {
            bulletBody.LinearVelocity = ZCVector.Zero;
        }
        // After the write and increment, index points at the oldest stored position (four updates
        // back), and index+2 points at the one from two updates back. smear1 takes the newer one
        // and smear2 the older one.
        oldPositions[index] = ZCUtility.GetPosition(this);
        ++index;
        index %= oldPositions.Length;
        int smearIndex1 = index;
        int smearIndex2 = (index + 2) % oldPositions.Length;
        ZCUtility.SetPosition(smear1, oldPositions[smearIndex2]);
        ZCUtility.SetPosition(smear2, oldPositions[smearIndex1]);
    }

    public override void RemoveBullet()
    {
        // The smears were handed to MiddleGraphicsHolder in Init, so they are parented back under
        // the dart before base removal.
        smear1.transform.parent = this.transform;
        smear2.transform.parent = this.transform;
        base.RemoveBullet();
    }
}
