/*
 * Drives a 2D humanoid rig's procedural animation: four limb IK solvers follow AnimationPoint
 * targets, and a set of additive float offsets bob, tilt and squash the body. Callers set things
 * up with Init. Each frame, UpdateMovementSpeed switches between an idle reset and the walk cycle.
 * Then update ticks the animation points and IK solvers, places the root and upper body container,
 * and applies rotation, scale and the antenna springs. Jump, mid-air and landing reactions are
 * built as tagged ZCUtility tween actions that first stop the tags they compete with and write
 * back through SetValueByKey, and CreateCoroutineWithAnimation turns ZCAnimation data trees into
 * the same kind of actions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class HumanoidAnimation : MonoBehaviour
{
	/// <summary>
	/// Switch read by most animation methods; when it is false they return early
	/// (PlayAnimationWithAnimationName returns false) and leave the current pose untouched.
	/// </summary>
	private bool showAnimation = true;
	
	#region IKSystems

	/// <summary>
	/// Rotated, y-scaled and moved by update and UpdateUpperBodyRotationAndScale, which use it
	/// without a null check, so it must be assigned before the first update.
	/// </summary>
	[SerializeField]
	public Transform upperBodyContainer;

	[SerializeField]
	public Transform upperBodyContainerBack;

	/// <summary>
	/// These solver fields may be left empty in the Inspector, because the
	/// ArmIK1/ArmIK2/LegIK1/LegIK2 properties create them on demand; update, UpdateArmAnimation and
	/// RemoveLimbIKs read the fields directly instead.
	/// </summary>
	[SerializeField]
	protected IKSystem armIK1;

	[SerializeField]
	protected IKSystem armIK2;

	[SerializeField]
	protected IKSystem legIK1;

	[SerializeField]
	protected IKSystem legIK2;

	#endregion
	
	#region IK Targets
	/// <summary>
	/// Swim and climb targets are optional for InitAnimationParameter, which binds only the ones
	/// that exist to a solver.
	/// </summary>
	[HideInInspector]
	public AnimationPoint	legSwimTarget1;
	[HideInInspector]
	public AnimationPoint	legSwimTarget2;
	[HideInInspector]
	public AnimationPoint	armSwimTarget1;
	[HideInInspector]
	public AnimationPoint	armSwimTarget2;
	
	
	/// <summary>
	/// The leg walk pair is required, since InitAnimationParameter, the jump and landing tweens and
	/// UpdateMovementSpeed use it without a null check; the arm walk pair is used only when unarmed
	/// and both are set.
	/// </summary>
	public AnimationPoint	legWalkTarget1;
	public AnimationPoint	legWalkTarget2;
	public AnimationPoint	armWalkTarget1;
	public AnimationPoint	armWalkTarget2;
	
	[HideInInspector]
	public AnimationPoint	legClimbTarget1;
	[HideInInspector]
	public AnimationPoint	legClimbTarget2;
	[HideInInspector]
	public AnimationPoint	armClimbTarget1;
	[HideInInspector]
	public AnimationPoint	armClimbTarget2;
	#endregion
	
	public Dictionary<string, ZCAnimation> _AnimationsDic = new Dictionary<string, ZCAnimation>();
	
	
	/// <summary>
	/// Lazily adds an IKSystem to this GameObject when the field is empty; Unity's null comparison
	/// also matches destroyed components, so reading it after RemoveLimbIKs adds a fresh solver.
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
	
	/// <summary>
	/// The static idle field below is initialised before any instance exists, so this per-instance
	/// table starts with one idle entry.
	/// </summary>
	[HideInInspector]
	public Dictionary<string, HumanoidAnimationClipData> AnimationData = new Dictionary<string, HumanoidAnimationClipData>()
	{ 
		{"idle", idle}
	};
	
	
	/// <summary>
	/// Idle clip data: each arm key maps to two entries, one naming an arm walk clip and one with
	/// an empty name, both built with the same number.
	/// </summary>
	private static HumanoidAnimationClipData idle = new HumanoidAnimationClipData(new Dictionary<string, List<HumanoidComponentAnimationData>>()
	                                                                              {
	    {"Arm1", new List<HumanoidComponentAnimationData>() {new HumanoidComponentAnimationData("ArmWalk1", 5), new HumanoidComponentAnimationData(string.Empty, 5)}},
	    {"Arm2", new List<HumanoidComponentAnimationData>() {new HumanoidComponentAnimationData("ArmWalk2", 5), new HumanoidComponentAnimationData(string.Empty, 5)}}
	});
	
	/// <summary>
	/// Swapped through EquipFashion so the old fashion is detached before the new one attaches.
	/// </summary>
	public Fashion CurFashion;
	
	#region Humanoid Parts
	[HideInInspector]
	[SerializeField]
	public Transform head, shoulder2, arm2, leg1, foot1, footTip1, leg2, foot2, footTip2, torso, shoulder1, arm1, weaponToThrow;
	#endregion
	
	/// <summary>
	/// Subtracted from the upper body's y scale in UpdateUpperBodyRotationAndScale; an offset of
	/// 0.1 gives a y scale of 0.9.
	/// </summary>
	protected float upperBodyScaleOffset					= 0;
	protected float upperBodyScaleOffsetFromBallTransform	= 0;
	
	/// <summary>
	/// Additive rotation sources in degrees; UpdateUpperBodyRotationAndScale sums all eight and
	/// clamps the total to ±25, so several can act at once without over-tilting.
	/// </summary>
	protected float upperBodyRotationFromWalking 		= 0;
	protected float upperBodyRotationFromJetpack 		= 0;
	protected float upperBodyRotationFromHit			= 0;
	protected float upperBodyRotationFromStun			= 0;
	protected float upperBodyRotationFromEating 		= 0;
	protected float upperBodyRotationFromShooting		= 0;
	protected float upperBodyRotationFromMeleeAttack	= 0;
	protected float upperBodyRotationFromAiming			= 0;
	
	
	
	protected float humanoidDefaultHeight	= 0;
	protected float heightRatioTarget		= 0;
	protected float currentHeightRatio		= 0;
	
	protected float groundRisePose = 0;
	
	#region Adjust Offset
	
	/// <summary>
	/// Vertical body offsets summed into SpriteOffsetY; the running one follows the walk phase, the
	/// jumping/landing one is tweened by ShowJumpingAnimation and ShowLandingAnimation.
	/// </summary>
	protected float _spriteOffsetYFromRunning = 0;
	protected float _spriteOffsetYFromJumpingAndLanding = 0;
	protected float _spriteOffsetYFromBodyHeight = 0;
	
	protected float spriteOffsetYFromRunning 
	{
		get{ return _spriteOffsetYFromRunning; }
		set{ _spriteOffsetYFromRunning = value; }
	}
	protected float spriteOffsetYFromJumpingAndLanding 
	{
		get{ return _spriteOffsetYFromJumpingAndLanding; }
		set{ _spriteOffsetYFromJumpingAndLanding = value; }
	}
	protected float spriteOffsetYFromBodyHeight 
	{
		get{ return _spriteOffsetYFromBodyHeight; }
		set{ _spriteOffsetYFromBodyHeight = value; }
	}
	
	
	public float torsoHeight = 0;
	
	/// <summary>
	/// Applied to both the root and upper body y in update; for example body 0, running 5.5 and
	/// landing -8 give -2.5.
	/// </summary>
	public float SpriteOffsetY
	{
		get
		{
			float torsoOffset = 1;
			return (spriteOffsetYFromBodyHeight + spriteOffsetYFromRunning + spriteOffsetYFromJumpingAndLanding) * torsoOffset;
		}
	}
	
	/// <summary>
	/// Rest positions of the leg walk targets, captured in InitAnimationParameter and used as goals
	/// by TweenLegsToDefaultPosition.
	/// </summary>
	[SerializeField]
	protected Vector3	leg1DefaultPosition		= Vector3.zero;	// in local position
	
	protected Vector3	leg2DefaultPosition		= Vector3.zero;	// in local position
	/// <summary>
	/// legOffsetYFromLanding is tweened from 0 up to legOffsetYFromLandingMax × ratio and back
	/// during landing; UpdateLegAnimation adds it and legOffsetYFromJetpack to both leg IK targets'
	/// y.
	/// </summary>
	protected float legOffsetYFromLandingMax 	= 0;
	protected float legOffsetYFromLanding 		= 0;
	protected float legOffsetYFromJetpack 		= 0;
	
	#endregion
	
	/// <summary>
	/// True once the idle reset in UpdateMovementSpeed has run, so the reset tweens start once per
	/// stop and the phase resync runs once per restart.
	/// </summary>
	protected bool walkingAnimationReset = false;
	
	[HideInInspector]
	public float stunTimeRemaining = 0;
	
	/// <summary>
	/// Arm attack target coordinates, written through SetValueByKey tweens and read back by
	/// GetValueByParameter.
	/// </summary>
	protected float _arm1AttackTargetX = 0;
	protected float _arm1AttackTargetY = 0;
	protected float _arm2AttackTargetX = 0;
	protected float _arm2AttackTargetY = 0;
	
	public Vector2			shoulderDefaultPosition		= Vector2.zero;
	public Vector2			torsoDefaultPosition		= Vector2.zero;
	
	[HideInInspector]
	public float scaleRatio = 1;
	
	public float visibilityCheckOffsetY = 0;
	
	/// <summary>
	/// Latch that lets RemoveLimbIKs run its teardown once.
	/// </summary>
	protected bool limbIKsRemoved = false;
	
	public Transform bindingTrans;
	
	/// <summary>
	/// Base placement for the root; update adds SpriteOffsetY to Position.y for both root and
	/// container, and the container takes its x from upperBodyContainerPosition.
	/// </summary>
	private Vector2 Position = Vector2.zero;
	
	private Vector2 upperBodyContainerPosition = Vector2.zero;
	
	protected void Awake()
	{
	}

	public bool IsJumped{ get; set; }
	
	public bool IsJumping{ get; set; }
	
	[HideInInspector]
	public bool landingAnimationPlaying;
	
	public bool IsBodySwitchedToRagdoll { get; set; }
	
	public bool IsOnAir{ get; set; }
	
	protected AnimationControllerInMainUI currentAnimationController;
	/// <summary>
	/// Found lazily with GetComponent on this GameObject, so an AnimationControllerInMainUI must
	/// sit on the same object before any named animation is played or stopped.
	/// </summary>
	protected AnimationControllerInMainUI CurrentAnimationController 
	{
		get
		{
			if(currentAnimationController == null)
			{
				currentAnimationController = gameObject.GetComponent<AnimationControllerInMainUI>();
			}
			return currentAnimationController;
		}
	}
	
	

	/// <summary>
	/// Antenna balls are spring-animated, and the lines rotated and stretched toward them, in
	/// UpdateCharacterPreference, which runs only while alienAntennaBallRight is active.
	/// </summary>
	[SerializeField]
	public Transform alienAntennaBallRight;
	[SerializeField]
	public Transform alienAntennaBallLeft;
	[SerializeField]
	public Transform alienAntennaLineRight;
	[SerializeField]
	public Transform alienAntennaLineLeft;
	
	[SerializeField]
	public Transform alienGunBelt;
	[SerializeField]
	public Transform jetpack;
	[SerializeField]
	public Transform jetpackFlame;
	
	protected float scaleRatioFromTurning;
	public bool useLegUpdate;
	public bool useArmUpdate;
	
	/// <summary>
	/// Points ticked by update in list order; CreateCoroutineWithAnimation appends waypoint targets
	/// without duplicates. The list must exist before update runs.
	/// </summary>
	public List<AnimationPoint> _AnimationPoints;
	
	#region Initialization
	/// <summary>
	/// Reads the leg walk defaults before any null check, so both leg walk targets must be set.
	/// Each existing target is bound to its limb's solver through the lazy properties, which
	/// creates any missing IKSystem, and the final call starts the legs moving to rest.
	/// </summary>
	public virtual void InitAnimationParameter()
	{
		leg1DefaultPosition 	= legWalkTarget1.GetDefaultPosition();
		leg2DefaultPosition 	= legWalkTarget2.GetDefaultPosition();
		
		// assign IK systems to animation points
		if(legSwimTarget1 != null)
		{
			legSwimTarget1.currentIK = LegIK1;
		}
		if(legSwimTarget2 != null)
		{
			legSwimTarget2.currentIK = LegIK2;
		}
		if(armSwimTarget1 != null)
		{
			armSwimTarget1.currentIK = ArmIK1;
		}
		if(armSwimTarget2 != null)
		{
			armSwimTarget2.currentIK = ArmIK2;
		}
		
		
		if(legWalkTarget1 != null)
		{
			legWalkTarget1.currentIK = LegIK1;
		}
		if(legWalkTarget2 != null)
		{
			legWalkTarget2.currentIK = LegIK2;
		}
		if(armWalkTarget1 != null)
		{
			armWalkTarget1.currentIK = ArmIK1;
		}
		if(armWalkTarget2 != null)
		{
			armWalkTarget2.currentIK = ArmIK2;
		}
		
		
		if(legClimbTarget1 != null)
		{
			legClimbTarget1.currentIK = LegIK1;
		}
		
		if(legClimbTarget2 != null)
		{
			legClimbTarget2.currentIK = LegIK2;
		}
		
		if(armClimbTarget1 != null)
		{
			armClimbTarget1.currentIK = ArmIK1;
		}
		
		if(armClimbTarget2 != null)
		{
			armClimbTarget2.currentIK = ArmIK2;
		}

		TweenLegsToDefaultPosition();
		
	}
	
	/// <summary>
	/// Resets scale and height ratios, then binds IK; the antenna rest positions are sampled from
	/// the transforms' current positions, so call this while the antennas are in their rest pose.
	/// </summary>
	public void Init()
	{
		scaleRatio 				= 1;
		heightRatioTarget 		= 1;
		currentHeightRatio 		= 1;
		humanoidDefaultHeight 	= 70;
		
		InitAnimationParameter();
		
		// Names cross here: the left default comes from the right ball transform and vice versa,
		// and UpdateCharacterPreference also pairs the left default and speed with the right
		// transform, so change both places together.
		alienAntennaBallLeftDefaultPosition = ZCUtility.GetPosition(alienAntennaBallRight);
		alienAntennaBallRightDefaultPosition = ZCUtility.GetPosition(alienAntennaBallLeft);
	}
	
	#endregion
	#region Tween functions
	/// <summary>
	/// Setter callback given to CreateTweenFloat: each step passes a field name and the current
	/// value. Only the keys listed here are written; any other name, including ControlableParameter
	/// names missing from this switch, falls to default and leaves every field unchanged.
	/// </summary>
	protected void SetValueByKey(string key, float value)
	{
		switch(key)
		{
		case "upperBodyRotationFromEating":
			upperBodyRotationFromEating = value;
			break;
		case "spriteOffsetYFromRunning":
			spriteOffsetYFromRunning = value;
			break;
		case "currentHeightRatio":
			break;
		case "spriteOffsetYFromJumpingAndLanding":
			spriteOffsetYFromJumpingAndLanding = value;
			break;
		case "upperBodyScaleOffset":
			upperBodyScaleOffset = value;
			break;
		case "upperBodyRotationFromMeleeAttack":
			upperBodyRotationFromMeleeAttack = value;
			break;
		case "legOffsetYFromLanding":
			legOffsetYFromLanding = value;
			break;
		case "upperBodyRotationFromHit":
			upperBodyRotationFromHit = value;
			break;
		case "_arm1AttackTargetX":
			_arm1AttackTargetX = value;
			break;
		case "_arm1AttackTargetY":
			_arm1AttackTargetY = value;
			break;
		case "_arm2AttackTargetX":
			_arm2AttackTargetX = value;
			break;
		case "_arm2AttackTargetY":
			_arm2AttackTargetY = value;
			break;
		default:
			break;
		}
	}
	#endregion
	
	/// <summary>
	/// Per-frame order matters: animation points move their targets, IK solvers chase those
	/// targets, the body is placed and tilted from the offsets, and last the antenna springs react.
	/// Solvers are tested through Unity's bool conversion on the fields, so absent or destroyed
	/// ones are skipped rather than recreated.
	/// </summary>
	public void update(float deltaTime)
	{
		for(int i = 0; i < _AnimationPoints.Count; i++)
		{
			_AnimationPoints[i].update(deltaTime);
		}
		
		if(armIK1)
		{
			armIK1.update(deltaTime);
		}
		if(armIK2)
		{
			armIK2.update(deltaTime);
		}
		if(legIK1)
		{
			legIK1.update(deltaTime);	
		}
		if(legIK2)
		{
			legIK2.update(deltaTime);	
		}
		
		
		
		// Root and upper body container get the same y, so SpriteOffsetY moves them together.
		ZCUtility.SetPosition(transform, Position.x, Position.y + SpriteOffsetY);
		ZCUtility.SetPosition(upperBodyContainer, upperBodyContainerPosition.x,Position.y + SpriteOffsetY);
		
		
		UpdateUpperBodyRotationAndScale();
		// An updateRatio of 1 leaves the antenna spring constants unchanged.
		UpdateCharacterPreference(1);
	}

	public float movementSpeed = 0;	// -10 ~ +10
	[HideInInspector]
	public bool unarmed = false;
	public float tranquilizerRatio = 1.0f;
	
	[HideInInspector]
	public float defaultArmIKSmoothingRation = 0.1f;
	protected float oldMovementSpeed = 0;
	
	protected Vector2 alienAntennaBallLeftSpeed = Vector2.zero;
	protected Vector2 alienAntennaBallLeftDefaultPosition = Vector2.zero;
	protected Vector2 alienAntennaBallRightSpeed = Vector2.zero;
	protected Vector2 alienAntennaBallRightDefaultPosition = Vector2.zero;
	
	/// <summary>
	/// Speeds below 1 in magnitude take the idle branch, which lets the walk tilt decay and, once
	/// per stop, eases the legs back to rest; other speeds cycle the legs at a rate scaled from
	/// movementSpeed. The unclamped speed is kept in oldMovementSpeed for ShowLandingAnimation.
	/// </summary>
	public void UpdateMovementSpeed(float speed)
	{
		float maxClipSpeed = 1f;
		movementSpeed = speed;
		oldMovementSpeed = movementSpeed;
		// Armed arms get the default smoothing on every call; when unarmed the ratio is left as it
		// is.
		if(!unarmed)
		{
			ArmIK1.smoothingRatio		= defaultArmIKSmoothingRation;
			ArmIK2.smoothingRatio		= defaultArmIKSmoothingRation;
		}
		
		if(Mathf.Abs(movementSpeed) < 1)
		{
			// Decays on each idle call rather than snapping: 4 becomes 2.8, then 1.96.
			upperBodyRotationFromWalking = upperBodyRotationFromWalking * 0.7f;
			if(!walkingAnimationReset)
			{
				CoroutineUtility.StartCoroutine(true, this, ZCUtility.CreateTweenFloat(this, true, 
				                                             "spriteOffsetYFromRunning", 
				                                              spriteOffsetYFromRunning, 
				                                              0, 0.1f, SetValueByKey, EaseType.normal));
				// Idle legs get 0.2 smoothing and walking legs 0.8, both tweened over 0.2 seconds.
				LegIK1.TweenSmoothingRatio(0.2f, 0.2f);
				LegIK2.TweenSmoothingRatio(0.2f, 0.2f);
				
				legWalkTarget1.StopAnimation();
				legWalkTarget2.StopAnimation();
				
				TweenLegsToDefaultPosition();
				
				// Unarmed arms drift to (3, -5) over 0.2 seconds, the same goal for both.
				if(unarmed && armWalkTarget1 != null && armWalkTarget2 != null)
				{
					IEnumerator a = ZCUtility.CreateMoveToAction(this, true, armWalkTarget1.transform, new Vector2(3, -5) , 0.2f, EaseType.normal);
					IEnumerator b = ZCUtility.CreateMoveToAction(this, true, armWalkTarget2.transform, new Vector2(3, -5) , 0.2f, EaseType.normal);

					
					ZCUtility.StartAction(this, true, a, null);
					ZCUtility.StartAction(this, true, b, null);
				}
				walkingAnimationReset = true;
			}
		}
		else
		{
			if(walkingAnimationReset)
			{
				LegIK1.TweenSmoothingRatio(0.8f, 0.2f);
				LegIK2.TweenSmoothingRatio(0.8f, 0.2f);
				
				legWalkTarget1.KillTweenToPhase();
				legWalkTarget2.KillTweenToPhase();
				
				// Restarting from phases 0 and 0.5 keeps the two legs half a cycle apart.
				legWalkTarget1.UpdatePhaseTo(0);
				legWalkTarget2.UpdatePhaseTo(0.5f);
				
				walkingAnimationReset = false;
			}
			
			// animation update (walk or jump animation)
			float maximumMovementSpeed = 10;
			
			// Clamps to ±10; for example 25 becomes 10.
			if(movementSpeed > maximumMovementSpeed)
			{
				movementSpeed = maximumMovementSpeed;	
			}
			else if(movementSpeed < -maximumMovementSpeed)
			{
				movementSpeed = -maximumMovementSpeed;
			}
				
			float valueMultiplier = 1;
			
			// animation speed
			if(valueMultiplier > 1)
			{
				valueMultiplier = 1;
			}
			
			float ikTargetMultiplier = valueMultiplier;

			// While a landing dip is active the leg swing shrinks: with max 9 and current offset
			// 4.5 the multiplier is 0.5 + 0.5 × (4.5 / 9) = 0.75, and at the full 9 it is 0.5.
			if(legOffsetYFromLanding > 0)
			{
				ikTargetMultiplier *= 0.5f + 0.5f * ((legOffsetYFromLandingMax - legOffsetYFromLanding) / legOffsetYFromLandingMax);
			}
			legWalkTarget1.valueMultiplier = ikTargetMultiplier;
			legWalkTarget2.valueMultiplier = ikTargetMultiplier;
			
			// At the clamped maximum of 10 this gives 10 / 190 ≈ 0.053; the legs then get that
			// times tranquilizerRatio divided by Time.deltaTime.
			float animationSpeedRatio = Mathf.Abs(movementSpeed / 190);
			
			
			animationSpeedRatio *= maxClipSpeed;
			
			// The named clips start only when the first leg target is not playing, so repeated
			// calls do not restart them.
			if(!legWalkTarget1.isPlaying)
			{
				PlayAnimationWithAnimationName("LegWalk1");
				PlayAnimationWithAnimationName("LegWalk2");
			}
			
			legWalkTarget1.SetSpeedRatio((animationSpeedRatio * tranquilizerRatio) / Time.deltaTime);
			legWalkTarget2.SetSpeedRatio((animationSpeedRatio * tranquilizerRatio) / Time.deltaTime);
		
			if(unarmed && armWalkTarget1 != null && armWalkTarget2 != null)
			{
				
				armWalkTarget1.valueMultiplier = valueMultiplier;
				armWalkTarget2.valueMultiplier = valueMultiplier;
				
				armWalkTarget1.UpdateAnimation(animationSpeedRatio);
				armWalkTarget2.UpdateAnimation(animationSpeedRatio);
			}
			// Swim arm targets animate whenever both exist, armed or not.
			if(armSwimTarget1 && armSwimTarget2)
			{
				armSwimTarget1.valueMultiplier = valueMultiplier;
				armSwimTarget2.valueMultiplier = valueMultiplier;
				
				armSwimTarget1.UpdateAnimation(animationSpeedRatio);
				armSwimTarget2.UpdateAnimation(animationSpeedRatio);
			}
			
			// body offset
			spriteOffsetYFromRunning = valueMultiplier * 5.5f * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * 2*Mathf.PI));
			upperBodyRotationFromWalking = valueMultiplier * 4 * Mathf.Sin(legWalkTarget1.phase * (4*Mathf.PI));
		}
		
		// In both branches, unarmed arm IK targets are copied from the arm walk targets' positions
		// on each call.
		if(unarmed && armWalkTarget1 != null && armWalkTarget2 != null)
		{
			armIK1.targetPoint = new Vector2(ZCUtility.GetPosition(armWalkTarget1).x, 
			                                 ZCUtility.GetPosition(armWalkTarget1).y);
			armIK2.targetPoint = new Vector2(ZCUtility.GetPosition(armWalkTarget2).x, 
			                                 ZCUtility.GetPosition(armWalkTarget2).y);
		}
}
	
	
	/// <summary>
	/// Same bob as the walking branch, scaled by ratio: ratio 0.5 at phase 0.25 gives 2.75.
	/// </summary>
	public void PlayWalkAnimation(float ratio)
	{
		spriteOffsetYFromRunning = ratio * 5.5f * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * 2*Mathf.PI));
	}
	
	public void PlayAnimation(string name)
	{
	}
	
	/// <summary>
	/// Stops jump and mid-air leg actions first so they stop moving the same targets, then moves
	/// both leg walk targets to the rest positions from InitAnimationParameter over 0.15 seconds.
	/// </summary>
	protected void TweenLegsToDefaultPosition()
	{
		if(!showAnimation)
		{
			return;
		}
		
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_LEG);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_MID_AIR_LEG);
		
		IEnumerator a = ZCUtility.CreateMoveToAction(this, true, legWalkTarget1.transform, (Vector2)leg1DefaultPosition, 0.15f, EaseType.normal);
		IEnumerator b = ZCUtility.CreateMoveToAction(this, true, legWalkTarget2.transform, (Vector2)leg2DefaultPosition, 0.15f, EaseType.normal); 
		
		ZCUtility.StartAction(this, true, a, null);
		ZCUtility.StartAction(this, true, b, null);
	}
	
	/// <summary>
	/// Pins both arm IK targets at (0, -4) when useArmUpdate is set; it reads the fields directly,
	/// so both solvers must exist.
	/// </summary>
	private void UpdateArmAnimation()
	{
		if(!showAnimation)
		{
			return;
		}
		
		if(!useArmUpdate)
		{
			return;
		}
		
		armIK1.targetPoint = new Vector2(0, -4);
		armIK2.targetPoint = new Vector2(0, -4);
	}
	
	/// <summary>
	/// Feeds the leg IK solvers from the leg walk targets raised by the landing and jetpack
	/// offsets; for example a target y of -30 with a landing offset of 9 gives -21.
	/// </summary>
	public void UpdateLegAnimation()
	{
		if(!showAnimation)
		{
			return;
		}
		
		if(!useLegUpdate)
		{
			return;
		}
		LegIK1.targetPoint = new Vector2(
		                                 ZCUtility.GetPosition (legWalkTarget1).x,
		                                 ZCUtility.GetPosition (legWalkTarget1).y + legOffsetYFromLanding + legOffsetYFromJetpack
		);
		LegIK2.targetPoint = new Vector2(
		                                 ZCUtility.GetPosition (legWalkTarget2).x,
		                                 ZCUtility.GetPosition (legWalkTarget2).y + legOffsetYFromLanding + legOffsetYFromJetpack
		);
		
		// During a landing dip each foot tip turns halfway toward 90 minus its foot's rotation per
		// call: with the foot at 10 and the tip at 0 the tip goes to 40, then 60.
		if(legOffsetYFromLanding > 0)
		{
			if(footTip1)
			{
				ZCUtility.SetRotation(footTip1, 
				                  ZCUtility.GetRotation(footTip1) + 
				                   (-ZCUtility.GetRotation(foot1) + 90 - ZCUtility.GetRotation(footTip1)) * 0.5f
				);
				
				
				ZCUtility.SetRotation(footTip2, 
				                  ZCUtility.GetRotation(footTip2) + 
				                   (-ZCUtility.GetRotation(foot2) + 90 - ZCUtility.GetRotation(footTip2)) * 0.5f
				);
			}
		}
	}
	
	/// <summary>
	/// Sums all rotation sources, clamps the total to ±25 degrees (sources of 20 and 10 give 25),
	/// and sets the y scale to 1 minus both scale offsets while keeping the container's x scale.
	/// </summary>
	public void UpdateUpperBodyRotationAndScale()
	{
		if(!showAnimation)
		{
			return;
		}
		upperBodyRotationFromStun = Mathf.Sin(stunTimeRemaining * 0.08f) * 15f;
		
		float upperBodyRotation = upperBodyRotationFromStun + upperBodyRotationFromHit + 
		upperBodyRotationFromJetpack +
		upperBodyRotationFromWalking + 
		upperBodyRotationFromShooting + 
		upperBodyRotationFromMeleeAttack + 
		upperBodyRotationFromAiming +
		upperBodyRotationFromEating;
		
		if(upperBodyRotation > 25)
		{
			upperBodyRotation = 25;
		}
		if(upperBodyRotation < -25)
		{
			upperBodyRotation = -25;
		}
		
		ZCUtility.SetScale(upperBodyContainer, 
		                   new Vector2(upperBodyContainer.localScale.x, 
		            (1 - upperBodyScaleOffset
		            - upperBodyScaleOffsetFromBallTransform)
		                               ));
		
		
		ZCUtility.SetRotation(upperBodyContainer,upperBodyRotation);
	}
	#region CreateAnimationsFromZCAnimation
	
	/// <summary>
	/// Maps data-driven body parts to transforms; Head and any unlisted part give null. Arm targets
	/// resolve to the swim targets here, while GetAnimationPointByLimb resolves arms to the walk
	/// targets.
	/// </summary>
	public virtual Transform GetBodyPartTransform(BodyPart part)
	{
		switch(part)
		{
		case BodyPart.Head:
			return null;
		case BodyPart.Torse:
			return torso.transform;
		case BodyPart.ArmTarget1:
			return armSwimTarget1.transform;
		case BodyPart.ArmTarget2:
			return armSwimTarget2.transform;
		case BodyPart.LegTarget1:
			return legWalkTarget1.transform;
		case BodyPart.LegTarget2:
			return legWalkTarget2.transform;
		}
		return null;
	}
	
	/// <summary>
	/// Recursively turns a ZCAnimation tree into an IEnumerator action; Sequence and Spawn build
	/// their children first, in array order. Each case casts with as, so the object's class must
	/// match its animationType, and unknown types return null.
	/// </summary>
	public virtual IEnumerator CreateCoroutineWithAnimation(ZCAnimation zcAnimation)
	{ 
		switch(zcAnimation.animationType)
		{
		case AnimationType.WayPoint:
			ZCAnimationWayPoint it2 = zcAnimation as ZCAnimationWayPoint;
			
			AnimationPoint ap = null;
			
			switch(it2.limbs)
			{
			case Limbs.Arm1:
				ap = armWalkTarget1;
				break;
			case Limbs.Arm2:
				ap = armWalkTarget2;
				break;
			case Limbs.Leg1:
				ap = legWalkTarget1;
				break;
			case Limbs.Leg2:
				ap = legWalkTarget2;
				break;
			default:
				break;
			}
			
			// Registers the waypoint's target so update ticks it, and Contains keeps a target from
			// being ticked twice. A limb with no mapping leaves ap null and nothing is added.
			if(ap != null && !_AnimationPoints.Contains(ap))
			{
				_AnimationPoints.Add(ap);
			}
			
			return ZCUtility.CreateWayPoint(this, ap, it2);
		case AnimationType.MoveTo:
			ZCAnimationMoveTo it3 = zcAnimation as ZCAnimationMoveTo;
			
			Transform curTransform = GetBodyPartTransform(it3.currentBodyPart);
			
			// Starts either from wherever the part is now or from StartPosition.
			if(it3.StartFromCurrentPosition)
			{
				return ZCUtility.CreateMoveToAction(this, false, curTransform, it3.ToPosition, it3.duration, it3.easeType);
			}
			else
			{
				return ZCUtility.CreateMoveToAction(this, false, curTransform, it3.StartPosition, (Vector3)it3.ToPosition, it3.duration, it3.easeType);
			}
		case AnimationType.Sequence:
		{
			ZCAnimationSequence it4 = zcAnimation as ZCAnimationSequence;
			
			List<IEnumerator> temp = new List<IEnumerator>();
			for(int i = 0;  i < it4.animations.Length; i++)
			{
				temp.Add(CreateCoroutineWithAnimation(it4.animations[i]));
			}
			return ZCUtility.CreateSequenceAction(this, true, temp, it4.animationTag);
		}
		case AnimationType.Spawn:
		{
			ZCAnimationSpawn it5 = zcAnimation as ZCAnimationSpawn;
			
			List<IEnumerator> temp = new List<IEnumerator>();
			for(int i = 0;  i < it5.animations.Length; i++)
			{
				temp.Add(CreateCoroutineWithAnimation(it5.animations[i]));
			}
			// Spawn children always use the no-animation tag, while sequences keep their own
			// animationTag.
			return ZCUtility.CreateSpawnAction(this, true, temp, AnimationTags.ACTION_TAG_NO_ANIMATION);
		}
		case AnimationType.Delay:
			ZCAnimationDelay it9 = zcAnimation as ZCAnimationDelay;
			return ZCUtility.CreateDelayAction(this, true, it9.duration);
		case AnimationType.TweenFloat:
			ZCAnimationTweenFloat it10 = zcAnimation as ZCAnimationTweenFloat;
			
			// The enum member's name becomes the SetValueByKey key, so enum names and switch cases
			// must match exactly; startFromCurrentValue reads the live field through
			// GetValueByParameter.
			string k = System.Enum.GetName(typeof(ControlableParameter), it10.parameter);
			return ZCUtility.CreateTweenFloat(this, true, k, it10.startFromCurrentValue ? GetValueByParameter(it10.parameter) : it10.startValue, 
			                                  it10.toValue, it10.duration, SetValueByKey, it10.easeType);
		default:
			return null;
		}
	}
	
	/// <summary>
	/// Getter counterpart of SetValueByKey, used for tween start values; parameters not listed
	/// return 0.
	/// </summary>
	public float GetValueByParameter(ControlableParameter parameter)
	{
		switch(parameter)
		{
		case ControlableParameter.spriteOffsetYFromRunning:
			return spriteOffsetYFromRunning;
		case ControlableParameter.upperBodyScaleOffset:
			return upperBodyScaleOffset;
		case ControlableParameter.upperBodyScaleOffsetFromBallTransform:
			return upperBodyScaleOffsetFromBallTransform;
		case ControlableParameter.upperBodyRotationFromWalking:
			return upperBodyRotationFromWalking;
		case ControlableParameter.upperBodyRotationFromJetpack:
			return upperBodyRotationFromJetpack;
		case ControlableParameter.upperBodyRotationFromHit:
			return upperBodyRotationFromHit;
		case ControlableParameter.upperBodyRotationFromStun:
			return upperBodyRotationFromStun;
		case ControlableParameter.upperBodyRotationFromEating:
			return upperBodyRotationFromEating;
		case ControlableParameter.upperBodyRotationFromShooting:
			return upperBodyRotationFromShooting;
		case ControlableParameter.upperBodyRotationFromMeleeAttack:
			return upperBodyRotationFromMeleeAttack;
		case ControlableParameter.spriteOffsetYFromJumpingAndLanding:
			return spriteOffsetYFromJumpingAndLanding;
		case ControlableParameter._arm1AttackTargetX:
			return _arm1AttackTargetX;
		case ControlableParameter._arm1AttackTargetY:
			return _arm1AttackTargetY;
		case ControlableParameter._arm2AttackTargetX:
			return _arm2AttackTargetX;
		case ControlableParameter._arm2AttackTargetY:
			return _arm2AttackTargetY;
			
		}
		
		return 0;
	}
	
	#endregion
	
	/// <summary>
	/// Returns false without playing when showAnimation is off; otherwise it forwards to the
	/// controller with true as the second argument and returns its result.
	/// </summary>
	public bool PlayAnimationWithAnimationName(string animationName)
	{
		if(!showAnimation)
		{
			return false;
		}
		return CurrentAnimationController.PlayAnimationWithAnimationName(animationName, true);
	}
	
	public void StopAnimationWithAnimationName(string animationName)
	{
		CurrentAnimationController.StopAnimationWithAnimationName(animationName);
	}
	
	public void TryTuningActor()
	{
		return;
	}
	
	
	/// <summary>
	/// Stops every competing body, leg and run-reset action, forces leg smoothing to 1 and clears
	/// any landing leg offset, so the jump starts from a known state; then it starts leg, body,
	/// run-reset and upper-body tweens.
	/// </summary>
	public void ShowJumpingAnimation()
	{
		if(!showAnimation)
		{
			return;
		}
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_BODY);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_RUNNING_SPRITE_OFFSET_RESET);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_LANDING_BODY);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_LEG);
		
		// reset smoothRatio
		LegIK1.smoothingRatio = 1;
		LegIK2.smoothingRatio = 1;
		
		legOffsetYFromLanding = 0;
		float motionRatio = 0.5f;
		float upRatio = 0.1f;
		float downRatio = 0.3f;
		
		float upWaitingSeconds = 0.3f;
		
		float jumpingRoatateMotionRatio = 0.15f;
		
		float jumpingBodyMoveSpriteOffsetTargetY = 0;
		
		
		Vector2 legLeft;
		Vector2 legRight;
		
		Vector2 legLeftOrigin;
		Vector2 legRightOrigin;
		
		// With motionRatio 0.5 the left leg rises to rest + (-5.5, 10.5) and the right to rest +
		// (3, 10.5), and both later return to rest + (-1, 2).
		legLeft =		new Vector2(legWalkTarget1.GetDefaultPosition().x - 5f - 1f * motionRatio, 	legWalkTarget1.GetDefaultPosition().y + 12f - 3f * motionRatio);
		legLeftOrigin =	new Vector2(legWalkTarget1.GetDefaultPosition().x - 1f, 								legWalkTarget1.GetDefaultPosition().y + 2f);
		
		legRight =		new Vector2(legWalkTarget2.GetDefaultPosition().x + 5f - 4f * motionRatio, 	legWalkTarget2.GetDefaultPosition().y + 12f - 3f * motionRatio);
		legRightOrigin =new Vector2(legWalkTarget2.GetDefaultPosition().x - 1f, 							legWalkTarget2.GetDefaultPosition().y + 2f);
		
		// These override the earlier values: up takes 0.35 - 0.05 = 0.3 seconds, the wait is 0,
		// and the way down takes 0.45 seconds.
		upRatio 		= 0.35f - 0.1f * motionRatio;
		upWaitingSeconds= 0;
		downRatio 		= 0.45f;
		
		jumpingRoatateMotionRatio = 0.1f;
		jumpingBodyMoveSpriteOffsetTargetY = 0f;
		
		// tween legs
		
		IEnumerator legLeftAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
		          {
		              ZCUtility.CreateMoveToAction(this, false, legWalkTarget1.transform, legLeft,		upRatio,   EaseType.SineInOut),
		              ZCUtility.CreateDelayAction(this, false, upWaitingSeconds),
		              ZCUtility.CreateMoveToAction(this, false, legWalkTarget1.transform, legLeftOrigin, downRatio, EaseType.SineInOut)
		          }, AnimationTags.ACTION_TAG_JUMP_LEG);
		
		IEnumerator legRightAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
		          {
		              ZCUtility.CreateMoveToAction(this, false, legWalkTarget2.transform, legRight,		upRatio,   EaseType.SineInOut),
		              ZCUtility.CreateDelayAction(this, false, upWaitingSeconds),
		              ZCUtility.CreateMoveToAction(this, false, legWalkTarget2.transform, legRightOrigin, downRatio, EaseType.SineInOut)
		          }, AnimationTags.ACTION_TAG_JUMP_LEG);
		// tween body
		IEnumerator bodyUpMoveAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
		          {
		              ZCUtility.CreateTweenFloat(this, false, "spriteOffsetYFromJumpingAndLanding", 
		                                                    0, jumpingBodyMoveSpriteOffsetTargetY, 0.1f, SetValueByKey, EaseType.normal),
		              ZCUtility.CreateDelayAction(this, false, 0.05f),
		              ZCUtility.CreateTweenFloat(this, false, "spriteOffsetYFromJumpingAndLanding", 
		                                                jumpingBodyMoveSpriteOffsetTargetY, 0, 0.2f, SetValueByKey, EaseType.normal)
		          }, AnimationTags.ACTION_TAG_JUMP_BODY);
		
		// Eases any running bob from its current value to 0 in 0.1 seconds.
		IEnumerator walkingAnimationResetAction = ZCUtility.CreateTweenFloat(this, false, 
		                                                                   "spriteOffsetYFromRunning", 
		                                                                    spriteOffsetYFromRunning, 
		                                                                    0, 0.1f, SetValueByKey, EaseType.normal);
		ZCUtility.StartAction(this, false, AnimationTags.ACTION_TAG_RUNNING_SPRITE_OFFSET_RESET, 	walkingAnimationResetAction, null);
		
		ZCUtility.StartAction(this, false, AnimationTags.ACTION_TAG_JUMP_BODY, 	bodyUpMoveAction, null);
		
		ZCUtility.StartAction(this, false, AnimationTags.ACTION_TAG_JUMP_LEG, 	legLeftAction, null);
		ZCUtility.StartAction(this, false, AnimationTags.ACTION_TAG_JUMP_LEG, 	legRightAction, null);
		
		// UpperBody animation
		float delayTime 		= 0.3f;
		// upperBodyRotation here is 0.1 and is used as an upperBodyScaleOffset peak: the upper
		// body's y scale goes to 0.9 over 0.3 seconds and back to 1 over another 0.3.
		float upperBodyRotation = jumpingRoatateMotionRatio;
		
		IEnumerator upperBodyRotateInAir = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
		          {
		              ZCUtility.CreateTweenFloat(this, false, "upperBodyScaleOffset", upperBodyScaleOffset, upperBodyRotation, delayTime, SetValueByKey, EaseType.SineInOut),
		              ZCUtility.CreateTweenFloat(this, false, "upperBodyScaleOffset", upperBodyRotation, 0f, delayTime, SetValueByKey, EaseType.SineInOut)
		          }, AnimationTags.ACTION_TAG_JUMP_BODY);
		
		ZCUtility.StartAction(this, false, AnimationTags.ACTION_TAG_JUMP_BODY, 	upperBodyRotateInAir, null);
	}

	/// <summary>
	/// Stops jump and mid-air leg actions, then lifts both leg walk targets 2 units above rest over
	/// 0.15 seconds.
	/// </summary>
	public void ShowMidAirAnimation()
	{
		if(!showAnimation)
		{
			return;
		}
		
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_LEG);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_MID_AIR_LEG);
		IEnumerator a = ZCUtility.CreateMoveToAction(this, false, legWalkTarget1.transform, legWalkTarget1.GetDefaultPosition() +  new Vector2(0, 2f), 0.15f, EaseType.normal);
		IEnumerator b = ZCUtility.CreateMoveToAction(this, false, legWalkTarget2.transform, legWalkTarget2.GetDefaultPosition() +  new Vector2(0, 2f), 0.15f, EaseType.normal);
		
		ZCUtility.StartAction(this, false, AnimationTags.ACTION_TAG_MID_AIR_LEG, a, null);
		ZCUtility.StartAction(this, false, AnimationTags.ACTION_TAG_MID_AIR_LEG, b, null);
	}
	

	/// <summary>
	/// ratio scales every landing amplitude. The method stops all jump, mid-air and landing
	/// actions, builds three tween tracks (upper-body squash, body dip, leg offset), groups them
	/// into one spawn action under the landing tag, then eases the legs to rest.
	/// </summary>
	public void ShowLandingAnimation(float ratio)
	{
		if(!showAnimation)
		{
			return;
		}

		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_LANDING_BODY);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_BODY);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_JUMP_LEG);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_MID_AIR_LEG);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_LANDING_LEG);
		
		float motionRatio = 10;
		// body motion
		float downTime = 0.07f;
		float upTime = 0.2f;
		
		IEnumerator upperBodyRotateInAir = null;
		// The later assignments win: the leg dip max is 9, or 7 if the last speed passed to
		// UpdateMovementSpeed exceeded 0.5 in magnitude; motionRatio ends at 8, downTime at 0.04
		// and upTime at 0.23.
		legOffsetYFromLandingMax = 20;
		legOffsetYFromLandingMax = 9;
		if(Mathf.Abs(oldMovementSpeed) > 0.5f)
		{
			// if actor was moving, forSmoothity
			legOffsetYFromLandingMax = 7;
		}
		motionRatio = 8;
		downTime = 0.04f;
		upTime = 0.23f;

		// Squash: upperBodyScaleOffset goes to 0.1 × ratio over 0.2 seconds and back over 0.1, so
		// with ratio 1 the y scale dips to 0.9.
		upperBodyRotateInAir = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
			{
				ZCUtility.CreateTweenFloat(this, false, "upperBodyScaleOffset", upperBodyScaleOffset, 0.1f  									 * ratio, 0.2f, SetValueByKey, EaseType.normal),
				ZCUtility.CreateTweenFloat(this, false, "upperBodyScaleOffset", 0.1f * ratio, 0, 0.1f, SetValueByKey, EaseType.normal)
			}, AnimationTags.ACTION_TAG_LANDING_BODY);
		
		// With ratio 1 the body drops to -8 in 0.04 seconds and rises back to 0 in 0.23; the leg
		// offset mirrors it, rising to 9 (or 7) and returning, and UpdateLegAnimation and
		// UpdateMovementSpeed react while it is above 0.
		IEnumerator spriteOffsetMoveAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>
		      {
		          ZCUtility.CreateTweenFloat(this, false, "spriteOffsetYFromJumpingAndLanding", 0,   -motionRatio * ratio, downTime, SetValueByKey, EaseType.normal),
		          ZCUtility.CreateTweenFloat(this, false, "spriteOffsetYFromJumpingAndLanding", -motionRatio * ratio, 0, upTime, SetValueByKey, EaseType.normal)
		      }, AnimationTags.ACTION_TAG_LANDING_BODY);
		
		IEnumerator legOffsetMoveAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>
		      {
		          ZCUtility.CreateTweenFloat(this, false, "legOffsetYFromLanding", 0,   legOffsetYFromLandingMax * ratio, downTime, SetValueByKey, EaseType.normal),
		          ZCUtility.CreateTweenFloat(this, false, "legOffsetYFromLanding", legOffsetYFromLandingMax * ratio, 0, upTime, SetValueByKey, EaseType.normal)
		      }, AnimationTags.ACTION_TAG_LANDING_BODY);
		
		IEnumerator a = ZCUtility.CreateSpawnAction(this, false, new List<IEnumerator>()
		      {
		          upperBodyRotateInAir,
		          spriteOffsetMoveAction,
		          legOffsetMoveAction
		      }, AnimationTags.ACTION_TAG_LANDING_BODY);
		
		ZCUtility.StartAction(this, false, AnimationTags.ACTION_TAG_LANDING_BODY, a, null);
		
		// Stops jump and mid-air leg actions again and sends the leg targets home over 0.15
		// seconds.
		TweenLegsToDefaultPosition();
	}
	
	/// <summary>
	/// Base default for subclasses to override.
	/// </summary>
	protected virtual float GetAnimationUpdateRatio()
	{
		return 0;
	}
	
	protected void UpdateSpeedDependentAnimation()
	{
		
	}
	
	
	
	#region Humanoid Ragdoll controller things
	/// <summary>
	/// Maps limbs to walk targets; other limbs give null.
	/// </summary>
	public virtual AnimationPoint GetAnimationPointByLimb(Limbs limb)
	{
		switch(limb)
		{
		case Limbs.Arm1:
			return armWalkTarget1;
		case Limbs.Arm2:
			return armWalkTarget2;
		case Limbs.Leg1:
			return legWalkTarget1;
		case Limbs.Leg2:
			return legWalkTarget2;
		}
		return null;
	}
	
	protected virtual void CheckIsGroundUnderLegs()
	{
		
	}
	
	public virtual void MeleeHitReceived(bool directionToRight, MeleeAttackType type)
	{
		
	}
	
	public virtual bool IsGroundFrontOfActor()
	{
		return false;
	}
	protected virtual void WasShotInHeadWithHarpoon()
	{
	}
	
	
	#endregion
	
	#region Humanoid_Climbing
	/// <summary>
	/// One-shot teardown: stops each solver's calculation before Destroy, then stops and destroys
	/// the animation point components group by group. It uses the IK fields directly, so all four
	/// solvers must exist. Unity applies Destroy at the end of the frame, and afterwards the lazy
	/// IK properties would add new solvers.
	/// </summary>
	protected virtual void RemoveLimbIKs()
	{
		if(!limbIKsRemoved)
		{
			limbIKsRemoved = true;
			armIK1.StopCalculation();
			armIK2.StopCalculation();
			legIK1.StopCalculation();
			legIK2.StopCalculation();
			
			Destroy(legIK1);
			Destroy(armIK1);
			Destroy(legIK2);
			Destroy(armIK2);
			
			
			// The climb group is guarded by its first target only, so the four climb targets are
			// expected to exist together; the arm walk pair is handled the same way.
			if(armClimbTarget1)
			{
				armClimbTarget1.StopAnimation();
				armClimbTarget2.StopAnimation();
				legClimbTarget1.StopAnimation();
				legClimbTarget2.StopAnimation();
				
				Destroy(armClimbTarget1);
				Destroy(armClimbTarget2);
				Destroy(legClimbTarget1);
				Destroy(legClimbTarget2);
			}
			if(armWalkTarget1 != null)
			{
				armWalkTarget1.StopAnimation();
				armWalkTarget2.StopAnimation();
				
				Destroy(armWalkTarget1);
				Destroy(armWalkTarget2);				
			}
			legWalkTarget1.StopAnimation();
			legWalkTarget2.StopAnimation();
			Destroy(legWalkTarget1);
			Destroy(legWalkTarget2);
			
			if(armSwimTarget1)
			{
				armSwimTarget1.StopAnimation();
				armSwimTarget2.StopAnimation();
				Destroy(legSwimTarget1);
				Destroy(legSwimTarget2);
			}
		}
	}
	#endregion
	
	/// <summary>
	/// Damped spring per antenna ball: velocity = (target - position) × springSpeed + velocity ×
	/// speedMultiplyer, and the ball moves by that velocity. Runs only while
	/// alienAntennaBallRight's GameObject is active.
	/// </summary>
	public void UpdateCharacterPreference(float updateRatio)
	{
		// update alien animation
		if(alienAntennaBallRight.gameObject.activeSelf)
		{
			float springSpeed = 0.15f;
			float speedMultiplyer = 0.88f;
			
			float ratioLeft = 0.5f;
			float ratioRight = 0.45f;

			// updateRatio rescales the constants with exponent 1/updateRatio: 1 keeps 0.15 and
			// 0.88, and 2 gives about 0.387 and 0.938.
			springSpeed = Mathf.Pow(springSpeed, 1 / updateRatio);
			speedMultiplyer = Mathf.Pow(speedMultiplyer, 1 / updateRatio);
			
			// left		
			float valueMultiplierAlienAntenna = 1;
			
			
			// tx and ty are 0, so the sine terms vanish and each target equals its ball's rest
			// position from Init.
			float tx = 0;
			float ty = 0;
			
			
			Vector2 targetPositionAlienLeftAntennaBall = new Vector2(tx * (ratioLeft * valueMultiplierAlienAntenna), 
			                                             (ty * 0.6f + (1.5f * tx - tx * (0.5f * Mathf.Sin(legWalkTarget1.phase * 4*Mathf.PI)))) * -ratioLeft);
			targetPositionAlienLeftAntennaBall += alienAntennaBallLeftDefaultPosition;
			
			// Example: target 10, position 0 and speed 0 give a step of 1.5; next frame, from 1.5,
			// the step is 8.5 × 0.15 + 1.5 × 0.88 = 2.595.
			float smx = (targetPositionAlienLeftAntennaBall.x - ZCUtility.GetPositionX(alienAntennaBallRight)) * springSpeed + alienAntennaBallLeftSpeed.x * speedMultiplyer;
			float smy = (targetPositionAlienLeftAntennaBall.y - ZCUtility.GetPositionY(alienAntennaBallRight)) * springSpeed + alienAntennaBallLeftSpeed.y * speedMultiplyer;
			
			// Only the y component is reset on NaN.
			if(float.IsNaN(smy))
			{
				smy = 0;
			}
			
			alienAntennaBallLeftSpeed = new Vector2 (smx, smy);
			
			
			ZCUtility.SetPosition(alienAntennaBallRight, ZCUtility.GetPosition(alienAntennaBallRight) + alienAntennaBallLeftSpeed);
			
			
			
			
			// right
			Vector2 targetPositionAlienRightAntennaBall 
					 = new Vector2(tx * (ratioRight * valueMultiplierAlienAntenna), 
			                                (ty * 0.6f + (1.5f * tx - tx * (0.5f * Mathf.Sin(legWalkTarget1.phase * 4*Mathf.PI)))) * -ratioRight);
			
			targetPositionAlienRightAntennaBall += alienAntennaBallRightDefaultPosition;
			
			float srx = (targetPositionAlienRightAntennaBall.x - ZCUtility.GetPositionX(alienAntennaBallLeft)) * springSpeed + alienAntennaBallRightSpeed.x * speedMultiplyer;
			float sry = (targetPositionAlienRightAntennaBall.y - ZCUtility.GetPositionY(alienAntennaBallLeft)) * springSpeed + alienAntennaBallRightSpeed.y * speedMultiplyer;
			
			if(float.IsNaN(sry))
			{
				sry = 0;
			}
			
			
			alienAntennaBallRightSpeed = new Vector2 (srx, sry);
			
			
			ZCUtility.SetPosition(alienAntennaBallLeft, ZCUtility.GetPosition(alienAntennaBallLeft) + alienAntennaBallRightSpeed);
			
			// rotation
			ZCUtility.SetRotation(alienAntennaLineRight, (-Mathf.Atan2(
												(ZCUtility.GetPosition(alienAntennaLineRight).y - ZCUtility.GetPosition(alienAntennaBallRight).y), 
				                                (ZCUtility.GetPosition(alienAntennaLineRight).x - ZCUtility.GetPosition(alienAntennaBallRight).x)
												) * Constants.RADIANS_TO_DEGREES) - 90f);
			
			ZCUtility.SetRotation(alienAntennaLineLeft, (-Mathf.Atan2(
												(ZCUtility.GetPosition(alienAntennaLineLeft).y - ZCUtility.GetPosition(alienAntennaBallLeft).y), 
				                                (ZCUtility.GetPosition(alienAntennaLineLeft).x - ZCUtility.GetPosition(alienAntennaBallLeft).x)
												) * Constants.RADIANS_TO_DEGREES) - 90f);
			
			
			// scale
			ZCUtility.SetScale(alienAntennaLineRight, new Vector2(alienAntennaLineRight.localScale.x,
			                                                      Vector2.Distance(ZCUtility.GetPosition(alienAntennaLineRight), 
			                                                                   ZCUtility.GetPosition(alienAntennaBallRight)) / 11f ));
	
			ZCUtility.SetScale(alienAntennaLineLeft, new Vector2(alienAntennaLineLeft.localScale.x,
			                                                     Vector2.Distance(ZCUtility.GetPosition(alienAntennaLineLeft), 
			                                                                  ZCUtility.GetPosition(alienAntennaBallLeft)) / 11f));
		}
		
	}
	
	/// <summary>
	/// Detaches the current fashion before replacing it; passing null just removes the current one.
	/// </summary>
	public void EquipFashion(Fashion fashion)
	{
		if(CurFashion != null)
		{
			CurFashion.unAttach();
		}
		CurFashion = fashion;
		if(CurFashion != null)
		{
		CurFashion.AttachToObject(gameObject);
		}
	}
}
