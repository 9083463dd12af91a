/*
 * Wraps a sprite in a Farseer body and keeps the two in step. createWithWorld makes a GameObject
 * with this component and calls initWithWorld. initWithWorld parents the sprite, stores the water
 * settings and builds the body through _createGraphicItemWithSprite and _b2BodyToWorld. On each
 * update the item tracks crossings of the water line, where it changes damping, clamps sinking
 * speed and raises makeWaterSplash, and it ages lifeTime until groundHit starts being called.
 * PostUpdate copies the body pose to the transform. Once hasStopped is true, PostUpdate spawns an
 * explosion, removes the body and, for non-pickable items, shrinks and destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using TrueSync;
using UnityEngine;

public class GraphicItem : MonoBehaviour, IBodyUserData, ISelectorProtocol
{
    public Player Owner;
    /// <summary>
    /// Size in pixels used instead of the sprite bounds when the item is pickable, as both box
    /// sides or as the circle diameter, so the default gives a round body a radius of 50 pixels
    /// before the PTM_RATIO_FP conversion.
    /// </summary>
    public FP pickUpDistance = 100f;
    public Vector2 splashSpeed = Vector2.zero;
    public Vector2 challengeIndicatorOffset = Vector2.zero;
    public delegate void onItemPick(GraphicItem item);

    // Members

    public const int GRAPHIC_ITEM_BODY_TYPE_NORMAL = 1;
    public const int GRAPHIC_ITEM_BODY_TYPE_BOUNCY = 2;

    public const int BOUNCE_TYPE_VERTICALLY = 1;
    public const int BOUNCE_TYPE_HORIZONTALLY = 2;

    private ChallengeIndicator _challengeIndicator;
    private enum WaterSplashTypes
    {
        kWaterSplashTypeActor,
        kWaterSplashTypeBait,
        kWaterSplashTypeGraphicsItem,
        kWaterSplashTypeTrap,
        kWaterSplashTypeHarpoon,
        kWaterSplashTypeBullet,
    };

    public bool _levelHasWater;
    public float _waterLevelY;
    /// <summary>
    /// Stays false until the first water check has run, so the state found on that first pass is
    /// recorded without counting as a crossing.
    /// </summary>
    public bool _waterStateInitialized;
    public bool _isInWater;

    public float _defaultAnglularDamping;
    public float _defaultLinearDamping;

    public static FP DEFAULT_GRAPHIC_ITEM_FRICTION = 0.4f;    

    public bool _bouncing;
    public bool canMakeWaterSplash;
    public bool doNotRotate;
    public bool bouncy;
    public bool pickable;

    public bool removeSpriteWhenStopped;

    public float angleLimit;

    /// <summary>
    /// Age counter advanced by LFPSRatioTS on each update while below 1000; once past 300 it drives
    /// groundHit.
    /// </summary>
    public int lifeTime;

    public bool hasAngleLimit;

    public bool explodeAfterRemoving;

    public Levelinfo.RandomEquipmentInfo pickableItemInfo;

    /// <summary>
    /// Raised when a water-line crossing happens after the first water check and canMakeWaterSplash
    /// is set; this class does not clear it.
    /// </summary>
    public bool makeWaterSplash;


    public event onItemPick _onitemPick;

    private void OnEnable()
    {
        Singleton<Scheduler>.Instance.Schedule(this);
    }

    private void OnDisable()
    {
        Singleton<Scheduler>.Instance.Unschedule(this);
    }

    public bool hasStopped;

    public Body body;
    public GameObject sprite;

    public virtual void update(float dt)
    {
        if (body != null)
        {
            if (_levelHasWater)
            {
                var isNewStateInWater = false;
                // The GameObject position is in pixels and is compared with _waterLevelY; anything
                // below that line counts as submerged.
                if (ZCUtility.GetPosition(gameObject).y < _waterLevelY)
                {
                    if (!_isInWater)
                    {
                        _isInWater = true;
                        isNewStateInWater = true;

                        splashSpeed = new Vector2((float)body.LinearVelocity.X, (float)body.LinearVelocity.Y);
                    }

                    // Damping of 4 is reapplied on every submerged update, not only on entry.
                    body.AngularDamping = 4;
                    body.LinearDamping = 4;

                    // Caps sinking speed: a Y velocity of -12 becomes -8 with X kept, while -5 or
                    // any upward speed is left alone.
                    const float dampy = -8;
                    if (body.LinearVelocity.Y < dampy)
                    {
                        body.LinearVelocity = new TSVector2(body.LinearVelocity.X, dampy);
                    }
                }
                else
                {
                    if (_isInWater)
                    {
                        _isInWater = false;
                        isNewStateInWater = true;

                        splashSpeed = new Vector2((float)body.LinearVelocity.X, (float)body.LinearVelocity.Y);
                    }

                    body.AngularDamping = (float)_defaultAnglularDamping;
                    body.LinearDamping = (float)_defaultLinearDamping;
                }

                // Example: an item spawned under water sets _isInWater and isNewStateInWater on
                // its first update, but with _waterStateInitialized still false no splash is
                // raised.
                if (_waterStateInitialized)
                {
                    if (isNewStateInWater && canMakeWaterSplash)
                    {
                        makeWaterSplash = true;
                    }
                }

                _waterStateInitialized = true;
            }
        }

        // The cap is checked before adding, so lifeTime can end up to one step above 1000.
        if (lifeTime < 1000)
            lifeTime += FPSManager.sharedManager.LFPSRatioTS;

        // groundHit is called on every update after lifeTime passes 300, for as long as hasStopped
        // stays false.
        if (!hasStopped)
        {
            if (lifeTime > 300)
            {
                groundHit();
            }
        }
    }

    public virtual void PostUpdate()
    {
        if (body == null)
            return;

        WaterSplashTypes waterSplashType = WaterSplashTypes.kWaterSplashTypeGraphicsItem;

        // The body position in meters is converted to pixels, and the rotation in radians becomes
        // degrees with the sign flipped.
        ZCUtility.SetPosition(this, ZCPhysicHelper.toPixels(body.Position));
        ZCUtility.SetRotation(this, -Mathf.Rad2Deg * body.Rotation.AsFloat());
        
        if (hasStopped)
        {
            SceneSingletonRequireExisting<GameLayer>.Instance.AddExplosionAtPosition(body.Position, true, Owner,
                2, 120);

            // UserData is cleared before the body leaves the world, and body is nulled afterwards,
            // so this teardown runs once and later PostUpdate calls return early.
            body.UserData = null;
            SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(body);
            body = null;

            // Pickable items keep their GameObject; others run a sequence that scales the
            // transform down, then deactivates and destroys the object.
            if (!pickable && removeSpriteWhenStopped)
            {
                var scale0Action = ZCUtility.CreateScaleToAction(this, true, this.transform, 0, 0.1f, EaseType.normal);
                var removeSelfAction = ZCUtility.CreateCallbackAction(this, delegate()
                {
                    gameObject.SetActive(false);
                    Destroy(gameObject);
                });

                var sequence = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>() { scale0Action, removeSelfAction }, AnimationTags.ACTION_TAG_NO_ANIMATION);
                ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_NO_ANIMATION, sequence, null);
            
            }
        }
    }

    /// <summary>
    /// Sizes the body from the sprite's SpriteRenderer bounds, or from pickUpDistance when
    /// pickable, and halves and divides by PTM_RATIO_FP to get meters. Example: bounds of 64 by 32
    /// give a box with half-extents of 32 and 16 pixels in meters, while a round body uses only the
    /// Y size as its diameter. The sprite must carry a SpriteRenderer.
    /// </summary>
    public virtual Body _b2BodyToWorld(GameObject sizeFromSprite, Vector2 bodyScale,
        FP friction, int bodyType, bool bodyIsRound, bool isPickable)
    {
        var body = BodyFactory.CreateBody(SceneSingletonRequireExisting<PhysicWorld>.Instance.World);

        var renderer = sizeFromSprite.GetComponent<SpriteRenderer>();
        var bodyScaleVec = (renderer).bounds.size;
        var bodyScalePointFinal = new TSVector2(bodyScaleVec.x, bodyScaleVec.y);

        if (isPickable)
        {
            bodyScalePointFinal.X = pickUpDistance;
            bodyScalePointFinal.Y = pickUpDistance;
        }

        Fixture fixture;

        if (bodyIsRound)
        {
            var circle = new CircleShape(bodyScalePointFinal.Y / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, 1);
            fixture = body.CreateFixture(circle);
        }
        else
        {
            var polygon = new PolygonShape();
            polygon.SetAsBox(bodyScalePointFinal.X / ZCPhysicHelper.PTM_RATIO_FP * 0.5f,
                bodyScalePointFinal.Y / ZCPhysicHelper.PTM_RATIO_FP * 0.5f);
            polygon.Density = FP.One;
            fixture = body.CreateFixture(polygon);
        }
        
        fixture.Friction = friction;

        if (bodyType == GRAPHIC_ITEM_BODY_TYPE_BOUNCY)
        {
            fixture.Restitution = 0.4f;
        }

        // Pickable items become static sensors in the scenery category, so they report overlaps
        // without a collision response; others are dynamic and use the ONLY_TOUCHES_GROUND
        // category and mask.
        if (isPickable)
        {
            body.BodyType = BodyType.Static;
            fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_SCENERY;
            fixture.CollidesWith = ZCPhysicHelper.MASK_SCENERY;
            fixture.IsSensor = true;
        }
        else
        {
            body.BodyType = BodyType.Dynamic;
            fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_ONLY_TOUCHES_GROUND;
            fixture.CollidesWith = ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND;
        }

        return body;
    }

    /// <summary>
    /// Must run after sprite is set. The spawn point is in pixels and is converted to meters, and
    /// UserData points back here so the body maps to this item.
    /// </summary>
    private void _createGraphicItemWithSprite(Vector2 bodyScale,
        TSVector2 spawnPoint, FP angleInRads, TSVector2 velocityInMPS,
        FP angularVelocity, FP friction, int bodyType, bool bodyIsRound,
        bool isPickable, bool levelHasWater, float levelWaterLevel)
    {
        body = _b2BodyToWorld(sprite, bodyScale, friction, bodyType, bodyIsRound, isPickable);
        body.SetTransform(ZCPhysicHelper.toMeters(spawnPoint), angleInRads);
        body.UserData = this;
        body.LinearVelocity = velocityInMPS;
        body.AngularVelocity = angularVelocity;
    }


    /// <summary>
    /// Puts the transform at spawnPoint in pixels before the body exists, and resets hasStopped and
    /// removeSpriteWhenStopped to false and true on every call.
    /// </summary>
    public bool initWithWorld(GameObject graphicSprite, Vector2 bodyScale,
        TSVector2 spawnPoint, FP angleInRads, TSVector2 velocityInMPS, FP angularVelocity,
        FP friction, int bodyType, bool bodyIsRound, bool isPickable,
        bool levelHasWater, float levelWaterLevel = 0f)
    {
        sprite = graphicSprite;

        if (graphicSprite != null)
            graphicSprite.transform.parent = transform;


        ZCUtility.SetPosition(gameObject, (float)spawnPoint.X, (float)spawnPoint.Y);


        hasStopped = false;
        removeSpriteWhenStopped = true;

        _levelHasWater = levelHasWater;
        _waterLevelY = levelWaterLevel;

        pickable = isPickable;

        _createGraphicItemWithSprite(bodyScale, spawnPoint, angleInRads, velocityInMPS,
            angularVelocity, friction, bodyType, bodyIsRound, isPickable,
            levelHasWater, levelWaterLevel);

        if (bodyType == GRAPHIC_ITEM_BODY_TYPE_BOUNCY)
        {
            bouncy = true;
        }

        // The method returns bool, so this goes through UnityEngine.Object's implicit bool
        // conversion, which is true while the component has not been destroyed.
        return this;
    }

    void bounceFinished()
    {
    }

    public virtual void groundHit()
    {

    }

    public virtual void removedFromGame()
    {

    }

    /// <summary>
    /// Raises _onitemPick with this item; nothing happens when no handler is attached.
    /// </summary>
    public virtual void pickedUp()
    {
        if (_onitemPick != null)
            _onitemPick(this);
    }

    public void addChallengeIndicator(bool activated)
    {

    }

    public void tweenChallengeIndicatorToHud()
    {

    }

    public void removeChallengeIndicator()
    {

    }

    public virtual void bounce(int bounceType)
    {

    }

    
    public static GraphicItem createWithWorld(string graphicname, Vector2 bodyScale,
        TSVector2 spawnPoint, float angleInRads, TSVector2 velocityInMPS, FP angularVelocity,
        float friction, int bodyType, bool bodyIsRound, bool isPickable, bool levelHasWater,
        float levelWaterLevel)
    {
        return null;
    }

    /// <summary>
    /// AddComponent on a fresh active GameObject runs OnEnable at once, so the item is scheduled
    /// before initWithWorld assigns body; update skips water handling while body is null. The float
    /// angle and friction widen to FP.
    /// </summary>
    public static GraphicItem createWithWorld(GameObject sprite, Vector2 bodyScale,
        TSVector2 spawnPoint, float angleInRads, TSVector2 velocityInMPS, FP angularVelocity,
        float friction, int bodyType, bool bodyIsRound, bool isPickable, bool levelHasWater,
        float levelWaterLevel)
    {
        var graphicItem = new GameObject("GraphicItem");
        var t = graphicItem.AddComponent<GraphicItem>();
        t.initWithWorld(sprite, bodyScale, spawnPoint, angleInRads,
            velocityInMPS, angularVelocity, friction, bodyType, bodyIsRound, isPickable,
            levelHasWater, levelWaterLevel);

        return t;
    }

    private void updateTweenAction(float value, string key)
    {
    }

    public void OnContactPreSolve(FarseerPhysics.Dynamics.Contacts.Contact contact,
        IBodyUserData other)
    {

    }
    

    public void OnContactEnd(FarseerPhysics.Dynamics.Contacts.Contact contact, IBodyUserData other)
    {

    }

    public virtual bool OnContactBegin(FarseerPhysics.Dynamics.Contacts.Contact contact, IBodyUserData other)
    {
        return true;
    }


    public void OnContactPostSolve(FarseerPhysics.Dynamics.Contacts.Contact contact,
        IBodyUserData other)
    {

    }
}
