/*
 * Holds three physics-side pieces. UltrasonicBullet is a kinematic, gravity-free tall box that
 * accepts each contact as a sensor and calls transformation on each queued player before damaging
 * it. Once its lifetime passes, it stops, shrinks away and removes itself.
 * RayCastCallbackForThrowing keeps the nearest level-body hit of a Farseer ray cast.
 * WeaponShootLine uses it to draw an animated, dotted throw arc and hide the dots past the first
 * point where the arc meets level geometry.
 */
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using System.Collections.Generic;
using UnityEngine;
using TrueSync;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics;



public class UltrasonicBullet : Bullet
{

    public UltrasonicBullet():base()
    {
        
    }
    public override EquipmentIds bulletType { get { return EquipmentIds.kEquipmentId_ultrasonicGun; } }

    /// <summary>
    /// After explosion every contact is rejected; otherwise every contact is flagged as a sensor
    /// and accepted.
    /// </summary>
    public override bool OnContactBegin(Contact contact, IBodyUserData other)
    {
        if (exploted)
        {
            return false;
        }

        //撞击到活物体
        if (other is ActorBodyPart)
        {
            ActorBodyPart bodyPart = other as ActorBodyPart;
            Player player = bodyPart.Owner as Player;
            if (player != null && shooter != player)
            {
                
            }
           
        }
        contact.IsSensor = true;
        return true;
    }

    protected override void CreateBulletShapes()
    {
        PolygonShape groundPoly = new PolygonShape();
        // SetAsBox takes half extents, so the base box is 0.6 by 6 meters. The addition percents
        // enlarge it; for example, a width percent of 0.5 gives a half-width of 0.45.
        groundPoly.SetAsBox((FP)0.3f * (FP.One + shapeSizeWidthAdditionPercent), (FP)3 * (FP.One + shapeSizeHeightAdditionPercent));

        groundPoly.Density = FP.Zero;
        Fixture groudFixture = bulletBody.CreateFixture(groundPoly as FarseerPhysics.Collision.Shapes.Shape);
        groudFixture.Friction = FP.Zero;
        groudFixture.Restitution = FP.Zero;
        groudFixture.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
        groudFixture.CollidesWith = bulletCategoryMask;
      
        bulletBody.AngularDamping = FP.Zero;
        bulletBody.GravityScale = FP.Zero;
        // The body is kinematic with zero gravity scale, so it moves only by its set velocity and
        // is not pushed by contacts.
        bulletBody.BodyType = BodyType.Kinematic;
    }

    virtual protected void RemoveSelf()
    {
        RemoveBullet();
    }

    public override void PostUpdate()
    {
        base.PostUpdate();

    }
  
    /// <summary>
    /// Each queued actor is cast to Player and transformed before DamageDone. The direction flag is
    /// true when the bullet lies to the right of the actor. Both lists are cleared afterwards, so
    /// each queued target is damaged once per call.
    /// </summary>
    protected override void DamageActorsAndHazards()
    {
        for (int i = 0; i < needDamageActors.Count; ++i)
        {

            Player player = needDamageActors[i] as Player;
            player.transformation();
            needDamageActors[i].DamageDone(shooter, damageLeft, bulletBody.Position.X > needDamageActors[i].Body.Position.X, GetHitType.Normal);
        }
        needDamageActors.Clear();


        for (int i = 0; i < needDamageHazards.Count; ++i)
        {
            needDamageHazards[i].DamageDone(shooter, damageLeft);
        }
        needDamageHazards.Clear();
    }

    /// <summary>
    /// Once exploted is set, update does nothing further, so the lifetime check triggers Explosion
    /// only once.
    /// </summary>
    public override void update(float dt)
    {
        if (exploted)
        {
            return;
        }
            base.update(dt);
        if (lifeTime > lifeTimeMax)
        {
            Explosion();
        }



    }
   


    /// <summary>
    /// Stops the body, then runs a sequence that scales the transform to 0 over 0.1 and then calls
    /// RemoveSelf. exploted is set at the end, so contacts and updates are ignored while the shrink
    /// plays.
    /// </summary>
    virtual protected void Explosion() 
    {
        bulletBody.LinearVelocity = TSVector2.Zero;

        var act1 = ZCUtility.CreateScaleToAction(this as MonoBehaviour, true, transform, 0f, 0.1f, EaseType.normal);
        var act2 = ZCUtility.CreateCallbackAction(this, RemoveSelf);

        var seqAction = ZCUtility.CreateSequenceAction(this as MonoBehaviour, true, new List<System.Collections.IEnumerator>() { act1, act2 }, AnimationTags.ACTION_TAG_NO_ANIMATION);

        ZCUtility.StartAction(this as MonoBehaviour, true, AnimationTags.ACTION_TAG_NO_ANIMATION, seqAction);
        exploted = true;


    }
}

class RayCastCallbackForThrowing
{
    public float hitFraction;
    public Vector2 hitPoint;

    public RayCastCallbackForThrowing()
    {
        hitFraction = 0;
        hitPoint = Vector2.zero;
    }

    /// <summary>
    /// Only bodies whose user data is LevelBodyData count. Returning the fraction clips the ray at
    /// that point, so later reports can only be nearer and the stored values end as the closest
    /// level hit; a hitFraction of 0 means there was none.
    /// </summary>
    public FP ReportFixture(Fixture fixture, TSVector2 point, TSVector2 normal, FP fraction)
    {
        Body body = fixture.Body;
        if (body.UserData != null && body.UserData is IBodyUserData)
        {
            IBodyUserData userData = body.UserData as IBodyUserData;
            if (userData is LevelBodyData)
            {
                hitFraction = fraction.AsFloat();
                hitPoint = ZCPhysicHelper.toPixels(point);
                return fraction;
            }
        }                

        // By returning 1, we let the ray-cast continue past this fixture
        // without clipping it.
        return FP.One;
    }
}

/// <summary>
/// 投出武器的轨迹线。
/// </summary>
public class WeaponShootLine : MonoBehaviour
{
    public List<SpriteRenderer> aimingDots = new List<SpriteRenderer>();

    /// <summary>
    /// dotCount is cached from aimingDots in Init. throwPhase runs from 0 to 1, advancing 0.05 per
    /// draw and wrapping, so the dots slide along the arc every 20 draws.
    /// </summary>
    int dotCount;
    float throwPhase;
    bool needDrawWeaponLine;
    /// <summary>
    /// Sideways spacing, in pixels, of the two extra rays.
    /// </summary>
    float bulletWidth = 4;



    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        gameObject.SetActive(false);
        throwPhase = 0;
        dotCount = aimingDots.Count;
    }

    /// <summary>
    /// Dot positions are offsets from startPoint, the same offsets the ray casts add to it. The
    /// step velocity starts as speed·speedStep; after each dot it is scaled by the decrease ratios
    /// and gravity is subtracted from y. Each dot sits between its step and the next according to
    /// throwPhase. For example, with speed (10,10), step 1, gravity 1 and ratios 1, dot 1 spans
    /// (10,10)→(20,19) and at phase 0.5 sits at (15,14.5).
    /// </summary>
    public void DrawWeaponLineWithSpeed(Vector2 speed, Vector2 startPoint, float gravity, float speedStep, float speedDecreaseRatioX = 1.0f, float speedDecreaseRatioY = 1.0f, float ghostLineOffsetY = 0)
    {
        this.SetPosition(startPoint);

        float opacity = 1f;
        Vector2 oneStepVelocity = speed * speedStep;
        Vector2 offset = Vector2.zero;
        bool hasChosen = false;

        // 绘制幻影点
        SpriteRenderer dot = aimingDots[0];
        Transform dotTransform = dot.transform;
        dotTransform.SetScale(Vector2.one);
        dot.SetColor(new Color(0.7f, 0.7f, 0.7f));
        dotTransform.SetPosition(new Vector2(oneStepVelocity.x * throwPhase, oneStepVelocity.y * throwPhase + ghostLineOffsetY));
        Vector2 intersectionPoint = SendThrowRaycastFromPosition(startPoint, startPoint + oneStepVelocity);

        // A zero return means no hit, so a hit exactly at the origin is treated as none. A hit on
        // the first step hides every dot.
        if (intersectionPoint != Vector2.zero)
        {
            hasChosen = true;
            dot.SetOpacity(0);
        }

        // 绘制其他正常点
        for (int i = 1; i < dotCount; i++)
        {
            SpriteRenderer thisDot = aimingDots[i];
            Transform thisDotTransform = thisDot.transform;
            thisDot.SetOpacity(opacity);
            thisDotTransform.SetScale(1.0f);
            thisDot.SetColor(new Color(0.7f, 0.7f, 0.7f));
            thisDot.gameObject.SetActive(!hasChosen);
            offset = new Vector2(offset.x + oneStepVelocity.x, offset.y + oneStepVelocity.y);
            Vector2 thisDotPosition = new Vector2(offset.x + oneStepVelocity.x * speedDecreaseRatioX, offset.y + oneStepVelocity.y * speedDecreaseRatioY - gravity);
            Vector2 ghostPosition = new Vector2(offset.x + oneStepVelocity.x * throwPhase * speedDecreaseRatioX, offset.y + oneStepVelocity.y * throwPhase * speedDecreaseRatioY - gravity * throwPhase + ghostLineOffsetY);

            thisDotTransform.SetPosition(ghostPosition);

            Vector2 intersectionPointForThisDot = SendThrowRaycastFromPosition(startPoint + offset, startPoint + thisDotPosition);
            // Only the first hit counts. This dot is hidden, every later dot is deactivated by the
            // SetActive call above, and the previous dot fades with throwPhase.
            if (!hasChosen && intersectionPointForThisDot != Vector2.zero)
            {
                hasChosen = true;
                thisDot.gameObject.SetActive(false);

                if (i > 1)
                {
                    SpriteRenderer lastDot = aimingDots[i-1];
                    lastDot.SetOpacity(1f - throwPhase);
                }
            }

            oneStepVelocity = new Vector2(oneStepVelocity.x * speedDecreaseRatioX, oneStepVelocity.y * speedDecreaseRatioY - gravity);

            // The last dot fades as throwPhase rises.
            if (i == dotCount - 1)
            {
                thisDot.SetOpacity((1f - throwPhase));
            }
        }

        gameObject.SetActive(true);

        throwPhase += 0.05f;
        if (throwPhase >= 1)
        {
            throwPhase--;
        }
    }

    public void HideWeaponLine()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Casts three parallel rays: the centre one and two shifted by bulletWidth. It returns the hit
    /// of the first ray, in that order, whose fraction exceeds 0.0001, falling back to that ray's
    /// end when its point is zero. Zero means no hit or equal endpoints. The shifts come from the
    /// swapped, normalized direction; for direction (3,4) they are (3.2,2.4) and (3.2,−2.4).
    /// </summary>
    private Vector2 SendThrowRaycastFromPosition(Vector2 startPosition, Vector2 endPosition)
    {
        if (startPosition == endPosition)
        {
            return Vector2.zero;
        }

        FarseerPhysics.Dynamics.World world = PhysicWorld.Instance.World;

        Vector2 directionVector = endPosition - startPosition;
        Vector2 perpendicularVector = new Vector2(directionVector.y, directionVector.x).normalized;
        Vector2 biggerAlogVector = directionVector.x < directionVector.y ?
            new Vector2(perpendicularVector.x, -perpendicularVector.y) :
            new Vector2(-perpendicularVector.x, perpendicularVector.y);
        Vector2 p1 = perpendicularVector * bulletWidth;
        Vector2 p2 = biggerAlogVector * bulletWidth;

        RayCastCallbackForThrowing callback = new RayCastCallbackForThrowing();
        RayCastCallbackForThrowing callback2 = new RayCastCallbackForThrowing();
        RayCastCallbackForThrowing callback3 = new RayCastCallbackForThrowing();

        world.RayCast(callback.ReportFixture, ZCPhysicHelper.toMeters(startPosition), ZCPhysicHelper.toMeters(endPosition));
        world.RayCast(callback2.ReportFixture, ZCPhysicHelper.toMeters(startPosition + p1), ZCPhysicHelper.toMeters(endPosition + p1));
        world.RayCast(callback3.ReportFixture, ZCPhysicHelper.toMeters(startPosition + p2), ZCPhysicHelper.toMeters(endPosition + p2));

        if (callback.hitFraction > 0.0001f)
        {
            Vector2 hitP = callback.hitPoint;
            if (hitP == Vector2.zero)
            {
                hitP = endPosition;
            }
            return hitP;
        }
        else if (callback2.hitFraction > 0.0001f)
        {
            Vector2 hitP = callback2.hitPoint;
            if (hitP == Vector2.zero)
            {
                hitP = endPosition + p1;
            }
            return hitP;
        }
        else if (callback3.hitFraction > 0.0001f)
        {
            Vector2 hitP = callback3.hitPoint;
            if (hitP == Vector2.zero)
            {
                hitP = endPosition + p2;
            }
            return hitP;
        }

        return Vector2.zero;
    }
}
