/*
 * A patrolling enemy on a Farseer circle body that walks at a constant horizontal speed, turns
 * around based on a diagonal raycast ahead of it, and stuns players it touches. OnEnable registers
 * with the Scheduler and caches the Animator that Init uses, so the component must be enabled
 * before Init runs. Each PostUpdate while alive runs LineOfSight, reapplies the walking velocity
 * and syncs the transform. DamageDone removes the body at once and marks the hazard dead, then
 * after a short delay calls RemoveSelf, which subclasses extend.
 */
using System.Collections;
using System.Collections.Generic;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Factories;
using TrueSync;
using UnityEngine;
public class Hazard : MonoBehaviour, IBodyUserData, ISelectorProtocol
{
    public Levelinfo.RandomHazardInfo HazardInfo;
    public FarseerPhysics.Dynamics.Body body;
    public Player Owner;
    public bool goingRight = true;
    public bool jumping;
    public int SpeedRatioX;
    public bool CanFly;
    public bool Alive;

    /// <summary>
    /// Collects what the ray hits. Returning fraction clips the ray at that hit, so only nearer
    /// fixtures are reported later, while returning one ignores the fixture. Both flags can
    /// therefore end up set, and Normal holds the nearest level surface reported.
    /// </summary>
    public class RayCastCallbackForHazard
    {
        public RayCastCallbackForHazard()
        {
            seeLevel = false;
            seeHazard = false;
            Normal = TSVector2.Zero;
        }

        public void Reset()
        {
            this.seeLevel = false;
            this.seeHazard = false;
            Normal = TSVector2.Zero;
        }

        public bool seeLevel;
        public bool seeHazard;
        public TSVector2 Normal;

        public FP ReportFixture(FarseerPhysics.Dynamics.Fixture fixture, TSVector2 point, TSVector2 normal, FP fraction)
        {
            var body = fixture.Body;
            if (body.UserData != null)
            {
                if (body.UserData is LevelBodyData && fixture.UserData is LevelFixtureData)
                {
                    seeLevel = true;
                    Normal = normal;
                    return fraction;
                }

                if (body.UserData is Hazard)
                {
                    seeHazard = true;
                    return fraction;
                }
            }
            return FP.One;
        }
    }

    /// <summary>
    /// One callback instance is reused, and LineOfSight resets it before each cast; the delegate is
    /// bound in Init and dropped in OnDestroy.
    /// </summary>
    private RayCastCallbackForHazard LookDownCallback = new RayCastCallbackForHazard();
    private FarseerPhysics.Dynamics.RayCastCallback lookDownDelegate;

    public virtual void Init(Vector2 position)
    {
        lookDownDelegate = LookDownCallback.ReportFixture;

        goingRight = true;

        body = BodyFactory.CreateBody(SceneSingletonRequireExisting<PhysicWorld>.Instance.World);
        body.BodyType = FarseerPhysics.Dynamics.BodyType.Dynamic;
        body.UserData = this;
        // Fixed rotation keeps the circle from rolling; its radius is 20 pixels converted to
        // meters and its density is 0.5.
        body.FixedRotation = true;
        body.SetTransform(ZCPhysicHelper.toMeters(position), FP.Zero);

        var circle = new CircleShape(20.0f / ZCPhysicHelper.PTM_RATIO_FP, 0.5f);
        var fixture = body.CreateFixture(circle);
        fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_LEVEL_HAZARD;
        fixture.CollidesWith = ZCPhysicHelper.MASK_LEVEL_HAZARD;
        // With zero friction, ground contact does not slow the walk.
        fixture.Friction = FP.Zero;

        // Horizontal speed in body velocity units, reapplied on every PostUpdate.
        SpeedRatioX = 3;
        // push actor to the right
        body.LinearVelocity = new TSVector2(goingRight ? SpeedRatioX : -SpeedRatioX, FP.Zero);

        Alive = true;

        // The sprite is unflipped when moving right.
        gameObject.GetComponent<SpriteRenderer>().flipX = !goingRight;
        currentAnimator.SetTrigger("walk");

        ZCUtility.SetScale(gameObject, 1);
    }

    private Animator currentAnimator;

    protected virtual void OnEnable()
    {
        Scheduler.Instance.Schedule(this);
        if (currentAnimator == null)
        {
            currentAnimator = this.GetComponent<Animator>();
        }
    }

    protected virtual void OnDisable()
    {
        Scheduler.Instance.Unschedule(this);
    }

    protected virtual void OnDestroy()
    {
        lookDownDelegate = null;
    }

    public virtual void update(float dt)
    {
    }

    //监视器，来确定前方没有障碍物
    public void LineOfSight()
    {
        LookDownCallback.Reset();
        // The ray starts 20 pixels ahead and 20 up and ends 40 ahead and 40 down, so it crosses
        // the ground just in front of the hazard diagonally.
        TSVector2 direction = body.Position + ZCPhysicHelper.toMeters(new TSVector2(goingRight ? 20 : -20, 20.0f));
        TSVector2 followPosition = TSVector2.Zero;

        followPosition = body.Position + ZCPhysicHelper.toMeters(new TSVector2(goingRight ? 40 : -40,
           -40));
        //The ray trace detection area
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RayCast(lookDownDelegate, direction, followPosition);
        // Any hazard hit turns it around. A walker with no ground ahead turns at the edge. A
        // walker on ground turns when the normal is over 15 degrees from vertical: normal (0, 1)
        // gives 90 and keeps going, while a wall normal (1, 0) gives 0 and turns. A flyer turns
        // whenever the ray hits level geometry.
        if (LookDownCallback.seeHazard)
        {
            goingRight = !goingRight;
            gameObject.GetComponent<SpriteRenderer>().flipX = !goingRight;
        }
        else if (!LookDownCallback.seeLevel && !CanFly)
        {
            goingRight = !goingRight;
            gameObject.GetComponent<SpriteRenderer>().flipX = !goingRight;
        }
        else if (LookDownCallback.seeLevel)
        {
            if (!CanFly)
            {
                FP angle = TSMath.Abs(TSMath.Atan2(LookDownCallback.Normal.Y, LookDownCallback.Normal.X)) * TSMath.Rad2Deg;
                if (angle >= 105 || angle <= 75)
                {
                    goingRight = !goingRight;
                    gameObject.GetComponent<SpriteRenderer>().flipX = !goingRight;
                }
            }
            else
            {
                goingRight = !goingRight;
                gameObject.GetComponent<SpriteRenderer>().flipX = !goingRight;
            }
        }        
    }
    //Collides player
    public virtual void OnContactPreSolve(Contact contact, IBodyUserData other)
    {

    }

    public virtual void OnContactEnd(Contact contact, IBodyUserData other)
    {

    }

    public virtual bool OnContactBegin(Contact contact, IBodyUserData other)
    {
        // A live hazard stuns any player body part it touches; a dead one turns its contacts into
        // sensors so nothing collides with it physically.
        if (Alive)
        {
            //try to deal damage to the player
            if (other is ActorBodyPart)
            {
                var actorBodyPart = other as ActorBodyPart;

                var targetPlayer = actorBodyPart.Owner as Player;

                targetPlayer.ExplosionTest(body.Position);
                targetPlayer.stunActor(StunReasons.kStunReasonHazard);
            }
        }
        else
        {
            contact.IsSensor = true;
        }

        return true;
    }

    public virtual void PostUpdate()
    {
        if (!Alive)
        {
            return;
        }
        // Vertical velocity is zeroed here every frame along with the walking speed reset.
        LineOfSight();
        // push actor to the right
       body.LinearVelocity = new TSVector2(goingRight ? SpeedRatioX : -SpeedRatioX, 0);

        ZCUtility.SetPosition(transform, ZCPhysicHelper.toPixels(body.Position));
    }

    public virtual void DamagePlayer()
    {
    }

    public virtual void OnContactPostSolve(Contact contact,
       IBodyUserData other)
    {

    }

    /// <summary>
    /// Alive guards against repeat hits. The body is removed immediately so the hazard stops
    /// colliding, and RemoveSelf runs after a 0.1 second delay.
    /// </summary>
    public void DamageDone(Actor attackor, int damage)
    {
        if (!Alive)
            return;

        currentAnimator.SetTrigger("die");
        FrontGraphicsHolder.sharedHolder().AddHazardHitSparkAtPosition(ZCUtility.GetPosition(this));
        body.UserData = null;

        FarseerPhysics.Dynamics.Body _body = body;
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(_body);
        body = null;

        Alive = false;

        var delayTimeAction = ZCUtility.CreateDelayAction(this, true, 0.1f);
        var removeSelfAction = ZCUtility.CreateCallbackAction(this, delegate()
        {
            RemoveSelf();
        });

        var sequence = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>() { delayTimeAction, removeSelfAction }, AnimationTags.ACTION_TAG_NO_ANIMATION);
        ZCUtility.StartAction(this, true, sequence, null);
    }

    public virtual void RemoveSelf()
    {
        // body is already null after DamageDone; the check covers direct calls.
        if (body != null)
        {
            body.UserData = null;
            SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(body);
            body = null;
        }
        SceneSingletonRequireExisting<GameLayer>.Instance.RemoveOneHazard(this);
    }
}
