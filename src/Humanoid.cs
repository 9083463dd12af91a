/*
 * Drives a two-armed, two-legged physics character. It builds the Farseer bodies through the
 * physic component and binds the four limb IK solvers to the walk, swim and climb animation
 * points. Each tick it turns movement, jumping, landing, stun, harpoon ropes and body height into
 * limb targets, upper-body lean and sprite offsets. Awake fetches the physic component and creates
 * the body-part list, which Init then fills. Animations run as tagged coroutine actions, and
 * tweened values return through SetValueByKey by name, so tags and key strings tie the jump,
 * landing and walk code together. Damage, armor and stun state are handled alongside.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using FarseerPhysics.Dynamics;
using TrueSync;
using Ionic.Zlib;

public class Humanoid : Actor
{
	/// <summary>
	/// Rotated by UpdateUpperBodyRotationAndScale and squashed vertically through
	/// upperBodyScaleOffset. It is also the transform given to the torso body part in
	/// CreateActorBodyParts.
	/// </summary>
	[SerializeField]
	public Transform upperBodyContainer;
	/// <summary>
	/// Takes the front container's rotation every tick in HumanoidTick, so anything placed under it
	/// leans with the upper body.
	/// </summary>
	[SerializeField]
	public Transform upperBodyContainerBack;
	
	/// <summary>
	/// Fetched in Awake. Body, FeetStartingPosition, the ground check and leg friction each fall
	/// back to a default when it is missing.
	/// </summary>
	public HumanoidPhysicComponent physicComponent;
	
	[SerializeField][HideInInspector]
	protected IKSystem armIK1;
	/// <summary>
	/// Each IK property adds a new IKSystem component the first time it is read while its field is
	/// null, so that first read changes the GameObject. The four limbs each get their own
	/// component.
	/// </summary>
	public IKSystem ArmIK1
	{
		get
		{
			if (armIK1 == null)
			{
				armIK1 = gameObject.AddComponent<IKSystem>();
			}
			return armIK1;
		}
	}
	
	[SerializeField][HideInInspector]
	protected IKSystem armIK2;
	public IKSystem ArmIK2
	{
		get
		{
			if (armIK2 == null)
			{
				armIK2 = gameObject.AddComponent<IKSystem>();
			}
			return armIK2;
		}
	}
	
	[SerializeField][HideInInspector]
	protected IKSystem legIK1;
	public IKSystem LegIK1
	{
		get
		{
			if (legIK1 == null)
			{
				legIK1 = gameObject.AddComponent<IKSystem>();
			}
			return legIK1;
		}
	}
	
	[SerializeField][HideInInspector]
	protected IKSystem legIK2;
	public IKSystem LegIK2
	{
		get
		{
			if (legIK2 == null)
			{
				legIK2 = gameObject.AddComponent<IKSystem>();
			}
			return legIK2;
		}
	}
	
	private bool showAnimation = true; // set to true会显示animation， false不会显示
	
	/// <summary>
	/// Animation points for each limb and locomotion mode. InitAnimationParameter binds each
	/// non-null point to its limb's IK solver, so the swim, walk and climb points of one limb share
	/// a single solver.
	/// </summary>
	[HideInInspector]
	public AnimationPoint legSwimTarget1;
	[HideInInspector]
	public AnimationPoint legSwimTarget2;
	[HideInInspector]
	public AnimationPoint armSwimTarget1;
	[HideInInspector]
	public AnimationPoint armSwimTarget2;
	
	[HideInInspector]
	public AnimationPoint legWalkTarget1;
	[HideInInspector]
	public AnimationPoint legWalkTarget2;
	[HideInInspector]
	public AnimationPoint armWalkTarget1;
	[HideInInspector]
	public AnimationPoint armWalkTarget2;
	
	[HideInInspector]
	public AnimationPoint legClimbTarget1;
	[HideInInspector]
	public AnimationPoint legClimbTarget2;
	[HideInInspector]
	public AnimationPoint armClimbTarget1;
	[HideInInspector]
	public AnimationPoint armClimbTarget2;
	
	[SerializeField][HideInInspector]
	public Transform head;
	
	[SerializeField][HideInInspector]
	public Transform shoulder2;
	[SerializeField][HideInInspector]
	public Transform arm2;
	
	[SerializeField][HideInInspector]
	public Transform leg1;
	[SerializeField][HideInInspector]
	public Transform foot1;
	[SerializeField][HideInInspector]
	public Transform footTip1;
	
	[SerializeField][HideInInspector]
	public Transform leg2;
	[SerializeField][HideInInspector]
	public Transform foot2;
	[SerializeField][HideInInspector]
	public Transform footTip2;
	
	[SerializeField][HideInInspector]
	public Transform torso;
	
	[SerializeField][HideInInspector]
	public Transform shoulder1;
	[SerializeField][HideInInspector]
	public Transform arm1;
	[SerializeField][HideInInspector]
	public Transform weaponToThrow;
	
	/// <summary>
	/// Rest positions of the two walk targets, captured in InitAnimationParameter and used as the
	/// destinations of TweenLegsToDefaultPosition.
	/// </summary>
	[SerializeField]
	protected Vector3 leg1DefaultPosition = Vector3.zero;
	protected Vector3 leg2DefaultPosition = Vector3.zero;
	
	public Vector2 shoulderDefaultPosition = Vector2.zero;
	public Vector2 torsoDefaultPosition = Vector2.zero;

	[HideInInspector]
	public float scaleRatio = 1f;
	
	/// <summary>
	/// Upper-body pose contributions. UpdateUpperBodyRotationAndScale sums and clamps the rotation
	/// fields every frame, so each source can be tweened on its own without overwriting the others.
	/// The two scale offsets are subtracted from a vertical scale of 1.
	/// </summary>
	protected float upperBodyScaleOffset = 0;
	protected float upperBodyScaleOffsetFromBallTransform = 0;
	protected float upperBodyRotationFromWalking = 0;
	protected float upperBodyRotationFromJetpack = 0;
	protected float upperBodyRotationFromHit = 0;
	protected float upperBodyRotationFromStun = 0;
	protected float upperBodyRotationFromEating = 0;
	protected float upperBodyRotationFromShooting = 0;
	protected float upperBodyRotationFromMeleeAttack = 0;
	protected float upperBodyRotationFromAiming = 0;
	protected float upperBodyRotationFromAttack = 0;
	
	/// <summary>
	/// SpriteOffsetY adds up the three offset parts below. The names of these properties are the
	/// keys that tweens pass back through SetValueByKey.
	/// </summary>
	protected float _spriteOffsetYFromRunning = 0;
	protected float spriteOffsetYFromRunning
	{
		get
		{
			return _spriteOffsetYFromRunning;
		}
		set
		{
			_spriteOffsetYFromRunning = value;
		}
	}
	
	protected float _spriteOffsetYFromJumpingAndLanding = 0;
	protected float spriteOffsetYFromJumpingAndLanding
	{
		get
		{
			return _spriteOffsetYFromJumpingAndLanding;
		}
		set
		{
			_spriteOffsetYFromJumpingAndLanding = value;
		}
	}
	
	protected float _spriteOffsetYFromBodyHeight = 0;
	protected float spriteOffsetYFromBodyHeight
	{
		get
		{
			return _spriteOffsetYFromBodyHeight;
		}
		set
		{
			_spriteOffsetYFromBodyHeight = value;
		}
	}
	
	public float torsoHeight;
	
	/// <summary>
	/// legOffsetYFromLanding raises both leg IK targets in UpdateLegAnimation and shortens the
	/// walking stride. legOffsetYFromLandingMax is its peak for the current landing and is the
	/// divisor in UpdateMovementSpeed; ShowLandingAnimation sets the max before it starts the tween
	/// that raises the offset.
	/// </summary>
	protected float legOffsetYFromLandingMax = 0;
	protected float legOffsetYFromLanding = 0;
	protected float legOffsetYFromJetpack = 0;
	
	/// <summary>
	/// True once the idle reset in UpdateMovementSpeed has run. This makes the reset tweens start
	/// once per stop and the walk phases resynchronise once per start.
	/// </summary>
	protected bool walkingAnimationReset = false;

	/// <summary>
	/// Total vertical sprite shift: body height, running bob and the jump or landing dip added
	/// together. The ratio is fixed at 1.
	/// </summary>
	public override float SpriteOffsetY
	{
		get
		{
			float ratio = 1.0f;
			return (spriteOffsetYFromBodyHeight + spriteOffsetYFromRunning + spriteOffsetYFromJumpingAndLanding) * ratio;
		}
	}

	/// <summary>
	/// Fixed-point height state for UpdateBodyHeight. Init sets the default height to 70 and both
	/// ratios to 1.
	/// </summary>
	protected TrueSync.FP humanoidDefaultHeight = FP.Zero;

	protected TrueSync.FP heightRatioTarget = FP.Zero;
	protected TrueSync.FP currentHeightRatio = FP.Zero;

	/// <summary>
	/// Set to 120 by stunActor. It drives the wobble in UpdateUpperBodyRotationAndScale and the
	/// star orbit and fading in updateStunned.
	/// </summary>
	[HideInInspector]
	public float stunTimeRemaining = 0;
	public bool isSuckBlood { get; set; }

	public bool IsBodySwitchedToRagdoll { get; set; }

	public bool IsHarpooned { get; set; }

	public bool isCaughtOnNetOrTrap { get; set; }

	public bool isPrimaryCaughtZombie { get; set; }

	protected TrueSync.FP groundRisePose = FP.Zero;

	/// <summary>
	/// The body-part list must exist before Init, because CreateActorBodyParts only appends to it.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		physicComponent = GetComponent<HumanoidPhysicComponent>();
		bodyParts = new List<ActorBodyPart>();
	}

	public override Body Body
	{
		get
		{
			if (physicComponent != null)
			{
				return physicComponent.RigidBody;
			}
			return null;
		}
	}

	public override List<ActorBodyPart> BodyParts
	{
		get
		{
			return bodyParts;
		}
	}

	public override TrueSync.FP FeetStartingPosition
	{
		get
		{
			if (physicComponent != null)
			{
				return physicComponent.feetStartingPosition;
			}
			return FP.Zero;
		}
	}

	/// <summary>
	/// Arm attack targets, written by tweens through SetValueByKey and read back through
	/// GetValueByParameter.
	/// </summary>
	protected float _arm1AttackTargetX = 0;
	protected float _arm1AttackTargetY = 0;
	protected float _arm2AttackTargetX = 0;
	protected float _arm2AttackTargetY = 0;

	public float visibilityCheckOffsetY;

	/// <summary>
	/// Guards RemoveLimbIKs and ReviveLimbIKs so that each acts only on a real change of state.
	/// </summary>
	protected bool limbIKsRemoved = false;

	protected List<ActorBodyPart> bodyParts;

	// humanoid animation related function
	protected AnimationController currentAnimationController;
	/// <summary>
	/// Looked up on the same GameObject the first time it is needed, then cached. Every named
	/// animation play or stop goes through it.
	/// </summary>
	protected AnimationController CurrentAnimationController
	{
		get
		{
			if (currentAnimationController == null)
			{
				currentAnimationController = gameObject.GetComponent<AnimationController>();
			}
			return currentAnimationController;
		}
	}

	/// <summary>
	/// Turning progress from 0 (facing left) to 1 (facing right), advanced by TryTuningActor.
	/// </summary>
	protected float scaleRatioFromTurning = 0;
	/// <summary>
	/// Gates for UpdateLegAnimation and UpdateArmAnimation. UpdateSpeedDependentAnimation sets them
	/// according to whether the humanoid is walking, airborne, or dead, jumping or landing.
	/// </summary>
	public bool useLegUpdate = false;
	public bool useArmUpdate = false;
	protected bool isSpawningFromGround = false;

	public bool alwaysStopsHarpoon = false;

	public bool hasArmor = false;
	protected bool hasPermanentHeadArmor = false;
	protected bool hasPermanentTorsoArmor = false;

	protected bool harpoonHitDirectionIsRight = false;
	protected FP harpoonHitPower = FP.Zero;
	/// <summary>
	/// Upper limit on a rope joint's length when HumanoidTick makes it the current joint after the
	/// joint following it is removed.
	/// </summary>
	protected FP harpoonPenetrationRopeMaxLength = 1.25f;

	public HealthBar _healthBar = null;
	public ItemChangeIndicator _itemchangeIndicator = null;

	/// <summary>
	/// Adds the accessory to the tracking list and hands its GameObject to the front graphics
	/// holder. A null accessory is ignored.
	/// </summary>
	public void addUIAccessory(UIAccessory ui) {
		if(ui == null){
			return;
		}
		_UIlist.Add(ui);
		FrontGraphicsHolder.sharedHolder().addUIBatchNodeItem(ui.gameObject,0);
	}

	/// <summary>
	/// Removes the accessory from tracking, deactivates it so it vanishes at once, then destroys
	/// its GameObject. A null accessory is ignored.
	/// </summary>
	public void removeUIAccessory(UIAccessory ui) {
		if(ui == null){
			return;
		}
		_UIlist.Remove(ui);
		ui.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(ui.gameObject);
	}

	public List<UIAccessory> _UIlist = new List<UIAccessory>();

	/// <summary>
	/// Captures the leg rest positions and binds each present animation point to its limb's IK
	/// solver, creating solvers through the properties as needed. The two walk leg targets are read
	/// without a check, so they must be assigned; the other points are optional. The footstep flags
	/// are cleared so the first stride can make a sound.
	/// </summary>
	public virtual void InitAnimationParameter()
	{
		leg1DefaultPosition = legWalkTarget1.GetDefaultPosition();
		leg2DefaultPosition = legWalkTarget2.GetDefaultPosition();
		if (legSwimTarget1 != null)
		{
			legSwimTarget1.currentIK = LegIK1;
		}
		if (legSwimTarget2 != null)
		{
			legSwimTarget2.currentIK = LegIK2;
		}
		if (armSwimTarget1 != null)
		{
			armSwimTarget1.currentIK = ArmIK1;
		}
		if (armSwimTarget2 != null)
		{
			armSwimTarget2.currentIK = ArmIK2;
		}
		if (legWalkTarget1 != null)
		{
			legWalkTarget1.currentIK = LegIK1;
		}
		if (legWalkTarget2 != null)
		{
			legWalkTarget2.currentIK = LegIK2;
		}
		if (armWalkTarget1 != null)
		{
			armWalkTarget1.currentIK = ArmIK1;
		}
		if (armWalkTarget2 != null)
		{
			armWalkTarget2.currentIK = ArmIK2;
		}
		if (legClimbTarget1 != null)
		{
			legClimbTarget1.currentIK = LegIK1;    
		}
		if (legClimbTarget2 != null)
		{
			legClimbTarget2.currentIK = LegIK2;
		}
		if (armClimbTarget1 != null)
		{
			armClimbTarget1.currentIK = ArmIK1;
		}
		if (armClimbTarget2 != null)
		{
			armClimbTarget2.currentIK = ArmIK2;
		}
		leftLegHasMadeSound = false;
		rightLegHasMadeSound = false;
	}

	/// <summary>
	/// The order matters. The physics entity must exist before CreateActorBodyParts reads Body and
	/// the torso body. InitAnimationParameter creates the IK solvers before ReviveLimbIKs uses
	/// their fields. Height resets to ratio 1 against a default of 70, and hit points reset to 4.
	/// </summary>
	public override void Init(bool isSelf = false)
	{
		base.Init(isSelf);

		physicComponent.CreatePhysicEntity();
		CreateActorBodyParts();
		scaleRatio = 1f;
		heightRatioTarget = FP.One;
		currentHeightRatio = FP.One;
		humanoidDefaultHeight = 70;

		hitPoints = 4;
		isSuckBlood = false;
		
		IsDead = false;

		InitAnimationParameter();

		ReviveLimbIKs();
	}

	/// <summary>
	/// Base death handling only stops the walk cycle; subclasses add the rest. The first leg's
	/// playing state stands for both legs.
	/// </summary>
	protected virtual void HumanoidDie(GetHitType hitType, Actor attackor, int damage)
	{
		if (legWalkTarget1.isPlaying)
		{
			legWalkTarget1.StopAnimation();
			legWalkTarget2.StopAnimation();
		}
	}

	/// <summary>
	/// Takes the first part each time, removes its body from the physics world and drops it from
	/// the list, until the list is empty.
	/// </summary>
	protected virtual void RemoveDeadBody()
	{
		while (bodyParts.Count > 0)
		{
			ActorBodyPart part = bodyParts[0];
			SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(part.PartBody);
			bodyParts.Remove(part);
		}
	}

	/// <summary>
	/// Adds the root part for the main body first, then the torso as a child whose rotation affects
	/// the root body.
	/// </summary>
	protected void CreateActorBodyParts()
	{
		bodyParts.Add(ActorBodyPartUtility.CreateActorBodyPartRootWithOwner(this, Body, transform));
		bodyParts.Add(ActorBodyPartUtility.CreateActorBodyPartChildWithOwner(this, physicComponent.TorsoBody, Body, upperBodyContainer, ActorBodyPartType.BODY_PART_ROTATION_CHILD_NODE_AFFECTS_BODY));
	}

	/// <summary>
	/// Wakes or puts to sleep every part body together.
	/// </summary>
	public void SetBodyAwake(bool value)
	{
		foreach (ActorBodyPart part in bodyParts)
		{
			part.PartBody.Awake = value;
		}
	}

	/// <summary>
	/// Receives every tweened float, keyed by field name. A key with no case falls to default and
	/// is dropped. This includes names that GetValueByParameter can read, such as
	/// upperBodyRotationFromWalking. A newly tweenable field therefore needs its own case here.
	/// </summary>
	protected override void SetValueByKey(string key, float value)
	{
		switch (key)
		{
			case "upperBodyRotationFromEating":
			{
				upperBodyRotationFromEating = value;
				break;
			}
			case "spriteOffsetYFromRunning":
			{
				spriteOffsetYFromRunning = value;
				break;
			}
			case "currentHeightRatio":
			{
				break;
			}
			case "spriteOffsetYFromJumpingAndLanding":
			{
				spriteOffsetYFromJumpingAndLanding = value;
				break;
			}
			case "upperBodyScaleOffset":
			{
				upperBodyScaleOffset = value;
				break;
			}
			case "upperBodyRotationFromMeleeAttack":
			{
				upperBodyRotationFromMeleeAttack = value;
				break;
			}
			case "upperBodyRotationFromAttack":
			{
				upperBodyRotationFromAttack = value;
				break;
			}
			case "legOffsetYFromLanding":
			{
				legOffsetYFromLanding = value;
				break;
			}
			case "upperBodyRotationFromHit":
			{
				upperBodyRotationFromHit = value;
				break;
			}
			case "_arm1AttackTargetX":
			{
				_arm1AttackTargetX = value;
				break;
			}
			case "_arm1AttackTargetY":
			{
				_arm1AttackTargetY = value;
				break;
			}
			case "_arm2AttackTargetX":
			{
				_arm2AttackTargetX = value;
				break;
			}
			case "_arm2AttackTargetY":
			{
				_arm2AttackTargetY = value;
				break;
			}
			default:
			{
				break;
			}
		}
	}

	#region IUpdatable implementation

	/// <summary>
	/// Per-frame entry point; all of the work is done in HumanoidTick.
	/// </summary>
	public override void update(float deltaTime)
	{
		HumanoidTick(deltaTime);
	}

	#endregion

	/// <summary>
	/// Turns horizontal speed into the walking gait and does nothing once dead. It first damps
	/// direction changes. Near standstill it resets to an idle pose once. Otherwise it derives
	/// stride size, leg phase rate, footstep sounds, arm swing, body bob and lean from the clamped
	/// speed.
	/// </summary>
	public virtual void UpdateMovementSpeed(float speed)
	{
		if (IsDead == true)
		{
			return;
		}

		float animationScale = 1.0f;
		
		movementSpeed = speed;
		// Keeps the raw input before any zeroing, so the next call compares against the requested
		// speed rather than the applied one.
		float tempOldMovementSpeed = movementSpeed;
		
		// The test is true whenever either speed is zero or the signs differ, so standing still
		// also keeps resetting the counter. Example: old -3 and new 2 resets it, while old 2 and
		// new 3 adds LFPSRatio to it.
		if ((oldMovementSpeed <= 0 && movementSpeed >= 0) || (oldMovementSpeed >= 0 && movementSpeed <= 0))
		{
			framesSinceMovementDirectionChange = 0;
		}
		else
		{			
			framesSinceMovementDirectionChange += FPSManager.sharedManager.LFPSRatio;
		}
		
		// Non-players must hold one direction for 4 frames before they move, which stops rapid
		// flip-flopping. Players use 0, and the counter is never negative, so a player's speed is
		// never zeroed.
		int framesUntilMoveAfterDirectionChange = 4;
		
		if (actorType == ActorType.ACTOR_TYPE_PLAYER)
		{
			framesUntilMoveAfterDirectionChange = 0;
		}
		
		if (framesSinceMovementDirectionChange < framesUntilMoveAfterDirectionChange)
		{			
			movementSpeed= 0;
		}
		
		oldMovementSpeed = tempOldMovementSpeed;

		if (unarmed == false)
		{
			if (isWeaponKickBackAnimationPlaying == false && isSwitchWeaponAnimationPlaying == false)
			{
				ArmIK1.smoothingRatio = defaultArmIKSmoothingRation;
				ArmIK2.smoothingRatio = defaultArmIKSmoothingRation;
			}
		}

		// Idle branch. The walking lean decays by 30% each call. The one-off reset stops the walk
		// cycle, softens the leg IK, eases the running bob to 0, and returns the legs (and the
		// arms when unarmed) to rest.
		if (Mathf.Abs(movementSpeed) < 1.0 && WannaMove == false)
		{
			upperBodyRotationFromWalking *= 0.7f;
			if (walkingAnimationReset == false)
			{
				CoroutineUtility.StartCoroutine(true, this, ZCUtility.CreateTweenFloat(this, true, "spriteOffsetYFromRunning", spriteOffsetYFromRunning, 0, 0.1f, SetValueByKey));
				LegIK1.TweenSmoothingRatio(0.2f, 0.2f);
				LegIK2.TweenSmoothingRatio(0.2f, 0.2f);
				legWalkTarget1.StopAnimation();
				legWalkTarget2.StopAnimation();

				TweenLegsToDefaultPosition();

				if (unarmed == true && armWalkTarget1 != null && armWalkTarget2 != null)
				{
					IEnumerator action1 = ZCUtility.CreateMoveToAction(this, true, armWalkTarget1.transform, new Vector2(3,-5), 0.2f);
					IEnumerator action2 = ZCUtility.CreateMoveToAction(this, true, armWalkTarget2.transform, new Vector2(3,-5), 0.2f);
					ZCUtility.StartAction(this, true, action1);
					ZCUtility.StartAction(this, true, action2);
				}

				walkingAnimationReset = true;
			}
		}
		else
		{
			// First moving frame after idle: the leg IK stiffens again and the two phases restart
			// half a cycle apart, so the legs alternate.
			if (walkingAnimationReset == true)
			{
				LegIK1.TweenSmoothingRatio(0.8f, 0.2f);
				LegIK2.TweenSmoothingRatio(0.8f, 0.2f);
				legWalkTarget1.KillTweenToPhase();
				legWalkTarget2.KillTweenToPhase();
				legWalkTarget1.UpdatePhaseTo(0);
				legWalkTarget2.UpdatePhaseTo(0.5f);
				walkingAnimationReset = false;
			}

			// Example: a speed of 14 is clamped to 10. With MaxSpeed 10 that gives speedRatio 0.1
			// + 1 = 1.1, capped at 1. A speed of 4 gives 0.5. The 0.1 floor keeps a small stride
			// even at low speed.
			float limitSpeed = 10;
			if (movementSpeed > limitSpeed)
			{
				movementSpeed = limitSpeed;
			}
			else if (movementSpeed < -limitSpeed)
			{
				movementSpeed = -limitSpeed;
			}
			float speedRatio = 0.1f + Mathf.Abs(movementSpeed / MaxSpeed.AsFloat());
			if (speedRatio > 1.0)
			{
				speedRatio = 1.0f;
			}
			
			float valueMultiplier = speedRatio;
			// While landing, the stride shrinks with the landing dip. With max 20 and a current
			// offset of 10 the factor is 0.5 + 0.5 * 0.5 = 0.75. It is 0.5 at the deepest point
			// and 1 when the dip ends.
			if (legOffsetYFromLanding > 0)
			{
				valueMultiplier *= 0.5f + 0.5f * ((legOffsetYFromLandingMax - legOffsetYFromLanding) / legOffsetYFromLandingMax);
			}

			legWalkTarget1.valueMultiplier = valueMultiplier;
			legWalkTarget2.valueMultiplier = valueMultiplier;
			
			// Phase advance per call. The divisor is the speed at which one call would cover a
			// whole cycle, so speed 10 advances a generic humanoid by 10 / 200 = 0.05. The robot
			// cycles slightly slower and the alien slightly faster.
			float phaseChange;
			if (actorTemplate == ActorTemplates.kActorTemplatePlayerRobot)
			{
				phaseChange = Mathf.Abs(movementSpeed / 210f);
			}
			else if (actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
			{
				phaseChange = Mathf.Abs(movementSpeed / 190f);
			}
			else
			{
				phaseChange = Mathf.Abs(movementSpeed / 200f);
			}

			// Moving against the facing direction plays the cycle backwards, so the feet step
			// correctly while backing up.
			if (goingRight == true && movementSpeed < 0)
			{
				phaseChange = -phaseChange;
			}
			if (goingRight == false && movementSpeed > 0)
			{
				phaseChange = -phaseChange;
			}
			
			phaseChange *= animationScale;

			if (legWalkTarget1.isPlaying == false)
			{
				PlayAnimationWithAnimationName("LegWalk1");
				PlayAnimationWithAnimationName("LegWalk2");
			}

			// Dividing by the frame time turns the per-call phase step into a rate per second; the
			// tranquilizer ratio scales it further.
			legWalkTarget1.SetSpeedRatio((phaseChange * tranquilizerRatio.AsFloat()) / Time.deltaTime);
			legWalkTarget2.SetSpeedRatio((phaseChange * tranquilizerRatio.AsFloat())/ Time.deltaTime);

			// Each leg makes a sound once as it passes mid-cycle. The flag latches inside the 0.45
			// to 0.55 window and clears outside it, and no sound plays without ground under the
			// legs.
			if (legWalkTarget1.phase > 0.45 && legWalkTarget1.phase < 0.55)
			{
				if (leftLegHasMadeSound == false && IsGroundUnderLegs())
				{
					PlayFootStepSound(GetFootPositionForSound(), true);
				}
				leftLegHasMadeSound = true;
			}
			else
			{
				leftLegHasMadeSound = false;
			}

			if (legWalkTarget2.phase > 0.45 && legWalkTarget2.phase < 0.55)
			{
				if (rightLegHasMadeSound == false && IsGroundUnderLegs())
				{
					PlayFootStepSound(GetFootPositionForSound(), false);
				}
				rightLegHasMadeSound = true;
			}
			else
			{
				rightLegHasMadeSound = false;
			}

			if (unarmed == true && armWalkTarget1 != null && armWalkTarget2 != null)
			{
				armWalkTarget1.valueMultiplier = speedRatio;
				armWalkTarget2.valueMultiplier = speedRatio;
				armWalkTarget1.UpdateAnimation(phaseChange);
				armWalkTarget2.UpdateAnimation(phaseChange);
			}

			// When both swim arm points exist, they swing with the same phase step as the walking
			// arms.
			if (armSwimTarget1 && armSwimTarget2) {
				armSwimTarget1.valueMultiplier = speedRatio;
				armSwimTarget2.valueMultiplier = speedRatio;
				armSwimTarget1.UpdateAnimation(phaseChange);
				armSwimTarget2.UpdateAnimation(phaseChange);
			}

			// The bob uses |sin(2π·phase)|, which peaks at phases 0.25 and 0.75, one bob per step.
			// The lean uses sin(4π·phase), two sways per cycle. Example: the generic template at
			// speedRatio 1 and phase 0.25 bobs by 5 with lean 0. Running zombie templates add a
			// fixed lean of -7 and walking ones +10. The robot also leans back by its horizontal
			// body speed.
			if (actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
			{
				spriteOffsetYFromRunning = speedRatio * 5.5f * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
				upperBodyRotationFromWalking = speedRatio * 4f * Mathf.Sin(legWalkTarget1.phase * 2 * Mathf.PI * 2);
			}
			else if (actorTemplate == ActorTemplates.kActorTemplatePlayerRobot)
			{
				spriteOffsetYFromRunning = speedRatio * 4f * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
				upperBodyRotationFromWalking = speedRatio * 2f * Mathf.Sin(legWalkTarget1.phase * 2 * Mathf.PI * 2) - (Mathf.Abs(Body.LinearVelocity.X.AsFloat()) * 1);
			}
			else if (actorTemplate == ActorTemplates.kActorTemplate_Zombie_5 
			         || actorTemplate == ActorTemplates.kActorTemplate_Zombie_1
			         || actorTemplate == ActorTemplates.kActorTemplatePlayerZombie)
			{
				if (isActorRunning)
				{
					spriteOffsetYFromRunning = speedRatio * 5.0f * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
					upperBodyRotationFromWalking = -7 + speedRatio * 4f * Mathf.Sin(legWalkTarget1.phase * 2 * Mathf.PI * 2);
				}
				else
				{
					spriteOffsetYFromRunning = speedRatio * 5f * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
					upperBodyRotationFromWalking = 10 + speedRatio * 5f * Mathf.Sin(legWalkTarget1.phase * 2 * Mathf.PI * 2);
				}
			}
			else
			{
				spriteOffsetYFromRunning = speedRatio * 5 * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
				upperBodyRotationFromWalking = speedRatio * 2f * Mathf.Sin(legWalkTarget1.phase * 2 * Mathf.PI * 2);
			}
		}
		
		// Unarmed arms follow their walk points on every call except while jumping. This uses the
		// IK fields directly, so the solvers must already exist.
		if (unarmed == true && (IsJumping == false) && armWalkTarget1 != null && armWalkTarget2 != null)
		{
			armIK1.targetPoint = new Vector2(ZCUtility.GetPosition(armWalkTarget1).x, ZCUtility.GetPosition(armWalkTarget1).y);
			armIK2.targetPoint = new Vector2(ZCUtility.GetPosition(armWalkTarget2).x, ZCUtility.GetPosition(armWalkTarget2).y);
		}
	}

	/// <summary>
	/// The transform moves at once, but the physics bodies move by velocity. Each displacement is
	/// multiplied by 60 and set as the velocity, so 1/60 of a second of simulation covers it. The
	/// position is in pixels and is divided by PTM_RATIO into physics units.
	/// </summary>
	public void moveInstantlyToPosition(Vector2 position)
	{
		ZCUtility.SetPosition(this.gameObject, position);

		TSVector2 newPosition = new TSVector2(position.x / ZCPhysicHelper.PTM_RATIO, position.y / ZCPhysicHelper.PTM_RATIO);
		for (int i = 0; i < bodyParts.Count; i++)
		{
			ActorBodyPart part = bodyParts[i];
			// Only rotating child parts move inside the loop; the root body is handled after it.
			if (part is ActorBodyPart_RotatingChildAffectsBody)
			{
				if (part.PartBody != null)
				{
					FarseerPhysics.Dynamics.Joints.FarseerJoint partJoint = part.PartBody.JointList.Joint;
					if (partJoint != null && partJoint.UserData != null)
					{
						ZCJointData partJointData = (ZCJointData)partJoint.UserData;
						// For a jointed part, the target keeps the joint's rest offset below the
						// root rather than its current offset, so a stretched joint snaps back.
						// This is the bodyOffset that UpdateBodyHeight writes.
						TSVector2 differenceOffset = new TSVector2(Body.Position.X, Body.Position.Y - partJointData.bodyOffset) - new TSVector2(part.PartBody.Position.X, part.PartBody.Position.Y);
						part.PartBody.LinearVelocity = ((newPosition + differenceOffset) - part.PartBody.Position);
						part.PartBody.LinearVelocity = new TSVector2(part.PartBody.LinearVelocity.X * 60, part.PartBody.LinearVelocity.Y * 60);
						continue;
					}
				}

				// Parts without joint data keep their current offset from the root.
				TSVector2 offset = Body.Position - part.PartBody.Position;

				part.PartBody.LinearVelocity = ((newPosition + offset) - part.PartBody.Position);
				part.PartBody.LinearVelocity = new TSVector2(part.PartBody.LinearVelocity.X * 60, part.PartBody.LinearVelocity.Y * 60);
			}
		}

		Body.LinearVelocity = (newPosition - Body.Position);
		Body.LinearVelocity = new TSVector2(Body.LinearVelocity.X * 60, Body.LinearVelocity.Y * 60);
	}

	/// <summary>
	/// Cancels the jump and mid-air leg actions first, so they cannot fight the 0.15 s move back to
	/// the rest positions.
	/// </summary>
	protected void TweenLegsToDefaultPosition()
	{
		if (showAnimation == false) return;

		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_LEG);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_MID_AIR_LEG);
		IEnumerator action1 = ZCUtility.CreateMoveToAction(this, true, legWalkTarget1.transform, leg1DefaultPosition, 0.15f, EaseType.normal);
		IEnumerator action2 = ZCUtility.CreateMoveToAction(this, true, legWalkTarget2.transform, leg2DefaultPosition, 0.15f, EaseType.normal);
		ZCUtility.StartAction(this, true, action1);
		ZCUtility.StartAction(this, true, action2);
	}

	/// <summary>
	/// When enabled, this pins both arms to one fixed local target each tick, which replaces any
	/// walk swing.
	/// </summary>
	public virtual void UpdateArmAnimation()
	{
		if (showAnimation == false) return;
		if (useArmUpdate == false) return;

		armIK1.targetPoint = new Vector2(0, -4);
		armIK2.targetPoint = new Vector2(0, -4);
	}

	/// <summary>
	/// Leg IK follows the walk points, raised by the landing and jetpack offsets.
	/// </summary>
	public virtual void UpdateLegAnimation()
	{
		if (showAnimation == false) return;
		if (useLegUpdate == false) return;
		
		LegIK1.targetPoint = new Vector2(ZCUtility.GetPositionX(legWalkTarget1), ZCUtility.GetPositionY(legWalkTarget1) + legOffsetYFromLanding + legOffsetYFromJetpack);
		LegIK2.targetPoint = new Vector2(ZCUtility.GetPositionX(legWalkTarget2), ZCUtility.GetPositionY(legWalkTarget2) + legOffsetYFromLanding + legOffsetYFromJetpack);
		
		// During a landing dip, each foot tip moves halfway toward 90 minus its foot's rotation on
		// every call, easing in a little more each tick.
		if (legOffsetYFromLanding > 0)
		{
			if (footTip1 != null)
			{
				ZCUtility.SetRotation(footTip1, ZCUtility.GetRotation(footTip1) + (-ZCUtility.GetRotation(foot1) + 90 - ZCUtility.GetRotation(footTip1)) * 0.5f);
				ZCUtility.SetRotation(footTip2, ZCUtility.GetRotation(footTip2) + (-ZCUtility.GetRotation(foot2) + 90 - ZCUtility.GetRotation(footTip2)) * 0.5f);	
			}
			
		}
		else
		{
			if (footTip1 != null)
			{
				// On long jumps the foot tips blend toward that same angle with ratio = (AirTime -
				// 24) / 60, capped at 1. At AirTime 54 the tip is half its own rotation and half
				// the target. Otherwise the tips ease halfway back to 0 on each call.
				if (IsJumping == true && AirTime > 24)
				{
					
					// transit to jumping
					float ratio = (AirTime - 24) / 60.0f;
					if (ratio > 1)
					{
						ratio = 1;
					}
   
					float foot1RotationValue = ZCUtility.GetRotation(foot1);
					float footTip1RotationValue = ZCUtility.GetRotation(footTip1);
					ZCUtility.SetRotation(footTip1, footTip1RotationValue * (1 - ratio) + (-foot1RotationValue + 90) * ratio); 
					ZCUtility.SetRotation(footTip2, ZCUtility.GetRotation(footTip2) * (1 - ratio) + (-ZCUtility.GetRotation(foot2) + 90) * ratio); 
				}
				else
				{
					ZCUtility.SetRotation(footTip1, ZCUtility.GetRotation(footTip1) + (-ZCUtility.GetRotation(footTip1)) * 0.5f);
					ZCUtility.SetRotation(footTip2, ZCUtility.GetRotation(footTip2) + (-ZCUtility.GetRotation(footTip2)) * 0.5f);
				}
			}
		}
	}

	/// <summary>
	/// Combines every rotation source into one lean; the stun adds a sine wobble of up to ±15
	/// driven by the remaining stun time. Example: sources that sum to 32 are clamped to 25. The
	/// stun sprite container turns back by half the lean, so the stars tilt less than the body.
	/// </summary>
	public void UpdateUpperBodyRotationAndScale()
	{
		if (showAnimation == false) return;

		upperBodyRotationFromStun = Mathf.Sin(stunTimeRemaining * 0.08f) * 15;
		float rotationValue = upperBodyRotationFromStun + upperBodyRotationFromHit + upperBodyRotationFromJetpack + 
			upperBodyRotationFromWalking + upperBodyRotationFromShooting + upperBodyRotationFromMeleeAttack + 
			upperBodyRotationFromAiming + upperBodyRotationFromEating + upperBodyRotationFromAttack;
		
		if (rotationValue > 25)
		{
			rotationValue = 25;
		}
		if (rotationValue < -25)
		{
			rotationValue = -25;
		}
		ZCUtility.SetScale(upperBodyContainer, new Vector2(upperBodyContainer.localScale.x, 1 - upperBodyScaleOffset - upperBodyScaleOffsetFromBallTransform));
		ZCUtility.SetRotation(upperBodyContainer, rotationValue);
		ZCUtility.SetRotation(stunSpriteContainer, -rotationValue * 0.5f);
	}

	/// <summary>
	/// Maps body part ids from animation data to transforms for MoveTo animations. Head and unknown
	/// ids return null. The arm targets resolve to the swim points.
	/// </summary>
	public virtual Transform GetBodyPartTransform(BodyPart part)
	{
		switch (part)
		{
			case BodyPart.Head:
			{
				return null;
			}
			case BodyPart.Torse:
			{
				return torso.transform;
			}
			case BodyPart.ArmTarget1:
			{
				return armSwimTarget1.transform;
			}
			case BodyPart.ArmTarget2:
			{
				return armSwimTarget2.transform;
			}
			case BodyPart.LegTarget1:
			{
				return legWalkTarget1.transform;
			}
			case BodyPart.LegTarget2:
			{
				return legWalkTarget2.transform;
			}
			default:
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Builds a runnable action tree from animation data. Sequence and Spawn recurse into their
	/// children, so nested data becomes nested actions. A Sequence keeps its own tag, while a Spawn
	/// is always tagged as no-animation. Unknown types return null.
	/// </summary>
	public virtual IEnumerator CreateCoroutineWithAnimation(ZCAnimation zcAnimation)
	{
		switch (zcAnimation.animationType)
		{
			case AnimationType.WayPoint:
			{
				ZCAnimationWayPoint zcAnimationWayPoint = zcAnimation as ZCAnimationWayPoint;
				AnimationPoint limb = null;
				// Way-point arms use the swim points and legs use the walk points. An unknown limb
				// leaves the target null.
				switch (zcAnimationWayPoint.limbs)
				{
					case Limbs.Arm1:
					{
						limb = armSwimTarget1;
						break;
					}
					case Limbs.Arm2:
					{
						limb = armSwimTarget2;
						break;
					}
					case Limbs.Leg1:
					{
						limb = legWalkTarget1;
						break;
					}
					case Limbs.Leg2:
					{
						limb = legWalkTarget2;
						break;
					}
					default:
					{
						break;
					}
				}
				return ZCUtility.CreateWayPoint(this, limb, zcAnimationWayPoint);
			}
			case AnimationType.MoveTo:
			{
				ZCAnimationMoveTo zcAnimationMoveTo = zcAnimation as ZCAnimationMoveTo;
				Transform bodyPart = GetBodyPartTransform(zcAnimationMoveTo.currentBodyPart);
				if (zcAnimationMoveTo.StartFromCurrentPosition)
				{
					return ZCUtility.CreateMoveToAction(this, false, bodyPart, zcAnimationMoveTo.ToPosition, zcAnimationMoveTo.duration, zcAnimationMoveTo.easeType);
				}
				else
				{
					return ZCUtility.CreateMoveToAction(this, false, bodyPart, zcAnimationMoveTo.StartPosition, zcAnimationMoveTo.ToPosition, zcAnimationMoveTo.duration, zcAnimationMoveTo.easeType);
				}
			}
			case AnimationType.Sequence:
			{
				ZCAnimationSequence zcAnimationSequence = zcAnimation as ZCAnimationSequence;
				List<IEnumerator> sequenceList = new List<IEnumerator>();
				for (int i = 0; i < zcAnimationSequence.animations.Length; i++)
				{
					sequenceList.Add(CreateCoroutineWithAnimation(zcAnimationSequence.animations[i]));
				}
				return ZCUtility.CreateSequenceAction(this, true, sequenceList, zcAnimationSequence.animationTag);
			}
			case AnimationType.Spawn:
			{
				ZCAnimationSpawn zcAnimationSpawn = zcAnimation as ZCAnimationSpawn;
				List<IEnumerator> spawnList = new List<IEnumerator>();
				for (int i = 0; i < zcAnimationSpawn.animations.Length; i++)
				{
					spawnList.Add(CreateCoroutineWithAnimation(zcAnimationSpawn.animations[i]));
				}
				return ZCUtility.CreateSpawnAction(this, true, spawnList, AnimationTags.ACTION_TAG_NO_ANIMATION);
			}
			case AnimationType.Delay:
			{
				ZCAnimationDelay zcAnimationDelay = zcAnimation as ZCAnimationDelay;
				return ZCUtility.CreateDelayAction(this, true, zcAnimationDelay.duration);
			}
			case AnimationType.TweenFloat:
			{
				ZCAnimationTweenFloat zcAnimationTweenFloat = zcAnimation as ZCAnimationTweenFloat;
				// The enum member's name becomes the tween key, so it must match a case in
				// SetValueByKey for the tween to have any effect. When the tween starts from the
				// current value, that value is read through GetValueByParameter.
				string parameter = System.Enum.GetName(typeof(ControlableParameter), zcAnimationTweenFloat.parameter);
				return ZCUtility.CreateTweenFloat(this, true, parameter, (zcAnimationTweenFloat.startFromCurrentValue ? GetValueByParameter(zcAnimationTweenFloat.parameter) : zcAnimationTweenFloat.startValue),  zcAnimationTweenFloat.toValue, zcAnimationTweenFloat.duration, SetValueByKey, zcAnimationTweenFloat.easeType);
			}
			default:
			{
				return null;
			}
		}
	}

	/// <summary>
	/// Read side of the tweenable parameters; unknown parameters read as 0.
	/// </summary>
	public float GetValueByParameter(ControlableParameter parameter)
	{
		switch (parameter)
		{
			case ControlableParameter.spriteOffsetYFromRunning:
			{
				return spriteOffsetYFromRunning;
			}
			case ControlableParameter.upperBodyScaleOffset:
			{
				return upperBodyScaleOffset;
			}
			case ControlableParameter.upperBodyScaleOffsetFromBallTransform:
			{
				return upperBodyScaleOffsetFromBallTransform;
			}
			case ControlableParameter.upperBodyRotationFromWalking:
			{
				return upperBodyRotationFromWalking;
			}
			case ControlableParameter.upperBodyRotationFromJetpack:
			{
				return upperBodyRotationFromJetpack;
			}
			case ControlableParameter.upperBodyRotationFromHit:
			{
				return upperBodyRotationFromHit;
			}
			case ControlableParameter.upperBodyRotationFromStun:
			{
				return upperBodyRotationFromStun;
			}
			case ControlableParameter.upperBodyRotationFromEating:
			{
				return upperBodyRotationFromEating;
			}
			case ControlableParameter.upperBodyRotationFromShooting:
			{
				return upperBodyRotationFromShooting;
			}
			case ControlableParameter.upperBodyRotationFromMeleeAttack:
			{
				return upperBodyRotationFromMeleeAttack;
			}
			case ControlableParameter.spriteOffsetYFromJumpingAndLanding:
			{
				return spriteOffsetYFromJumpingAndLanding;
			}
			case ControlableParameter._arm1AttackTargetX:
			{
				return _arm1AttackTargetX;
			}
			case ControlableParameter._arm1AttackTargetY:
			{
				return _arm1AttackTargetY;
			}
			case ControlableParameter._arm2AttackTargetX:
			{
				return _arm2AttackTargetX;
			}
			case ControlableParameter._arm2AttackTargetY:
			{
				return _arm2AttackTargetY;
			}
			default:
			{
				return 0;
			}
		}
	}

	/// <summary>
	/// Returns false without playing when animation display is off. Playing after death only logs
	/// an error, and the request still goes through.
	/// </summary>
	public bool PlayAnimationWithAnimationName(string animationName, bool inLogicFrame = true)
	{
		if (showAnimation == false) return false;
		if (IsDead == true)
		{
			DebugUtil.Error("Play Animation When Humanoid Is Dead, AnimationName : "+animationName);
		}

		return CurrentAnimationController.PlayAnimationWithAnimationName(animationName, inLogicFrame);
	}

	public void StopAnimationWithAnimationName(string animationName)
	{
		CurrentAnimationController.StopAnimationWithAnimationName(animationName);
	}

	/// <summary>
	/// Fixed order each tick: turning scale, armor countdown, copying the upper-body rotation to
	/// the back container, rope reeling, then arm and leg IK targets, and body height last.
	/// </summary>
	private void HumanoidTick(float dt)
	{
		TryTuningActor();

		// Timed armor counts down through its own update and breaks once its active time runs out.
		if ((armor != null) && hasArmor && (armor.ArmorActive ))
		{
			armor.update(dt);
			if (armor.ActiveTime <= 0)
			{
				BrokenArmor();
			}
		}
		ZCUtility.SetRotation(upperBodyContainerBack, ZCUtility.GetRotation(upperBodyContainer));

		// Rope reeling. harpoonPenetrationRopeJoint is the current rope joint and is shortened a
		// little each tick. While the harpoon object exists, the scan can pass that role to a
		// shorter joint. Once the harpoon has hit, the joints after the current one are removed.
		if (harpoonPenetrationRopeJoint != null)
		{
			if (linkedHarpoon)
			{
				TSVector2 jointVector = harpoonPenetrationRopeJoint.LocalAnchorA - harpoonPenetrationRopeJoint.LocalAnchorB;
				FP shortestMagnitudeSquared = jointVector.LengthSquared();

				bool needToRemoveRopesFlag = false;
				bool localJointHasPassedFlag = false;
				// With only one joint there is nothing to choose between, so the scan is skipped.
				if (ropeJointArray.Count > 1)
				{
					for (int i = 0; i < ropeJointArray.Count; i++)
					{
						FarseerPhysics.Dynamics.Joints.RopeJoint ropeJoint = ropeJointArray[i];

						// Removal branch. Both ends' rope draw data lose one attached count, the
						// joint leaves the list and the world, and i steps back because Remove
						// shifted the later entries down.
						if (needToRemoveRopesFlag == true)
						{
							object ropeUserData = ropeJoint.BodyA.UserData;
							if (ropeUserData != null && ropeUserData is RopeDrawData)
							{
								RopeDrawData data = ropeUserData as RopeDrawData;
								data.numberOfZombiesAttached--;
							}

							ropeUserData = ropeJoint.BodyB.UserData;
							if (ropeUserData != null && ropeUserData is RopeDrawData)
							{
								RopeDrawData data = ropeUserData as RopeDrawData;
								data.numberOfZombiesAttached--;
							}
							ropeJointArray.Remove(ropeJoint);
							SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveJoint(ropeJoint);
							ropeJoint = null;
							i--;
						}
						else
						{
							// After a hit, every joint counts as eligible, and reaching the
							// current joint marks all later ones for removal. Before a hit, only
							// joints after the current one are eligible.
							if (linkedHarpoon.hasHit)
							{
								localJointHasPassedFlag = true;
								if (ropeJoint == harpoonPenetrationRopeJoint)
								{
									needToRemoveRopesFlag = true;
									continue;
								}
							}
							else
							{
								if (ropeJoint == harpoonPenetrationRopeJoint)
								{
									localJointHasPassedFlag = true;
									continue;
								}
							}

							// An eligible joint whose anchors are closer than the current one's
							// takes over. The old joint is slackened to 500 and the new one
							// tightened to 40, both in pixels divided by the physics ratio. The
							// comparison keeps using the first joint's squared length.
							TSVector2 localJointVector = ropeJoint.LocalAnchorA - ropeJoint.LocalAnchorB;
							FP localMagnitudeSquared = localJointVector.LengthSquared();
							if (localMagnitudeSquared < shortestMagnitudeSquared && localJointHasPassedFlag == true)
							{
								harpoonPenetrationRopeJoint.MaxLength = 500 / ZCPhysicHelper.PTM_RATIO_FP;
								harpoonPenetrationRopeJoint = ropeJoint;
								harpoonPenetrationRopeJoint.MaxLength = 40 / ZCPhysicHelper.PTM_RATIO_FP;
							}
						}
					}
				}

				// After a hit, the current joint shrinks by 0.05 per tick down to 0.15. It is then
				// removed and the joint before it in the list takes over, with its length capped
				// at harpoonPenetrationRopeMaxLength. Example: a predecessor with anchors 2.0
				// apart starts at 1.25. If there is no predecessor, the current joint becomes
				// null.
				if (linkedHarpoon.hasHit == true)
				{
					FP targetLocalMaxLengthToReduce = harpoonPenetrationRopeJoint.MaxLength;
					if (targetLocalMaxLengthToReduce > 0.15f)
					{
						targetLocalMaxLengthToReduce -= 0.05f;
						harpoonPenetrationRopeJoint.MaxLength = targetLocalMaxLengthToReduce;
					}
					else
					{
						// remove the harpoonPenetrationRopeJoint from valid hold list and enable the next guy

						if (ropeJointArray.Count > 1)
						{
							FarseerPhysics.Dynamics.Joints.RopeJoint lastRopeJoint = null;
							for (int i = 0; i < ropeJointArray.Count; i++)
							{
								FarseerPhysics.Dynamics.Joints.RopeJoint ropeJoint = ropeJointArray[i];

								if (ropeJoint == harpoonPenetrationRopeJoint)
								{
									object ropeUserData = ropeJoint.BodyA.UserData;
									if (ropeUserData != null && ropeUserData is RopeDrawData)
									{
										RopeDrawData data = ropeUserData as RopeDrawData;
										data.numberOfZombiesAttached--;
									}
									
									ropeUserData = ropeJoint.BodyB.UserData;
									if (ropeUserData != null && ropeUserData is RopeDrawData)
									{
										RopeDrawData data = ropeUserData as RopeDrawData;
										data.numberOfZombiesAttached--;
									}

									SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveJoint(ropeJoint);
									ropeJointArray.Remove(ropeJoint);
									if (lastRopeJoint != null)
									{
										harpoonPenetrationRopeJoint = lastRopeJoint;
										FP length = (harpoonPenetrationRopeJoint.LocalAnchorA - harpoonPenetrationRopeJoint.LocalAnchorB).magnitude;
										if (length > harpoonPenetrationRopeMaxLength)
										{
											length = harpoonPenetrationRopeMaxLength;
										}
										harpoonPenetrationRopeJoint.MaxLength = length;
									}
									else
									{
										harpoonPenetrationRopeJoint = null;
									}
									break;
								}
								lastRopeJoint = ropeJoint;
							}
						}
					}
				}
			}
			else
			{
				// Without a harpoon object the joint just reels in, by 0.15 per tick in fast mode
				// or 0.05 otherwise, until it is at or below 0.15. Example: from 1.25 at 0.05 per
				// tick this takes about 22 ticks.
				FP targetLocalMaxLengthToReduce = harpoonPenetrationRopeJoint.MaxLength;
				if (targetLocalMaxLengthToReduce > 0.15f)
				{
					if (speedUpHarpoonPenetrationRopeJointReeling == true)
					{  // faster reeling
						targetLocalMaxLengthToReduce -= 0.15f;
					}
					else
					{
						targetLocalMaxLengthToReduce -= 0.05f;
					}

					harpoonPenetrationRopeJoint.MaxLength = targetLocalMaxLengthToReduce;
				}
			}
		}

		UpdateArmAnimation();
		UpdateLegAnimation();
		UpdateBodyHeight();
	}

	/// <summary>
	/// Animates a turn by stepping scaleRatioFromTurning toward 1 (right) or 0 (left), by 0.1 per
	/// call or 0.2 for players, and clears turning at the end. The X scale flips sign at 0.5 and
	/// dips in size around it: at 0.4 it is -1 + 0.4 * 0.25 = -0.9, and at 0.6 it is 1 - 0.4 * 0.25
	/// = 0.9, each times scaleRatio.
	/// </summary>
	public void TryTuningActor()
	{
		if (IsTurning == false)
		{
			return;
		}

		float xScaleRatio = 0.25f;
		float tuningRatio = 0.1f;
		if (actorType == ActorType.ACTOR_TYPE_PLAYER)
		{
			xScaleRatio = 0.25f;
			tuningRatio = 0.2f;
		}

		if (IsGoingRight == true)
		{
			scaleRatioFromTurning += tuningRatio;
			if (scaleRatioFromTurning > 1)
			{
				scaleRatioFromTurning = 1;
				turning = false;
			}
		}
		else
		{
			scaleRatioFromTurning -= tuningRatio;
			if (scaleRatioFromTurning < 0)
			{
				scaleRatioFromTurning = 0;
				turning = false;
			}
		}
		
		if (scaleRatioFromTurning < 0.5)
		{
			ZCUtility.SetScaleX(this, (-1 + scaleRatioFromTurning * xScaleRatio) * scaleRatio);
		}
		else
		{
			ZCUtility.SetScaleX(this, (1 + (scaleRatioFromTurning - 1) * xScaleRatio) * scaleRatio);
		}
	}

	/// <summary>
	/// Stops any jump, landing or sprite-reset actions first, so restarts do not stack. Each leg
	/// runs a tagged sequence: move to a first target in speed seconds, wait for delay, then move
	/// to a second target over duration. A separate tween pulses upperBodyScaleOffset out to
	/// shoulderDistance and back, which shortens the upper body's height.
	/// </summary>
	public void ShowJumpingAnimation()
	{
		if (IsDead == true || showAnimation == false) return;

		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_BODY);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_RUNNING_SPRITE_OFFSET_RESET);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_LANDING_BODY);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_LEG);

		legOffsetYFromLanding = 0;
		float speed = 0.1f;
		float delay = 0.3f;
		float duration = 0.3f;
		Vector2 action1Target1;
		Vector2 action1Target2;
		Vector2 action2Target1;
		Vector2 action2Target2;
		float shoulderDistance = 0.15f;

		float spriteOffsetAll = 0;

		// The alien's leg targets are offsets from the rest positions. If its horizontal speed,
		// scaled by the physics ratio, exceeds 100, leftRatio becomes 1. This shifts the targets
		// and shortens the first move from 0.35 s to 0.25 s; the alien uses no delay.
		if (actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
		{
			float leftRatio = 0;
			if (TSMath.Abs(Body.LinearVelocity.X * ZCPhysicHelper.PTM_RATIO_FP) > 100)
			{
				leftRatio = 1;
			}
			action1Target1 = new Vector2(legWalkTarget1.GetDefaultPosition().x - 5 - 1 * leftRatio, legWalkTarget1.GetDefaultPosition().y + 12 - 3 * leftRatio);
			action2Target1 = new Vector2(legWalkTarget1.GetDefaultPosition().x - 1, legWalkTarget1.GetDefaultPosition().y + 2);
			action1Target2 = new Vector2(legWalkTarget2.GetDefaultPosition().x + 5 - 4 * leftRatio, legWalkTarget2.GetDefaultPosition().y + 12 - 3 * leftRatio);
			action2Target2 = new Vector2(legWalkTarget2.GetDefaultPosition().x - 1, legWalkTarget2.GetDefaultPosition().y + 2);
			speed = 0.35f - 0.1f * leftRatio;
			delay = 0;
			duration = 0.45f;
			shoulderDistance = 0.1f;
			spriteOffsetAll = 0;
		}
		else if (actorTemplate == ActorTemplates.kActorTemplatePlayerRobot)
		{
			action1Target1 = new Vector2(-26, -10);
			action1Target2 = new Vector2(8, -16);
			action2Target1 = new Vector2(-10, -33);
			action2Target2 = new Vector2(5, -32);
		}
		else if (actorTemplate == ActorTemplates.kActorTemplate_Zombie_5)
		{
			action1Target1 = new Vector2(-26, -26);
			action1Target2 = new Vector2(8, -26);
			action2Target1 = new Vector2(-7, -42);
			action2Target2 = new Vector2(1, -37);
		}
		else
		{
			action1Target1 = new Vector2(-15, -16);
			action1Target2 = new Vector2(0, -18);
			action2Target1 = new Vector2(-10, -33);
			action2Target2 = new Vector2(5, -32);
		}

		IEnumerator legAction1 = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>(){ZCUtility.CreateMoveToAction(this, true, legWalkTarget1.transform, action1Target1, speed, EaseType.SineInOut),
			ZCUtility.CreateDelayAction(this, true, delay), ZCUtility.CreateMoveToAction(this, true, legWalkTarget1.transform, action2Target1, duration, EaseType.SineInOut)}, AnimationTags.ACTION_TAG_JUMP_LEG);

		IEnumerator legAction2 = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>(){ZCUtility.CreateMoveToAction(this, true, legWalkTarget2.transform, action1Target2, speed, EaseType.SineInOut),
			ZCUtility.CreateDelayAction(this, true, delay), ZCUtility.CreateMoveToAction(this, true, legWalkTarget2.transform, action2Target2, duration, EaseType.SineInOut)}, AnimationTags.ACTION_TAG_JUMP_LEG);

		// The upper-body sequences and the leg sequences share the jump tags, so the stop calls in
		// ShowLandingAnimation cancel all of them.
		IEnumerator upperBodyAction = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>(){ZCUtility.CreateTweenFloat(this, true, "spriteOffsetYFromJumpingAndLanding", 0, spriteOffsetAll, 0.1f, SetValueByKey), 
			ZCUtility.CreateDelayAction(this, true, 0.05f), ZCUtility.CreateTweenFloat(this, true, "spriteOffsetYFromJumpingAndLanding", spriteOffsetAll, 0, 0.2f, SetValueByKey)}, AnimationTags.ACTION_TAG_JUMP_BODY);
		
		IEnumerator spriteResetAction = ZCUtility.CreateTweenFloat(this, true, "spriteOffsetYFromRunning", spriteOffsetYFromRunning, 0, 0.1f, SetValueByKey);

		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_RUNNING_SPRITE_OFFSET_RESET, spriteResetAction);
		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_JUMP_BODY, upperBodyAction);
		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_JUMP_LEG, legAction1);
		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_JUMP_LEG, legAction2);

		float jumpingShoulderTweenDuration = 0.3f;
		// With shoulderDistance 0.15, the vertical scale goes 1 → 0.85 → 1 over 0.6 s.
		IEnumerator upperBodyWidthAction = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>(){ZCUtility.CreateTweenFloat(this, true, "upperBodyScaleOffset", upperBodyScaleOffset, shoulderDistance, jumpingShoulderTweenDuration, SetValueByKey, EaseType.SineInOut),
			ZCUtility.CreateTweenFloat(this, true, "upperBodyScaleOffset", shoulderDistance, 0, jumpingShoulderTweenDuration, SetValueByKey, EaseType.SineInOut)}, AnimationTags.ACTION_TAG_JUMP_BODY);
		
		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_JUMP_BODY, upperBodyWidthAction);
	}

	/// <summary>
	/// Applies the height ratio to both the sprite and the physics rig. The sprite is raised by the
	/// extra height, and the torso joint limits move by the same amount in physics units. Example:
	/// ratio 1.2 gives a height of 84, a sprite offset of 14 and a leg offset of -14 / PTM_RATIO.
	/// Non-players skip this once the ratio equals its target; players run it every tick.
	/// </summary>
	private void UpdateBodyHeight()
	{
		if ((currentHeightRatio == heightRatioTarget) && (actorType != ActorType.ACTOR_TYPE_PLAYER))
		{
			return;
		}
		
		TrueSync.FP heightValue = humanoidDefaultHeight * currentHeightRatio;
		spriteOffsetYFromBodyHeight = (heightValue - humanoidDefaultHeight).AsFloat();

		TrueSync.FP legOffsetDiff = (humanoidDefaultHeight - heightValue) / ZCPhysicHelper.PTM_RATIO_FP;

		TSVector2 pos = Body.Position;

		// Below 0.1 the joint is locked to a single length; otherwise it gets 0.5 pixels of slack
		// above the offset.
		if (TSMath.Abs(legOffsetDiff) < FP.EN1)
		{
			physicComponent.TorsoJoint.SetLimits(legOffsetDiff, legOffsetDiff);
		}
		else
		{
			physicComponent.TorsoJoint.SetLimits(legOffsetDiff, legOffsetDiff + 0.5 / ZCPhysicHelper.PTM_RATIO_FP);
		}

		// The torso is teleported to match the new lower limit. The offset is stored in the joint
		// data, where moveInstantlyToPosition reads it for its targets.
		physicComponent.TorsoBody.SetTransform((TSVector2)(pos - new TSVector2(0, physicComponent.TorsoJoint.LowerLimit)), physicComponent.TorsoBody.Rotation);
		physicComponent.TorsoJointData.bodyOffset = legOffsetDiff;
	}

	/// <summary>
	/// Replaces any jump or earlier mid-air leg actions with a 0.15 s move to a fixed in-air pose,
	/// tagged so that landing can cancel it.
	/// </summary>
	public void ShowMidAirAnimation()
	{
		if (showAnimation == false) return;
		if (IsDead == true) return;

		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_LEG);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_MID_AIR_LEG);

		IEnumerator action1;
		IEnumerator action2;
		if (actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
		{
			action1 = ZCUtility.CreateMoveToAction(this, true, legWalkTarget1.transform, legWalkTarget1.GetDefaultPosition() + new Vector2(0, 2), 0.15f, EaseType.normal);
			action2 = ZCUtility.CreateMoveToAction(this, true, legWalkTarget2.transform, legWalkTarget2.GetDefaultPosition() + new Vector2(0, 2), 0.15f, EaseType.normal);
		}
		else if (actorTemplate == ActorTemplates.kActorTemplatePlayerRobot)
		{
			action1 = ZCUtility.CreateMoveToAction(this, true, legWalkTarget1.transform, new Vector2(-10, -33), 0.15f, EaseType.normal);
			action2 = ZCUtility.CreateMoveToAction(this, true, legWalkTarget2.transform, new Vector2(5, -32), 0.15f, EaseType.normal);
		}
		else
		{
			action1 = ZCUtility.CreateMoveToAction(this, true, legWalkTarget1.transform, new Vector2(10, -38), 0.15f, EaseType.normal);
			action2 = ZCUtility.CreateMoveToAction(this, true, legWalkTarget2.transform, new Vector2(-5, -37), 0.15f, EaseType.normal);
		}
		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_MID_AIR_LEG, action1);
		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_MID_AIR_LEG, action2);
	}

	/// <summary>
	/// ratio is the landing strength, between 0.3 and 1 when called from CheckTouchingGround.
	/// Skipped while a melee attack animation plays. Otherwise every landing-related action is
	/// cancelled, and a spawn runs in parallel. The sprite dips by bodyOffset * ratio and recovers,
	/// and legOffsetYFromLanding rises to legOffsetYFromLandingMax * ratio and falls back on the
	/// same timings. Example: the generic template at ratio 0.5 dips by 5 and raises the legs by 10
	/// in 0.07 s, then recovers over 0.2 s.
	/// </summary>
	public void ShowLandingAnimation(float ratio)
	{
		if (IsDead == true || showAnimation == false) return;

		if (meleeAttackAnimationPlaying == true) return;
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_LANDING_BODY);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_BODY);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_LEG);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_MID_AIR_LEG);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_LANDING_LEG);
		
		float bodyOffset = 10;
		float headMovingUpTime = 0.07f;
		float headMovingDownTime = 0.2f;


		IEnumerator shoulderAction = null;
		legOffsetYFromLandingMax = 20;
		if (actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
		{
			// The alien and robot land lighter, with a smaller leg lift when they land while
			// moving. Only the alien adds a shoulder squash, scaled by ratio.
			legOffsetYFromLandingMax = 9;
			if (Mathf.Abs(oldMovementSpeed) > 0.5f)
			{
				legOffsetYFromLandingMax = 7;
			}
			bodyOffset = 8;
			headMovingUpTime = 0.04f;
			headMovingDownTime = 0.23f;

			shoulderAction = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>(){ZCUtility.CreateTweenFloat(this, true, "upperBodyScaleOffset", upperBodyScaleOffset, 0.1f * ratio, 0.2f, SetValueByKey), 
				ZCUtility.CreateTweenFloat(this, true, "upperBodyScaleOffset", 0.1f * ratio, 0, 0.1f, SetValueByKey)}, AnimationTags.ACTION_TAG_LANDING_BODY);
		}
		if (actorTemplate == ActorTemplates.kActorTemplatePlayerRobot)
		{
			legOffsetYFromLandingMax = 9;
			if (Mathf.Abs(oldMovementSpeed) > 0.5f)
			{
				legOffsetYFromLandingMax = 7;
			}
			bodyOffset = 10;
			headMovingUpTime = 0.07f;
			headMovingDownTime = 0.2f;
		}
		IEnumerator upAction = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>() { ZCUtility.CreateTweenFloat(this, true, "spriteOffsetYFromJumpingAndLanding", 0, (-bodyOffset) * ratio, headMovingUpTime, SetValueByKey), 
			ZCUtility.CreateTweenFloat(this, true, "spriteOffsetYFromJumpingAndLanding", (-bodyOffset) * ratio, 0, headMovingDownTime, SetValueByKey)}, AnimationTags.ACTION_TAG_LANDING_BODY);

		IEnumerator legOffsetAction = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>() { ZCUtility.CreateTweenFloat(this, true, "legOffsetYFromLanding", 0, legOffsetYFromLandingMax * ratio, headMovingUpTime, SetValueByKey), 
			ZCUtility.CreateTweenFloat(this, true, "legOffsetYFromLanding", legOffsetYFromLandingMax * ratio, 0, headMovingDownTime, SetValueByKey)}, AnimationTags.ACTION_TAG_LANDING_BODY);

		IEnumerator finalAction = ZCUtility.CreateSpawnAction(this, true, new List<IEnumerator>(){shoulderAction, upAction, legOffsetAction}, AnimationTags.ACTION_TAG_LANDING_BODY);

		ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_LANDING_BODY, finalAction);

		// The legs also return to their rest positions while the dip plays.
		TweenLegsToDefaultPosition();
	}

	/// <summary>
	/// Speed source for the gait. The base class uses the body's horizontal velocity; subclasses
	/// can supply another value.
	/// </summary>
	protected virtual float GetAnimationUpdateRatio()
	{
		return (float)Body.LinearVelocity.X;
	}

	#region MovableBehavior override
	/// <summary>
	/// Chooses which limb updates run each tick. On the ground the gait follows speed, and in the
	/// air the walk cycle stops. While dead, jumping or landing, the arms also switch to the fixed
	/// target.
	/// </summary>
	protected override void UpdateSpeedDependentAnimation()
	{
		// adapt the step size when moving
		if (!IsDead && !IsJumping && !landingAnimationPlaying)
		{
			float xSpeed = GetAnimationUpdateRatio();
			
			if (IsOnAir == true)
			{
				if (legWalkTarget1.isPlaying == true)
				{
					legWalkTarget1.StopAnimation();
					legWalkTarget2.StopAnimation();
				}
				useLegUpdate = true;
				useArmUpdate = false;
			}
			else
			{
				useLegUpdate = true;
				useArmUpdate = false;
				UpdateMovementSpeed(xSpeed);
			}
		}
		else
		{
			if (legWalkTarget1.isPlaying == true)
			{
				legWalkTarget1.StopAnimation();
				legWalkTarget2.StopAnimation();
			}

			useLegUpdate = true;
			useArmUpdate = true;
		}
	}
	#endregion

	/// <summary>
	/// Without a physic component the humanoid counts as grounded.
	/// </summary>
	public override bool IsGroundUnderLegs()
	{
		if (physicComponent != null)
		{
			return physicComponent.IsGroundUnderLegs();
		}
		return true;
	}

	protected void UpdateLegFrictionWithRatio(TrueSync.FP ratio)
	{
		if (physicComponent != null)
		{
			physicComponent.UpdateLegFrictionWithRatio(ratio);
		}
	}

	/// <summary>
	/// Unlike way-point animations, arm limbs resolve to the walk points here.
	/// </summary>
	public virtual AnimationPoint GetAnimationPointByLimb(Limbs limb)
	{
		switch (limb)
		{
			case Limbs.Arm1:
			{
				return armWalkTarget1;
			}
			case Limbs.Arm2:
			{
				return armWalkTarget2;
			}
			case Limbs.Leg1:
			{
				return legWalkTarget1;
			}
			case Limbs.Leg2:
			{
				return legWalkTarget2;
			}
			default:
			{
				return null;
			}
		}
	}

	/// <summary>
	/// A landing is detected when ground is touched after a jump or after being airborne, and
	/// either the part's vertical velocity is below 2 or AirTime exceeds 0.1. Landing strength =
	/// |LastFallingSpeed| * 0.1, capped at 1. Falling at 5 gives 0.5 and a full landing animation.
	/// Falling at 2 gives 0.2, which is not above 0.3, so only the legs tween back.
	/// </summary>
	public virtual void CheckTouchingGround(Body partBody)
	{
		if (IsTouchingGround)
		{
			CanJump = true;
			
			if (IsJumped || IsOnAir)
			{
				// only apply when jumped or in the air, touch ground means landing
				if (partBody.LinearVelocity.Y < 2 || AirTime > 0.1f)
				{
					IsJumping = false;
					IsJumped = false;
					
					// falling ratio
					TrueSync.FP shakeValue = TSMath.Abs(LastFallingSpeed) * 0.1f;

					if (shakeValue > 1f)
					{
						shakeValue = 1f;
					}

					if (shakeValue > 0.3f)
					{
						CheckIsGroundUnderLegs();

						ShowLandingAnimation(shakeValue.AsFloat());
					}
					else
					{
						TweenLegsToDefaultPosition();
					}
				}
			}
			
			// Touching ground resets AirTime. JumpDelay keeps growing by the frame ratio while it
			// is below 600.
			AirTime = 0;
			IsOnAir = false;

			if (JumpDelay < 600) 
			{
				JumpDelay += FPSManager.sharedManager.LFPSRatioTS;
			}
		}
		else
		{
			CanJump = false;
			// Once AirTime passes 42, the mid-air pose is shown once, on the change into IsOnAir.
			AirTime += FPSManager.sharedManager.LFPSRatioTS;
			
			if (AirTime > 42)
			{
				if (IsOnAir == false)
				{
					ShowMidAirAnimation();
				}
				IsOnAir = true;
			}
		}
	}

	protected virtual void CheckIsGroundUnderLegs(){}

	/// <summary>
	/// Pushes the humanoid away from the hit side at 15 horizontally and 1.5 upward, and clears its
	/// wish to move.
	/// </summary>
	public virtual void MeleeHitReceived(bool directionToRight, MeleeAttackType type)
	{
		WannaMove = false;
		TSVector2 forceOffsetAppliedToActor;

		if (directionToRight == true)
		{
			forceOffsetAppliedToActor = new TSVector2(1, 0.1);
		}
		else
		{
			forceOffsetAppliedToActor = new TSVector2(-1, 0.1);
		}
		TSVector2 newForce = forceOffsetAppliedToActor;
		newForce = newForce * 15;
		AddSpeed(newForce);
	}

	public virtual bool IsGroundFrontOfActor()
	{
		return false;
	}

	/// <summary>
	/// Humanoids with no hit points left ignore hits. Active armor absorbs the whole hit and only
	/// loses one protected time, breaking at 0. Otherwise the damage is subtracted and a spark is
	/// shown. A lifestealing player attacker regains the full damage value, even when that exceeds
	/// the hit points that were left. Hit points are clamped at 0: reaching 0 means death, anything
	/// else plays the hit reaction.
	/// </summary>
	public override void DamageDone(Actor attackor, int damage, bool hitFromLeft, GetHitType hitType = GetHitType.Normal)
	{
		if (hitPoints <= 0)
		{
			return;
		}
		if (hasArmor == true && armor.ArmorActive == true)
		{
			armor.protectedTimes--;
			if ( armor.protectedTimes<= 0)
			{
				BrokenArmor();
			}
			return;
		}
		hitPoints -= damage;

		FrontGraphicsHolder.sharedHolder().AddHitSparkAtPosition(ZCUtility.GetPosition(this), this);


		if (attackor != null && attackor is Player)
		{
			Player player = attackor as Player;
			if (player.isSuckBlood)
			{
				player.AddHP(damage);
			}
		}
		hitPoints = Mathf.Max(hitPoints, 0);
		if (hitPoints == 0)
		{
			HumanoidDie(hitType, attackor, damage);
		}
		else 
		{
			PlayGetHitAnimation(hitFromLeft, hitType);
		}
	}

	/// <summary>
	/// Heals without going above hitPointsMax.
	/// </summary>
	public virtual void AddHP(int hp)
	{
		hitPoints += hp;
		hitPoints = Mathf.Min(hitPoints, hitPointsMax);
	}

	protected virtual void WasShotInHeadWithHarpoon()
	{

	}

	/// <summary>
	/// Stops all four IK solvers and every animation point. It uses the IK fields directly, so the
	/// solvers must already exist. The climb points are checked only through armClimbTarget1, so
	/// all four must be set together; walk arms and swim arms are paired the same way.
	/// </summary>
	protected virtual void RemoveLimbIKs()
	{
		if (limbIKsRemoved == false)
		{
			limbIKsRemoved = true;

			armIK1.StopCalculation();
			armIK2.StopCalculation();
			legIK1.StopCalculation();
			legIK2.StopCalculation();

			if (armClimbTarget1)
			{
				armClimbTarget1.StopAnimation();
				armClimbTarget2.StopAnimation();
				legClimbTarget1.StopAnimation();
				legClimbTarget2.StopAnimation();
			}
			if (armWalkTarget1 != null)
			{
				armWalkTarget1.StopAnimation();
				armWalkTarget2.StopAnimation();
			}
			legWalkTarget1.StopAnimation();
			legWalkTarget2.StopAnimation();
			if (armSwimTarget1)
			{
				armSwimTarget1.StopAnimation();
				armSwimTarget2.StopAnimation();
			}
		}
	}

	/// <summary>
	/// Counterpart of RemoveLimbIKs: restarts and re-enables the solvers and points. limbIKsRemoved
	/// starts false, so the call in Init only acts if the limbs were removed earlier.
	/// </summary>
	protected virtual void ReviveLimbIKs()
	{
		if (limbIKsRemoved == true)
		{
			limbIKsRemoved = false;
			armIK1.startCalculation();
			armIK2.startCalculation();
			legIK1.startCalculation();
			legIK2.startCalculation();
			armIK1.enabled = true;
			armIK2.enabled = true;
			legIK1.enabled = true;
			legIK2.enabled = true;

			if (armClimbTarget1)
			{				
				armClimbTarget1.enabled = true;
				armClimbTarget2.enabled = true;
				legClimbTarget1.enabled = true;
				legClimbTarget2.enabled = true;
			}
			if (armWalkTarget1 != null)
			{
				armWalkTarget1.enabled = true;
				armWalkTarget2.enabled = true;
			}
			legWalkTarget1.enabled = true;
			legWalkTarget2.enabled = true;
			if (armSwimTarget1)
			{
				armSwimTarget1.enabled = true;
				armSwimTarget2.enabled = true;
			}
		}
	}

	/// <summary>
	/// Clears the stun flag and hides the stun sprite; stunTimeRemaining is left unchanged here.
	/// </summary>
	public virtual void StunEnded()
	{
		IsStunned = false;
		stunSpriteContainer.gameObject.SetActive(false);
	}

	protected virtual void HumanoidHaprooned()
	{
	}

    public Armor Armor
    {
        get { return armor; }
    }

	[SerializeField]
	protected Armor armor = null;

	/// <summary>
	/// Arms the shield for a number of hits and a duration in seconds. Whichever runs out first
	/// breaks it, through DamageDone or HumanoidTick.
	/// </summary>
	public virtual void ShowArmor(int ArrowType, int times, float hideCDInSeconds)
	{
        armor.ShowArmor();
		armor.protectedTimes = times;
		armor.ActiveTime = (FP)hideCDInSeconds;
		hasArmor = true;
	}	
	
	/// <summary>
	/// Also zeroes the active time, so the timer and the flag agree.
	/// </summary>
	public virtual void BrokenArmor()
	{
		hasArmor = false;
		armor.ActiveTime = (FP)0;
		armor.HideArmor(); 
	}


	public GameObject _stunStar1 = null;
	public GameObject _stunStar2 = null;
	public GameObject _stunStar3 = null;

	private static Dictionary<string, int> fn;

	/// <summary>
	/// Knocks the humanoid away from the blast. Horizontal speed gains 6 in the direction away from
	/// position, vertical speed is replaced by 12, and the jump state and animation start. Dead
	/// humanoids are ignored. At equal X, Sign gives 0 and there is no sideways push.
	/// </summary>
	public virtual void ExplosionTest(TSVector2 position)
	{
		if (IsDead ==  true) 
		{
			return;
		}
		TrueSync.FP yForce = 12;
		TrueSync.FP xForce = 6 * TSMath.Sign(Body.Position.X - position.X);
		IsJumping = true;
		IsJumped = false;
		ApplyJumpForce(false);
		ShowJumpingAnimation();
		JumpTime = 10;
		Body.LinearVelocity = new TSVector2(Body.LinearVelocity.X + xForce, yForce);

	}

	public virtual void PlayGetHitAnimation(bool hitFromLeft, GetHitType hitType)
	{   
	}

	public virtual void MakeFace(FaceTypes faceType)
	{  
	}

	/// <summary>
	/// A stun cannot restart while one is active or time remains. Otherwise it sets 120 ticks of
	/// stun, shows the three stars at full scale and makes the stunned face.
	/// </summary>
	public virtual void stunActor(StunReasons stunReason)
	{
		if (IsDead || IsStunned || stunTimeRemaining > 0)
		{
			return;
		}

		stunTimeRemaining = 120;
		IsStunned = true;
		stunSpriteContainer.gameObject.SetActive(true);
		_stunStar1.SetActive(true);
		_stunStar2.SetActive(true);
		_stunStar3.SetActive(true);
		ZCUtility.SetScale(_stunStar1, 1);
		ZCUtility.SetScale(_stunStar2, 1);
		ZCUtility.SetScale(_stunStar3, 1);

		MakeFace(FaceTypes.kFaceType_stunned);
	}

	/// <summary>
	/// The stars disappear one at a time as the stun runs out. The third shrinks by 0.05 per call
	/// below 75, the second below 50 and the first below 20. Each is hidden once its scale is at or
	/// below 0.1.
	/// </summary>
	public void updateStunned()
	{
		if (stunTimeRemaining < 75)
		{
			if (ZCUtility.GetScaleX(_stunStar3) > 0.1f)
			{
				ZCUtility.SetScale(_stunStar3, ZCUtility.GetScaleX(_stunStar3) - 0.05f);
			}
			else
			{
				_stunStar3.SetActive(false);
			}
		}

		if (stunTimeRemaining < 50)
		{
			if (ZCUtility.GetScaleX(_stunStar2) > 0.1f)
			{
				ZCUtility.SetScale(_stunStar2, ZCUtility.GetScaleX(_stunStar2) - 0.05f);
			}
			else
			{
				_stunStar2.SetActive(false);
			}
		}

		if (stunTimeRemaining < 20)
		{
			if (ZCUtility.GetScaleX(_stunStar1) > 0.1f)
			{
				ZCUtility.SetScale(_stunStar1, ZCUtility.GetScaleX(_stunStar1) - 0.05f);
			}
			else
			{
				_stunStar1.SetActive(false);
			}
		}

		// The stars orbit on an ellipse with radii 20 across and 10 high, driven by the remaining
		// stun time, each at its own fixed phase offset.
		float angle = stunTimeRemaining * 0.1f;

		float radius = 20;
		float heightRadius = 10;

		ZCUtility.SetPosition(_stunStar1, new UnityEngine.Vector2((float)(System.Math.Cos((double)(angle + 2.094395160675049F)) * radius), Mathf.Sin((float)(angle + 2.094395160675049F)) * heightRadius));
		ZCUtility.SetPosition(_stunStar2, new UnityEngine.Vector2((float)(System.Math.Cos((double)(angle + 4.188790321350098F)) * radius), Mathf.Sin((float)(angle + 4.188790321350098F)) * heightRadius));
		ZCUtility.SetPosition(_stunStar3, new UnityEngine.Vector2((float)(System.Math.Cos((double)(angle + 0)) * radius), Mathf.Sin((float)(angle + 0)) * heightRadius));
	}

	/// <summary>
	/// x comes from the transform. y comes from the physics body, converted to pixels, plus the
	/// feet end offset and 3.
	/// </summary>
	public virtual Vector2 GetFootPositionForSound()
	{
		float x = ZCUtility.GetPositionX(this);
		TSVector2 bodyPosition = Body.Position;
		float y = bodyPosition.Y.AsFloat() * ZCPhysicHelper.PTM_RATIO + physicComponent.feetEndingPosition + 3;

		return new UnityEngine.Vector2(x, y);
	}

	protected bool leftLegHasMadeSound = false;
	protected bool rightLegHasMadeSound = false;
	
	public virtual void PlayFootStepSound(Vector3 position, bool isLeftFoot)
	{
	}

	/// <summary>
	/// Both collision-filter changes are handed to the physic component.
	/// </summary>
	public virtual void SetPlayerOnlyHitGround()
	{
		physicComponent.SetFixtureOnlyHitGround();
	}

	public virtual void ResumePlayerCategory()
	{
		physicComponent.ResumeFixtureToNormal();
	}

	/// <summary>
	/// Clears the enable flag and disables every part body; the enable method below reverses this.
	/// </summary>
	public virtual void SetPlayerBodyDisable(){
		BodyEnable = false;
		for(int idx=0;idx<this.bodyParts.Count;idx++){
			bodyParts[idx].PartBody.Enabled = false;
		}
	}
	public virtual void SetPlayerBodyEnable(){
		BodyEnable = true;
		for(int idx=0;idx<this.bodyParts.Count;idx++){
			bodyParts[idx].PartBody.Enabled = true;
		}
	}
	public bool BodyEnable = true;
}
