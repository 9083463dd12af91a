/*
 * Simulates a swinging scenery branch in fixed-point Farseer physics. A thin dynamic box is hinged
 * to a ground body by a motorised revolute joint. createSceneryItemToWorld2 builds the body and
 * joint and must run before the first scheduled update, which dereferences both. Each update
 * drives the joint motor back toward the rest angle, snaps the body to rest once it is nearly
 * still, and copies the body's rotation, and optionally its position, onto the GameObject or its
 * sprites. The integer constants are scenery kind ids.
 */
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using TrueSync;
using UnityEngine;
using Vector2 = UnityEngine.Vector2;

public class SceneryItem : MonoBehaviour , ISelectorProtocol
{
    public const int SCENERY_ITEM_TEST_BRANCH = 1;
    public const int SCENERY_ITEM_BRANCH_1 = 2;
    public const int SCENERY_ITEM_BRANCH_2 = 3;
    public const int SCENERY_ITEM_HUNTING_HUT_BRANCH = 4;
    public const int SCENERY_ITEM_TRUNK_AND_ROCK_BRANCH = 5;
    public const int SCENERY_ITEM_HILL_2_BRANCH = 6;
    public const int SCENERY_ITEM_ICE_CREAM = 7;
    public const int SCENERY_ITEM_TREE_STUMP_4_BRANCH_SWAMP = 8;
    public const int SCENERY_ITEM_TREE_STUMP_4_BRANCH_BEACH = 9;
    public const int SCENERY_ITEM_TREE_STUMP_4_BRANCH_SNOW = 10;
    public const int SCENERY_ITEM_SKIIS = 11;              
    public const int SCENERY_ITEM_SKI_STICK = 12;          
    public const int SCENERY_ITEM_SWAMP_ANTENNA = 13;      
    public const int SCENERY_ITEM_LAGOON_BOOT = 14;        
    public const int SCENERY_ITEM_LAGOON_HAND = 15;

    /// <summary>
    /// Stays false until the first update, so that update skips the rotation difference against an
    /// _oldRotation that was never recorded.
    /// </summary>
    protected bool _rotationInitialized;
    
    public RevoluteJoint groundJoint;
    public Body body;
    public bool isUnderWater;
    public bool moveWithBody;
    public bool moveIndividualSprites;
    public GameObject itemSprite;
    public GameObject itemSprite2;
    public GameObject shadowSprite;

    protected float _oldRotation;
    protected float _soundDelay = 4.0f;

    /// <summary>
    /// Rest angle in radians. The motor pulls toward it, the snap test measures from it, and the
    /// joint limits are set at ±85° around it.
    /// </summary>
    public FP defaultAngleInRads = FP.Zero;
    /// <summary>
    /// Scales both the motor gain and the motor speed cap in update.
    /// </summary>
    public FP _torgueRatio = FP.One;
    /// <summary>
    /// Branch length in pixels; createSceneryItemToWorld2 divides it by the pixels-to-meters ratio
    /// to size the box.
    /// </summary>
    public FP branchHeight = 30;
    public FP density =5;

    #region Main
    private void OnEnable()
    {
        Scheduler.Instance.Schedule(this);
    }

    private void OnDisable()
    {
        Scheduler.Instance.Unschedule(this);
    }

    public void update(float dt)
    {
        if (moveIndividualSprites)
        {
            if (itemSprite != null)
            {
                // Sprite angle is the negated body rotation in degrees plus 90. A body rotation of
                // 0.5 rad is about 28.6°, giving 61.4°.
                ZCUtility.SetRotation(itemSprite, -Constants.RADIANS_TO_DEGREES * body.Rotation.AsFloat() + 90);
            }

            if (itemSprite2 != null)
            {
                ZCUtility.SetRotation(itemSprite2, -Constants.RADIANS_TO_DEGREES * body.Rotation.AsFloat() + 90);
            }
        }

        FP angle = body.Rotation - defaultAngleInRads;
        // Within 0.05 rad (about 2.9°) of rest and turning slower than 0.2 rad/s, the body is
        // snapped exactly to rest with the motor off and velocities zeroed, so it does not keep
        // creeping around the rest angle.
        if (TSMath.Abs(angle) < (FP)0.05f && TSMath.Abs(body.AngularVelocity) < (FP)2e-1f)
        {
            groundJoint.MotorEnabled = false;
            body.SetTransform(body.Position, defaultAngleInRads);
            body.AngularVelocity = FP.Zero;
			
            groundJoint.MotorSpeed = FP.Zero;
        }
        else
        {
            groundJoint.MotorEnabled = true;
        }

        var fromServer =true;
        if (fromServer)
        {
            // Motor speed keeps 80% of its previous value plus ten times the deviation, scaled by
            // _torgueRatio. With ratio 1, previous 0 and angle 0.5 this gives 5, and the next
            // frame at the same angle gives 9.
            groundJoint.MotorSpeed = groundJoint.MotorSpeed * (FP)0.8f + angle * 10 * _torgueRatio;
            FP temp = TSMath.Abs(groundJoint.MotorSpeed);

            // Clamps the magnitude to 25 × _torgueRatio while keeping the sign; with ratio 1, a
            // computed −31 becomes −25.
            if (temp > 25 * _torgueRatio)
            {
                if (groundJoint.MotorSpeed > FP.Zero)
                {
                    groundJoint.MotorSpeed = 25 * _torgueRatio;
                }
                else
                {
                    groundJoint.MotorSpeed = -25 * _torgueRatio;
                }
            }
        }
        else
        {
            groundJoint.MotorSpeed = angle * 10;
        }

        
        if (!_rotationInitialized)
        {
            _rotationInitialized = true;
        }
        else
        {
            // Rotation change in degrees since the last update, read from the same object whose
            // angle was stored at the end of that update.
            float rotDiff = _oldRotation - ZCUtility.GetRotation(gameObject);
            if (moveIndividualSprites)
            {
                rotDiff = _oldRotation - ZCUtility.GetRotation(itemSprite);
            }

            // Once the delay has run out and the item turned more than 15° in one update, the
            // delay is reset to 30.
            if (_soundDelay <= 0.0f && Mathf.Abs(rotDiff) > 15.0f)
            {
                _soundDelay = 30.0f;
                if (!isUnderWater)
                {
                }
            }

            if (_soundDelay > 0.0f)
            {
            }
        }

        // Records this update's angle for the next update's difference, using the same object
        // chosen above.
        if (moveIndividualSprites)
        {
            _oldRotation = ZCUtility.GetRotation(itemSprite);
        }
        else
        {
            _oldRotation = ZCUtility.GetRotation(gameObject);
        }

        if (!moveIndividualSprites && shadowSprite)
        {
            // The shadow gets the negated rotation of the item's GameObject, and only when the
            // whole object is rotated.
            ZCUtility.SetRotation(shadowSprite, -ZCUtility.GetRotation(gameObject));
        }

        if (moveWithBody)
        {
            // Converts the body's meters back to pixels. createSceneryItemToWorld2 turns this off,
            // so such items stay where they are placed.
            ZCUtility.SetPosition(gameObject, ZCPhysicHelper.toPixels(body.Position));
        }

        if (!moveIndividualSprites)
        {
            // Unlike the individual sprites, the whole object gets no +90 offset.
            ZCUtility.SetRotation(gameObject, -Constants.RADIANS_TO_DEGREES * (body.Rotation.AsFloat()));
        }
    }
    #endregion

    #region Function

    /// <summary>
    /// Returns this component's own GameObject after attaching a new body and joint to it; it does
    /// not create a new GameObject.
    /// </summary>
    public GameObject createSceneryItemToWorld2(World world, Body groundBody)
    {
        var sceneryItem = gameObject;
        var sceneryitemScript = this;

        Body body = BodyFactory.CreateBody(world);
        body.BodyType = BodyType.Dynamic;
        PolygonShape shape = new PolygonShape();

        // Half-extents are half the length and 1 px, making a box 2 px thick. Its centre is offset
        // half the length along local x, so the box runs from the body origin outward. For
        // example, branchHeight 30 gives a 30 px box centred 15 px from the pivot.
        shape.SetAsBox(branchHeight / ZCPhysicHelper.PTM_RATIO_FP * (FP).5f, (FP)2.0F / ZCPhysicHelper.PTM_RATIO_FP * (FP).5f,
            new TSVector2(branchHeight * (FP).5f / ZCPhysicHelper.PTM_RATIO_FP, FP.Zero), 0);
        shape.Density = density;
        Fixture fixture = body.CreateFixture(shape);
        fixture.Friction = 0;
        // Category and mask restrict which fixtures the branch can collide with.
        fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_SCENERY_ITEM;
        fixture.CollidesWith = ZCPhysicHelper.MASK_SCENERY_ITEM;

        sceneryitemScript.body = body;

        Vector2 sceneryPosition = ZCUtility.GetPosition(sceneryItem);
        // The pixel position becomes meters, and the body starts at its rest angle.
        sceneryitemScript.body.SetTransform(ZCPhysicHelper.toMeters(sceneryPosition), sceneryitemScript.defaultAngleInRads);
        // Lets physics code that holds the body reach this script.
        sceneryitemScript.body.UserData = sceneryitemScript;

        sceneryitemScript.moveWithBody = false;

        // Anchoring at the body origin puts the hinge at the box's base end. CollideConnected
        // false keeps the branch from colliding with the ground body it is hinged to.
        sceneryitemScript.groundJoint = JointFactory.CreateRevoluteJoint(world, sceneryitemScript.body, groundBody,
            sceneryitemScript.body.GetWorldPoint(TSVector2.Zero));
        sceneryitemScript.groundJoint.MotorSpeed = (FP)0.0f;
        // Caps the torque the motor can apply, so strong enough external forces can still swing
        // the branch.
        sceneryitemScript.groundJoint.MaxMotorTorque = (FP)90.0f;
        sceneryitemScript.groundJoint.CollideConnected = false;
        sceneryitemScript.groundJoint.MotorEnabled = true;
        // For a rest angle of 0, the limits are about −1.4835 to 1.4835 rad.
        sceneryitemScript.groundJoint.SetLimits(TSMath.Deg2Rad * -85 + sceneryitemScript.defaultAngleInRads,
            TSMath.Deg2Rad * 85 + sceneryitemScript.defaultAngleInRads);

        return sceneryItem;
    }

    #endregion
}
