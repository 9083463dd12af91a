/*
 * Abstract base for characters whose physics body is a set of Farseer bodies (BodyParts).
 * Velocity, force, gravity and awake changes are pushed to every part together so they move as
 * one. Speed writes pass through CheckSpeedLimits, which clamps horizontal speed to MaxSpeed
 * scaled by three ratio fields. Enabling registers the actor with the Scheduler and disabling
 * unregisters it, while Init resets jump and ground state. Jump and ground state is shared with
 * ActorBodyPart, whose per-part post-update and contact callbacks refresh the liftoff timer and
 * extend jumps. Physics state can be dumped as text or reduced to a 16-bit checksum.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using TrueSync;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using PelvoNia;

public abstract class Actor : MonoBehaviour, ISelectorProtocol
{
	//======================================
	// variables
	//======================================
	
	public static FP NOISE_HEARING_DISTANCE_MEDIUM = 300;

	//Container for Shooting
	protected Transform rootContainer;
	
	/// <summary>
	/// Counts overlapping ground contacts instead of holding a flag; IsInGround reads it as true
	/// while it is above zero, and Init resets it to zero.
	/// </summary>
	protected int isInGround = 0;

	//Players only
	protected bool hasJetpack = false;	
	public int hitPointsMax = 100;	
	public int hitPoints = 100;	
	public bool Invincible = false;
	public ActorTemplates actorTemplate;
	
	public float defaultJumpSpeed = 12f;
	
	public float movementSpeed = 5;
	protected float oldMovementSpeed = 5;
	
	/// <summary>
	/// Value ResetGroundLiftoffTimer refills GroundLiftoffTimer with; ActorBodyPart.PostUpdate
	/// counts it down, so it sets how long the actor still counts as touching ground after its last
	/// contact.
	/// </summary>
	public int groundLiftoffDelay = 6;
	
	/// <summary>
	/// Base horizontal speed limit; CheckSpeedLimits multiplies it by speedReductionRatio,
	/// tranquilizerRatio and rocketSpeedRatio before clamping.
	/// </summary>
	[HideInInspector]
	public FP MaxSpeed = 10;
	
	[HideInInspector]
	public float framesSinceMovementDirectionChange = 0;
	
	[HideInInspector]
	public ActorType actorType = ActorType.PLAYER;
	
	[HideInInspector]
	public bool unarmed = false;
	
	protected int tranquilizersOnActor = 0;
	
	[HideInInspector]
	public float defaultArmIKSmoothingRation = 1.0f;
	
	[HideInInspector]
	public bool meleeAttackAnimationPlaying = false;
	
	[HideInInspector]
	public bool landingAnimationPlaying = false;
	
	[HideInInspector]
	public Transform stunSpriteContainer;
	
	[HideInInspector]
	public bool isActorRunning = false;
	//========================
	// end variables
	//========================
	
	public bool goingRight = true;
	
	public float waistPosition = 0f; //this variable should be more suitable to be in the body implementation, however we are generating it with code so we're saving it here for convenience
	
	[HideInInspector]
	public bool isWeaponKickBackAnimationPlaying = false;

	[HideInInspector]
	public bool isSwitchWeaponAnimationPlaying = false;

	//========================
	// begin property
	//========================

	public bool IsDead { get; set; }
	public FP LastFallingSpeed { get; set; }

	public bool IsJumped { get; set; }
	public bool IsJumping { get; set; }
	public int JumpTime { get; set; }
	public FP JumpSpeed { get; set; }
	public bool CanJump { get; set; }
	public int JumpDelay { get; set; }

	public int AirTime { get; set; }
	public bool IsOnAir { get; set; }
	public bool IsInWater { get; set; }
	/// <summary>
	/// Setting true adds one and setting false removes one, never going below zero, so matched
	/// enter and exit calls balance: two true sets then one false leaves a count of 1, and
	/// IsInGround stays true.
	/// </summary>
	public bool IsInGround { get { return isInGround > 0; } set { isInGround = value ? isInGround + 1 : Mathf.Max(0, isInGround-1); } }
	public bool IsTouchingGround { get; set; }
	public int GroundLiftoffTimer { get; set; }
	public bool IsStunned { get; set; }
	public bool IsSleeping { get; set; }

	public FP CurrentMaxSpeed { get; set; }
	public float RotationOffset { get; set; }
	
	public bool IsMyself { get; set; }

	public abstract Body Body { get; }
	public abstract List<ActorBodyPart> BodyParts { get; }

	// relative to one pixel in sprite
	public abstract FP FeetStartingPosition { get; }
	public abstract float SpriteOffsetY { get; }
	
	public int ArmorPointsMax { get; set; }
	public int ArmorPoints { get; set; }

	//========================
	// end property
	//========================

	protected bool turning;
	
	protected bool doubleJump = false;


	/// <summary>
	/// Writes the same velocity to every body part, then clamps the horizontal component.
	/// </summary>
	public void SetSpeed(TSVector2 speed)
	{
		_SetSpeed(speed);
		CheckSpeedLimits();
    }

	/// <summary>
	/// The sum is built from the main Body's velocity, so every part ends up with that body's
	/// velocity plus the delta, whatever its own velocity was.
	/// </summary>
	public void AddSpeed(TSVector2 speed)
	{
		_SetSpeed(Body.LinearVelocity + speed);
		CheckSpeedLimits();
	}
	
	/// <summary>
	/// Bypasses the speed limit; callers that need the clamp go through SetSpeed or AddSpeed.
	/// </summary>
	protected void _SetSpeed(TSVector2 speed)
    {
		for (int i = 0; i < BodyParts.Count; i++)
		{
			var bodyPart = BodyParts[i];
            bodyPart.PartBody.LinearVelocity = speed;
        }
    }

	protected void ResetDynamics()
	{
		for (int i = 0; i < BodyParts.Count; i++)
		{
			var bodyPart = BodyParts[i];
			bodyPart.PartBody.ResetDynamics();
		}
	}

	protected void CheckSpeedLimits()
	{
        TSVector2 actorSpeed = Body.LinearVelocity;
        // Only X is clamped and Y is left alone. Example: MaxSpeed 10 with speedReductionRatio 0.5
        // and the other ratios at 1 gives a limit of 5, so an X of 7 becomes 5 and an X of -7
        // becomes -5, with Y kept.
        FP actorMaxSpeed = MaxSpeed * speedReductionRatio * tranquilizerRatio * rocketSpeedRatio;
        if (actorSpeed.X > actorMaxSpeed)
        {
            _SetSpeed(new TSVector2(actorMaxSpeed, actorSpeed.Y));
        }
        else if (actorSpeed.X < -actorMaxSpeed)
        {
            _SetSpeed(new TSVector2(-actorMaxSpeed, actorSpeed.Y));
        }
    }

    public void ApplyForce(TSVector2 force)
    {
        for (int i = 0; i < BodyParts.Count; i++)
        {
            var bodyPart = BodyParts[i];
            // Force applied at each part's world center adds no torque. Farseer applies
            // accumulated forces during the next world step, so the limit check below acts on the
            // velocity from before this force.
            bodyPart.PartBody.ApplyForce(force, bodyPart.PartBody.WorldCenter);
        }

		CheckSpeedLimits();
	}
	
	/// <summary>
	/// The three ratios multiply MaxSpeed in CheckSpeedLimits; a value of 1 leaves the limit
	/// unchanged.
	/// </summary>
	public FP speedReductionRatio = 1.0f;

	public FP tranquilizerRatio = 1;

	protected FP rocketSpeedRatio = 1;

	/// <summary>
	/// Assigning a different direction also sets turning, which IsTurning reports; assigning the
	/// current direction changes nothing.
	/// </summary>
	public virtual bool IsGoingRight
	{
		get { return goingRight; }
		set
		{
			if (goingRight != value)
			{
				goingRight = value;
				turning = true;
			}
		}
	}
	
	public bool IsTurning
	{
		get { return turning; }
	}

	public bool WannaMove { get; protected set; }

	#region MonoBehaviour
	
	protected virtual void Awake()
	{
		rootContainer = transform;
	}

	/// <summary>
	/// Scheduler registration follows the component's enabled state, so a disabled actor is out of
	/// the scheduler until it is enabled again.
	/// </summary>
	protected virtual void OnEnable()
	{
		Singleton<Scheduler>.Instance.Schedule(this);
	}

	protected virtual void OnDisable()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
	}
	
	#endregion //MonoBehaviour

	#region ActorProtocol
	
	/// <summary>
	/// Restores JumpSpeed from defaultJumpSpeed and clears the ground-contact counter, so ground
	/// state from earlier use does not carry over.
	/// </summary>
	public virtual void Init(bool isSelf = false)
	{
		JumpSpeed = defaultJumpSpeed;
		IsMyself = isSelf;
		isInGround = 0;
	}

	public abstract void update(float deltaTime);	

	protected virtual void SetValueByKey(string key, float value)
	{ }
	
	public virtual void DamageDone(Actor attackor, int damage, bool hitFromLeft, GetHitType hitType = GetHitType.Normal)
	{
		
    }

    public virtual void PostUpdate()
    {
        // Dead actors skip speed-dependent animation updates.
        if (IsDead)
			return;

        UpdateSpeedDependentAnimation();
    }

    /// <summary>
    /// Jumps when CanJump is set, ground is under the legs, or jumpAnyWhere forces it; otherwise
    /// IsJumping is cleared. Both branches leave vertical speed at JumpSpeed. With JumpSpeed 12 and
    /// a Y speed of 0.5, SetSpeed sets Y to 12; with a Y speed of 5, AddSpeed adds 12 - 5 = 7.
    /// JumpTime is reset so ActorBodyPart.PostUpdate can hold the jump for its first steps.
    /// </summary>
    protected void ApplyJumpForce(bool jumpAnyWhere)
    {
        if (CanJump || IsGroundUnderLegs() || jumpAnyWhere)
        {
            JumpDelay = 0;
            JumpTime = 0;

            IsJumped = true;

            FP actorLastSpeedY = Body.LinearVelocity.Y;

            if (actorLastSpeedY < 2f)
            {
                SetSpeed(new TSVector2(Body.LinearVelocity.X, JumpSpeed));
            }
            else
            {
                actorLastSpeedY = TSMath.Max(actorLastSpeedY, 0);
                AddSpeed(new TSVector2(0, JumpSpeed - actorLastSpeedY));
            }
        }
        else
        {
            IsJumping = false;
        }
    }
	
	protected abstract void UpdateSpeedDependentAnimation();    

    /// <summary>
    /// Refilled by body-part contacts below the feet and by sleeping parts. The actor then counts
    /// as touching ground for groundLiftoffDelay more countdown steps, and doubleJump is cleared.
    /// </summary>
    public virtual void ResetGroundLiftoffTimer()
    {
        doubleJump = false;

        IsTouchingGround = true;
        GroundLiftoffTimer = groundLiftoffDelay;
    }

    public abstract bool IsGroundUnderLegs();
	
    public bool IsSameSide(Actor otherActor)
	{
		return actorType == otherActor.actorType;
	}
	
	#endregion //ActorProtocol


	/// <summary>
	/// Sets Farseer's Awake flag on every part; a part left asleep makes ActorBodyPart.PostUpdate
	/// refill the ground timer on each update.
	/// </summary>
	public void SetAwake(bool value)
	{
        for (int i = 0; i < BodyParts.Count; i++)
        {
            var bodyPart = BodyParts[i];

			bodyPart.PartBody.Awake = value;
        }
	}
	
	public List<RopeJoint> ropeJointArray = new List<RopeJoint>();

	public void setGravityScale(float scale)
	{
        for (int i = 0; i < BodyParts.Count; i++)
        {
            var bodyPart = BodyParts[i];

			bodyPart.PartBody.GravityScale = scale;
        }
	}

	/// <summary>
	/// Static scratch space shared by every actor for checksums. Each body takes 13 fields of 8
	/// bytes, which is 104 bytes, so 416 bytes holds at most four bodies in one
	/// CalcPhysicCheckSum() call.
	/// </summary>
	static byte[] buffer = new byte[416];
	static PelvoNia.BitConverter bitConverter = new PelvoNia.BitConverter();

	/// <summary>
	/// Builds one entry per part, each starting with a space and the part index. With inDetail the
	/// entry lists 13 physics values in brackets; otherwise it shows the part's checksum as four
	/// hex digits, for example " 0 00ff".
	/// </summary>
	public string DumpPhysics(bool inDetail)
	{
		string dumpString = string.Empty;
		for (int i = 0; i < BodyParts.Count; i++)
		{
			var bodyPart = BodyParts[i].PartBody;
			if (inDetail)
			{
				// Values are converted to double only for printing; the checksum path uses the raw
				// fixed-point values instead.
				double px = (double)bodyPart.Position.X;
				double py = (double)bodyPart.Position.Y;
				double sx = (double)bodyPart.LinearVelocity.X;
				double sy = (double)bodyPart.LinearVelocity.Y;
				double sd = (double)bodyPart.LinearDamping;
				double a = (double)bodyPart.Rotation;
				double sa = (double)bodyPart.AngularVelocity;
				double sad = (double)bodyPart.AngularDamping;
				double fx = (double)bodyPart.Force.X;
				double fy = (double)bodyPart.Force.Y;
				double t = (double)bodyPart.Torque;
				double f = (double)bodyPart.Friction;
				double r = (double)bodyPart.Restitution;
				dumpString += string.Format(" {0} [px:{1},py:{2},sx:{3},sy:{4},sd:{5},a:{6},sa:{7},sad:{8},fx:{9},fy:{10},t:{11},f:{12},r:{13}]", i, px, py, sx, sy, sd, a, sa, sad, fx, fy, t, f, r);
			}
			else
			{
				dumpString += string.Format(" {0} {1:x4}", i, CalcPhysicCheckSum(bodyPart));
			}
		}
		
		return dumpString;
	}

	/// <summary>
	/// Dumps a single body at offset 0, so the result is one part's checksum and not the combined
	/// one.
	/// </summary>
	private ushort CalcPhysicCheckSum(Body body)
	{
		int idx = DumpBodyProps(buffer, 0, body);

		return CheckSum.Fletcher16(buffer, idx);
	}

	/// <summary>
	/// Concatenates the dumps of all parts in list order and takes one checksum over the whole
	/// span, passing idx as the length; reordering the parts changes the result.
	/// </summary>
	public ushort CalcPhysicCheckSum()
	{
		int idx = 0;

		for (int i = 0; i < BodyParts.Count; i++)
		{
			idx = DumpBodyProps(buffer, idx, BodyParts[i].PartBody);
		}

		return CheckSum.Fletcher16(buffer, idx);
	}

	/// <summary>
	/// Copies 8 bytes from each field's RawValue in a fixed order and returns startIdx + 104, the
	/// next free index. Changing the order or the set of fields changes every checksum.
	/// </summary>
	private int DumpBodyProps(byte[] buffer, int startIdx, Body body)
	{
		int idx = startIdx;

		Array.Copy(bitConverter.GetByte(body.Position.X.RawValue), 0, buffer, idx, 8);
		idx += 8;

		Array.Copy(bitConverter.GetByte(body.Position.Y.RawValue), 0, buffer, idx, 8);
		idx += 8;

		Array.Copy(bitConverter.GetByte(body.LinearVelocity.X.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.LinearVelocity.Y.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.LinearDamping.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.Rotation.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.AngularVelocity.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.AngularDamping.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.Force.X.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.Force.Y.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.Torque.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.Friction.RawValue), 0, buffer, idx, 8);
		idx += 8;
		
		Array.Copy(bitConverter.GetByte(body.Restitution.RawValue), 0, buffer, idx, 8);
		idx += 8;

		return idx;
    }

    public bool createHarpoonRopeJoint = false;
	public HarpoonBullet linkedHarpoon = null;
	public FarseerJoint harpoonRopeActorJoint = null;	
	public RopeJoint harpoonPenetrationRopeJoint = null;	
    public HarpoonHitAnimationType harpoonHitAnimationType = HarpoonHitAnimationType.HarpoonHitAnimationType_noAnimation;
	
    public bool stickHarpoonHardInBody = false;
    public bool stickHarpoonGentlyInBody = false;
    public bool stickHarpoonInBody = false;
    public bool speedUpHarpoonPenetrationRopeJointReeling = false;

	public TSVector2 harpoonHitPosition = TSVector2.Zero;
	
	public EquipmentIds equipmentThatCaughtZombie = EquipmentIds.kEquipmentId_noWeapon;

	/// <summary>
	/// The base behaviour ignores the position and only signals the hit to the bullet; subclasses
	/// override it to react.
	/// </summary>
	public virtual void bulletHitAtPosition(TSVector2 hitPosition, Bullet bullet)
	{
		bullet.BulletHit();
	}
	
	public void LandingAnimationFinished()
	{
		landingAnimationPlaying = false;
	}
}
