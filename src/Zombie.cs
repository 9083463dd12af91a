/*
 * Runs a physics-driven humanoid enemy in one of two modes. In the AI mode it watches the nearest
 * player, builds an alert level, panics, flees, reacts, wanders or melee-attacks. In the IsPlayer
 * mode the body is bound to a Player: it mirrors that player's position, facing, stun and jump
 * state and is sent back once its lifetime runs out. update routes each frame to ZombieTickPlayer
 * or ZombieTick. ZombieTick runs CheckAlertLevel, then picks a behaviour branch from state flags,
 * then turns WannaMove, moveTarget and speedRatio into MaxSpeed, added speed and force on the
 * Farseer body, with stuck counters that trigger jumps. Vision goes through
 * CheckVisibilityForNearestEnemy and SendRayCastToPosition, whose ray callback writes the shared
 * zombieVisionCheckFraction. Init or InitPlayer must run before updating, because they set the
 * speeds, facing and AIPaused.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FarseerPhysics;
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Common;
using TrueSync;
using System.Xml.Schema;
using System.Xml.Serialization;
using SelvaTia = PelvoNia.VKRandom;
using System;
using PelvoNia;

/// <summary>
/// Extends Humanoid. Public fields are tuned in the Inspector, and the protected flags and counters
/// form the state that ZombieTick and its helpers read and write each tick.
/// </summary>
public class Zombie : Humanoid
{
	/// <summary>
	/// Chosen by DecideWhatToDoNext, which gives each of the four values an equal quarter band of
	/// one draw.
	/// </summary>
	public enum IdleAnimationType 
	{
		IDLE_ANIMATION_1_BODY_ROTATION = 1,
		IDLE_ANIMATION_2_ARM_ANIMATION = 2,
		IDLE_ANIMATION_3_UP_DOWN = 3,
		IDLE_ANIMATION_4_FACE = 4
	}


	/// <summary>
	/// Records why moveTarget was set. ZombieTick uses it to pick the arrival tolerance (0.22 for
	/// BAIT, 1.2 otherwise) and what happens on arrival. DecideWhatToDoNext keeps ESCAPE and HIDE
	/// targets untouched.
	/// </summary>
	public enum MoveTargetReason 
	{
		ZOMBIE_MOVE_TARGET_REASON_NO_REASON = 0,
		ZOMBIE_MOVE_TARGET_REASON_BAIT = 1,
		ZOMBIE_MOVE_TARGET_REASON_HIDE = 2,
		ZOMBIE_MOVE_TARGET_REASON_REACTION = 3,
		ZOMBIE_MOVE_TARGET_REASON_ESCAPE = 4,
		ZOMBIE_MOVE_TARGET_REASON_RUN_IN_CIRCLE = 5,
		ZOMBIE_MOVE_TARGET_REASON_RUN_TO_PLAYER = 6
	}

	/// <summary>
	/// Each difficulty switch in this class sends Level1 and any unlisted value, including
	/// NotDefined, through the default case, so all three get the easiest settings.
	/// </summary>
	public enum ZombieDifficultyLevel
	{
		kZombieDifficyltyNotDefined = 0,
		kZombieDifficyltyLevel1 = 1,
		kZombieDifficyltyLevel2 = 2,
		kZombieDifficyltyLevel3 = 3,
		kZombieDifficyltyLevel4 = 4,
		kZombieDifficyltyLevel5 = 5,
		kZombieDifficyltyLevel6 = 6
	}


	
	/// <summary>
	/// PANIC is entered through MakeZombiePanicAndRunAway once alertLevel passes 1. CALM multiplies
	/// acceleration by 2.5. PANIC and WARLIKE pick the scared yell in MakeGrowlCheck.
	/// </summary>
	public enum ZombieMoodState 
	{
		ZOMBIE_MOOD_STATE_CALM = 0,
		ZOMBIE_MOOD_STATE_AWARE = 1,
		ZOMBIE_MOOD_STATE_PANIC = 2,
		ZOMBIE_MOOD_STATE_WARLIKE = 3,
		ZOMBIE_MOOD_STATE_USE_SKILL = 4
	};

	/// <summary>
	/// HandleReactingToPlayer picks the first three from a draw, and picks THROW_WEAPON when a
	/// weapon can be thrown at a visible player.
	/// </summary>
	public enum ZombieReactionAnimationType 
	{
		REACTION_ANIMATION_1_NO_ANIMATION = 0,
		REACTION_ANIMATION_2_JUMP = 1,
		REACTION_ANIMATION_3_BACK_AND_FORTH = 2,
		REACTION_ANIMATION_4_THROW_WEAPON = 3,
		REACTION_ANIMATION_5_USE_SKILL = 4
	};

	/// <summary>
	/// Arm animation modes for SetArmsAnimationTargetForType. Any value other than NORMAL takes the
	/// eating branch, so EATING and EATING_Stand behave the same there.
	/// </summary>
	public const int ARM_ANIMATION_TYPE_NORMAL = 1;

	public const int ARM_ANIMATION_TYPE_EATING = 2;

	public const int ARM_ANIMATION_TYPE_EATING_Stand = 3;

	/// <summary>
	/// Vision range in physics units, shared by every instance. SendRayCastToPosition compares
	/// squared distances against it (18.75² = 351.5625), and CheckAlertLevel derives its inner band
	/// from it.
	/// </summary>
	public static FP ZOMBIE_VISIBILITY_RANGE_MAX = (FP)18.75f;

	public static FP ZOMBIE_VISIBILITY_RANGE_MAX_FACING_OTHER_WAY = (FP)18.75f;

	/// <summary>
	/// While set, PerformMeleeAttack refuses to start and ZombieTick pins both arm IK targets to
	/// the attack tween values.
	/// </summary>
	[HideInInspector]
	public bool throwingWeapon;

	/// <summary>
	/// ZombieTick returns at once while this is true. Init and InitPlayer clear it.
	/// </summary>
	protected bool AIPaused = true;

	/// <summary>
	/// Ticks down by the frame ratio in every ZombieTick. When it reaches zero or below, the normal
	/// arm animation picks new targets and resets it to 60 plus Range(0,20).
	/// </summary>
	protected int armAnimationDelay;

	/// <summary>
	/// Multiplier on how fast each tranquilizer on the actor drains tranquilizerRatio in
	/// CheckTranquilizers.
	/// </summary>
	protected FP tranquilizerEffectRatio = FP.One;

	protected FP sleepIndicatorDelay = FP.One;

	/// <summary>
	/// Incremented once per AI tick and wrapped back to 0 after it exceeds 10000.
	/// </summary>
	protected int animationPhase;

	protected bool canSenseTraps;
	
	protected bool isHideAnimationRunning;

	/// <summary>
	/// Kept between 0 and 1 by CheckAlertLevel, and passing 1 starts the panic. Exactly zero has
	/// its own meaning: the first sighting turns the zombie toward the player, the default branch
	/// wants to move, and eating arms animate only at zero.
	/// </summary>
	protected FP alertLevel = FP.Zero;
	
	protected ZombieMoodState moodState;

	protected bool scaredFromNoise;

	protected bool seeSomethingScary;
	
	/// <summary>
	/// Last result returned by CheckVisibilityForNearestEnemy.
	/// </summary>
	protected bool cachedVisiblityCheck;

	protected Player nearestPlayer;

	/// <summary>
	/// Holds a squared distance, because CheckNearestPlayer compares DistanceSquared values.
	/// </summary>
	protected FP nearestPlayerDistance = FP.MaxValue;
	
	/// <summary>
	/// Set together with moveTarget. See MoveTargetReason for how ZombieTick and DecideWhatToDoNext
	/// react to it.
	/// </summary>
	protected MoveTargetReason moveTargetReason;


	public ZombieDifficultyLevel zombieDifficultyLevel;

	/// <summary>
	/// Per-zombie sight distance used when the player is on the side the zombie faces. Init copies
	/// it from the static maximum.
	/// </summary>
	public FP zombieVisibilityRange = FP.Zero;

	/// <summary>
	/// Sight distance used in CheckVisibilityForNearestEnemy when the player is on the side
	/// opposite to the facing direction.
	/// </summary>
	public FP zombieVisibilityRangeFacingOtherWay = FP.Zero;

	/// <summary>
	/// Toggles between 0 and 1 on each eating arm update, which swaps which arm gets the head
	/// target and which gets the tail target.
	/// </summary>
	private int eatingPhase;

	private int actionFrameCounter;
	
	/// <summary>
	/// Written by ZombieVisionRayCast with the fraction of the level fixture hit along the ray.
	/// SendRayCastToPosition resets it to 0 before casting.
	/// </summary>
	private float zombieVisionCheckFraction;

	/// <summary>
	/// X anchor for short-range stuck detection. ZombieTick moves it forward whenever the body has
	/// gone at least 0.15625 in its facing direction.
	/// </summary>
	protected FP lastShortDistancePosition = FP.Zero;

	/// <summary>
	/// Frame-ratio ticks without short-range progress. Exceeding
	/// delayForChangingDestinationWhenStuck triggers a jump attempt.
	/// </summary>
	protected int numberOfFramesSinceMovedShortDistance;

	/// <summary>
	/// X anchor for long-range stuck detection, reset whenever the body has covered more than
	/// 0.9375 in its facing direction.
	/// </summary>
	protected FP lastFarDistancePosition = FP.Zero;

	/// <summary>
	/// Grows only while panicking and not progressing. Past 100 the zombie flips
	/// runAwayToOtherDirection and asks for a new hiding place.
	/// </summary>
	protected int numberOfFramesSinceMovedFarDistance;

	/// <summary>
	/// Destination X drives both facing and arrival. Only the X component is compared in
	/// ZombieTick.
	/// </summary>
	protected TSVector2 moveTarget = TSVector2.Zero;

	protected bool isEatingBaitOrItem;

	[HideInInspector]
	public bool runningAwayWithBait;

	/// <summary>
	/// Acceleration ramp between 0 and 1. It rises while moving and falls by 0.1 per tick while
	/// standing, and it scales both MaxSpeed when running and the force curve.
	/// </summary>
	protected FP speedRatio = FP.Zero;

	/// <summary>
	/// Sets how fast speedRatio climbs. At 0.5 the climb is 0.5·0.02+0.01 = 0.02 per tick below
	/// 0.25 and 0.5·0.06+0.04 = 0.07 per tick above it.
	/// </summary>
	protected FP speedRatioVariation = FP.Zero;
	
	/// <summary>
	/// When a running zombie is closer than √10.9375 ≈ 3.31 to this point, it does not re-enable
	/// dynamite throws.
	/// </summary>
	protected TSVector2 hidePosition = TSVector2.Zero;

	/// <summary>
	/// Countdown to the next yell face. MakeGrowlCheck resets it to 120.
	/// </summary>
	protected int zombieGrowlDelay;

	protected bool dynamiteThrowDisabled;

	protected bool isOnSurfaceBecauseOfEdibleItem;

	[HideInInspector]
	public bool isaddhitpoint;

	protected bool spawnedAboveGround;

	/// <summary>
	/// Adds to the running speed multiplier as 1 + value, and tilts the upper body by 10 degrees
	/// per unit through upperBodyRotationFromJetpack.
	/// </summary>
	protected FP speedRatioFromRocket = FP.Zero;

	/// <summary>
	/// Centre point that run-in-circle targets alternate around, at ±4.6875.
	/// </summary>
	protected TSVector2 initialSpawnPosition = TSVector2.Zero;

	[HideInInspector]
	public bool hasWeaponToThrow;

	// 用来让僵尸呆呆地晃悠
	[Header("僵尸XJB晃悠")]
	public bool zombiesWanderAimlesly = false;

	//////////////////////////////// 人类反击僵尸 逃跑系统 Start ////////////////////////////////
	protected bool isGoingToSafety { get; set; }

	/// <summary>
	/// Routes ZombieTick to HandleReactingToPlayer when isGoingToSafety is false.
	/// </summary>
	protected bool isReactingToPlayer;

	/// <summary>
	/// True while a chosen reaction is in progress. HandleReactingToPlayer picks a new reaction
	/// only when this is false.
	/// </summary>
	protected bool isReactionAnimationRunning;

	protected bool clidingAnimationEnded;

	protected bool clidingToEscapePlace { get; set; }

	protected bool runAwayToOtherDirection { get; set; }
	
	protected bool isIdleAnimationPlaying;

	/// <summary>
	/// Compared with preferedframeOnSurface in DecideWhatToDoNext. While it is below that value, a
	/// low hiding draw is raised by 0.2, so the hiding branch cannot be taken.
	/// </summary>
	protected int frameOnSurface;

	/// <summary>
	/// Init sets 12000. It is the surface-time threshold below which DecideWhatToDoNext does not
	/// choose hiding.
	/// </summary>
	protected int preferedframeOnSurface;

	/// <summary>
	/// Counts frame-ratio ticks while caught on a net or trap, or harpooned.
	/// </summary>
	protected int numberOfFramesAfterHasCaught;

	protected ZombieReactionAnimationType reactionAnimationType;

	/// <summary>
	/// Countdown for the running reaction. The jump and throw reactions count it down in
	/// HandleReactingToPlayer. For back-and-forth, the arrival code in ZombieTick counts it down.
	/// </summary>
	protected int reactionAnimationDelay;

	/// <summary>
	/// CheckTranquilizers sets this when tranquilizerRatio is drained to zero. While it is set,
	/// alert changes stop and ZombieTick only counts ticks.
	/// </summary>
	public bool IsCaughtOnNetOrTrap { get; set; }
	
	/// <summary>
	/// While true, ZombieTick counts waitingDelay down and calls DecideWhatToDoNext once it reaches
	/// zero.
	/// </summary>
	protected bool isWaiting;

	protected IdleAnimationType idleAnimationType;

	/// <summary>
	/// Waiting duration set by DecideWhatToDoNext, between 60 and 210 ticks after rounding.
	/// </summary>
	protected int waitingDelay;

	/// <summary>
	/// Cleared at the start of every AI tick. Branches that place the arms themselves set it, so
	/// the normal arm animation at the end of ZombieTick does not overwrite their targets.
	/// </summary>
	protected bool overrideHandAnimation;

	//////////////////////////////// 人类反击僵尸 逃跑系统 End ////////////////////////////////



	
	public ZombieHead zombieHead;


	/// <summary>
	/// Selects the reaction delay after a throw: 1 tick for bubble or cloud, 24 for jellyfish or
	/// silverware, 20 for snowball, otherwise 50, or 1 when dynamite is thrown while running.
	/// </summary>
	protected ThrownWeaponTypes thrownWeaponType;

	/// <summary>
	/// Also works together with dynamiteThrowDisabled in the running branch, where both must be
	/// true to re-enable throwing.
	/// </summary>
	protected bool throwDynamiteWhileRunning;


	/// <summary>
	/// Ticks until the next evade decision while running. ResetZombieEvadeJumpDelay refills it to
	/// between 600 and 1200.
	/// </summary>
	protected float zombieEvadeJumpDelay;

	/// <summary>
	/// Requests a jump in the stuck and jump check. It is cleared only when the jump starts with
	/// CanJump or ground under the legs, so otherwise it stays pending for later ticks.
	/// </summary>
	protected bool performEvadeJump;

	/// <summary>
	/// Added to the jetpack tilt that ZombieTick writes each running tick.
	/// </summary>
	protected float rotationFromFlying;

	/// <summary>
	/// When set, a jump is forced if moveTarget lies more than 6.25 past the body on the cliff's
	/// side. The cliff side comes from nearestCliffFacingRight.
	/// </summary>
	protected bool isNearCliff;

	protected bool nearestCliffFacingRight;


	/// <summary>
	/// Stuck threshold in ticks, 20 plus Range(0,5), set at Init. It spreads out the moment when
	/// zombies stuck together jump.
	/// </summary>
	protected int delayForChangingDestinationWhenStuck;
	
	
	/// <summary>
	/// One-shot latch. The first time a player comes within 34.375 horizontally of a surfaced calm
	/// zombie, it sets this and calls DecideWhatToDoNext.
	/// </summary>
	protected bool playerBeenCloseToZombie;
	
	/// <summary>
	/// Once true, MakeGrowlCheck stops making yell faces and the escape laugh check is skipped.
	/// </summary>
	protected bool hasZombieLaughed;

	/// <summary>
	/// Forces running, makes DecideWhatToDoNext head for a hiding or exit place, and caps the
	/// far-distance slowdown ratio at 0.25.
	/// </summary>
	protected bool runningAwayFromLevelBecauseOfEnding;
	
	/// <summary>
	/// Counts ticks while cliding, capped at 60. It sets how much falling speed is fed back each
	/// tick.
	/// </summary>
	protected int numberOfFramesClidingToEscapePlace;
	
	/// <summary>
	/// Countdown between eating arm swaps. It is reset to 40.
	/// </summary>
	protected int armAnimationDelayForEating;

	/// <summary>
	/// When set, FindGoodHidingPlaceAndSetItAsMovingTarget alternates targets around
	/// initialSpawnPosition instead of returning false.
	/// </summary>
	protected bool runInCircle;

	protected bool runningInCircleRight;

	/// <summary>
	/// Selects the player-bound mode in update, melee, direction changes, sound foot position and
	/// ground checks.
	/// </summary>
	public bool IsPlayer;

	/// <summary>
	/// The Player this body follows in IsPlayer mode. It is set by InitPlayer and must exist before
	/// any player-mode update.
	/// </summary>
	private Player ownerPlayer;

	/// <summary>
	/// Melee damage in IsPlayer mode, computed by InitPlayer from the weapon data's Attack plus the
	/// accumulated additions.
	/// </summary>
	private int damage;

	/// <summary>
	/// Computed in InitPlayer from weapon Speed, and then used as zombieMovementSpeedWhenRunning.
	/// </summary>
	private FP bulletVelocity;

	/// <summary>
	/// Frame-ratio ticks the player-bound body may live before ZombieTickPlayer calls
	/// ResidentEvilBack.
	/// </summary>
	private int lifeTimeMax;

	private int lifeTime;

	[SerializeField, FMODUnity.EventRef]
	private string attackSound;

	[SerializeField, FMODUnity.EventRef]
	private string killSound;

	/// <summary>
	/// The addition fields below are accumulated by the Add* methods and only folded into the stats
	/// when InitPlayer computes them.
	/// </summary>
	protected int damageAddition;

	protected int lifeTimeMaxAddition;

	protected FP damageAdditionPercent = FP.Zero;
	
	protected FP bulletVelocityAddition = FP.Zero;

	protected FP bulletVelocityAdditionPercent = FP.Zero;

	protected FP lifeTimeMaxAdditionPercent = FP.Zero;

	protected int maxHitPoint;

	protected int maxHitPointAddition;

	protected FP maxHitPointAdditionPercent = FP.Zero;

	/// <summary>
	/// Number of kill bonuses granted by PlayerKillAbilityActive, capped at 4.
	/// </summary>
	protected int playerKillAbilityCount;

	[Range(0.2f, 2.0f)]
	public float speedRotia = 1f;

	/// <summary>
	/// Base running speed before speedRatio and the difficulty and distance multipliers. In AI mode
	/// it is 7.9–8.1; in player mode it equals bulletVelocity.
	/// </summary>
	protected FP zombieMovementSpeedWhenRunning = FP.Zero;

	/// <summary>
	/// Walking speed, 3.5–4.0, scaled by the difficulty factor in the walking branch.
	/// </summary>
	protected FP zombieMovementSpeed = FP.Zero;

	/// <summary>
	/// Changing facing through this property resets the stuck counters via ChangeMovingDirection,
	/// so a turn is not counted as lack of progress.
	/// </summary>
	public override bool IsGoingRight
	{
		get
		{
			return base.IsGoingRight;
		}

		set
		{
			// ChangeMovingDirection runs before the new value is stored and only on an actual
			// change, so setting the same facing leaves the counters alone.
			if (base.IsGoingRight != value)
			{
				ChangeMovingDirection();
			}
			
			base.IsGoingRight = value;
		}	
	}

	// 20150114 用来检查一个物体是否在僵尸的视野内。
	public FP ZombieVisionRayCast(Fixture fixture, TSVector2 point, TSVector2 normal, FP fraction)
	{
		// Farseer ray callback. Returning the hit fraction clips the ray, so later reports are
		// only closer fixtures and the stored fraction ends as the nearest blocking hit. Returning
		// 1 lets the ray pass through that fixture unchanged. Only user data whose exact type is
		// LevelBodyData blocks, because GetType equality excludes subclasses.
		Body hitBody = fixture.Body;
		
		if (hitBody.UserData != null)
		{
			IBodyUserData bodyUserData = hitBody.UserData as IBodyUserData;
			
			if (bodyUserData != null)
			{
				if (bodyUserData.GetType() == typeof(LevelBodyData))
				{
					zombieVisionCheckFraction = fraction.AsFloat();
					return fraction;
				}
			}
		}
		
		return FP.One;
	}
	
	/// <summary>
	/// Refreshes upper body rotation and scale ahead of the player-mode update.
	/// </summary>
	public void PreUpdatePlayer()
	{
		UpdateUpperBodyRotationAndScale();
	}

	/// <summary>
	/// In IsPlayer mode the animation speed follows the owner's horizontal velocity, which is
	/// negative when it moves left.
	/// </summary>
	protected override float GetAnimationUpdateRatio()
	{
		if (ownerPlayer)
		{
			return (float)ownerPlayer.Body.LinearVelocity.X;
		}

		return base.GetAnimationUpdateRatio();
	}

	/// <summary>
	/// Starts a melee swing and immediately pins the arms to the attack tween targets at full
	/// smoothing, the same as ZombieTick's attack branch, which player mode does not reach. The
	/// attack sound plays even when PerformMeleeAttack returned early because an attack was already
	/// running.
	/// </summary>
	public void playerAct()
	{
		PerformMeleeAttack(MeleeAttackType.MELEE_ATTACK_TYPE_NORMAL);

		defaultArmIKSmoothingRation = 1f;
		armIK1.useInOutSmoothing = false;
		armIK2.useInOutSmoothing = false;

		armIK1.targetPoint = new Vector2(_arm1AttackTargetX, _arm1AttackTargetY);
		armIK2.targetPoint = new Vector2(_arm2AttackTargetX, _arm2AttackTargetY);

		SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(attackSound, transform.position);
	}

	public void playerKill()
	{
		SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(killSound, transform.position);
	}

	/// <summary>
	/// Per-frame player-mode tick. It counts the stun down on both the owner and this body and ends
	/// both when the owner's time runs out. It then copies position, scale and facing, mirrors the
	/// start of a jump, and counts the lifetime.
	/// </summary>
	protected void ZombieTickPlayer()
	{
		if (ownerPlayer.IsStunned)
		{
			ownerPlayer.stunTimeRemaining -= FPSManager.sharedManager.LFPSRatioTS;
			stunTimeRemaining -= FPSManager.sharedManager.LFPSRatioTS;
			if (ownerPlayer.stunTimeRemaining <= 0f)
			{
				ownerPlayer.StunEnded();
				StunEnded();
			}
			updateStunned();
		}

		// Position, scale and facing are copied every frame, so this body never moves by its own
		// forces in this mode.
		transform.position = ownerPlayer.GetPosition();

		ownerPlayer.BuffUpdete(0f);
		ownerPlayer.healthBarUpdete();

		transform.localScale = ownerPlayer.transform.localScale;

		float scaleX = ownerPlayer.IsGoingRight? 1: -1;
		this.SetScaleX(scaleX);

		// Writes the field directly rather than going through IsGoingRight, so no
		// ChangeMovingDirection call happens here.
		goingRight = ownerPlayer.IsGoingRight;

		// The jump animation starts only on the edge where the owner begins jumping. The owner
		// landing just copies the flag.
		if (IsJumping != ownerPlayer.IsJumping)
		{
			if (!IsJumping)
			{
				ShowJumpingAnimation();
			}
			IsJumping = ownerPlayer.IsJumping;
		}

		armIK1.targetPoint = new Vector2(_arm1AttackTargetX, _arm1AttackTargetY);
		armIK2.targetPoint = new Vector2(_arm2AttackTargetX, _arm2AttackTargetY);

		// Once the accumulated ticks pass lifeTimeMax, the owner is asked to return from this
		// form.
		lifeTime += FPSManager.sharedManager.LFPSRatioTS;
		if (lifeTime > lifeTimeMax)
		{
			ownerPlayer.ResidentEvilBack();
		}
	}

	/// <summary>
	/// Binds this body to a player and derives its stats from the ResidentEvil weapon data. For
	/// example, Attack 10 with damageAdditionPercent 0.2 and damageAddition 3 gives
	/// (10·1.2).AsInt()+3 = 15 damage. ownerPlayer is assigned before IsGoingRight is set further
	/// down, because that setter's ChangeMovingDirection reads ownerPlayer.Body in this mode.
	/// </summary>
	public void InitPlayer(Player ply)
	{
		lifeTime = 0;

		ownerPlayer = ply;
		transform.position = ownerPlayer.GetPosition();

		// Leaves the GameObject inactive after placing it at the owner's position.
		gameObject.SetActive(false);
		transform.SetScale(1f);

		IsPlayer = true;
		playerKillAbilityCount = 0;

		// Passes this body's physics component to the owner's UpdateBodyFromOther.
		ply.physicComponent.UpdateBodyFromOther(physicComponent);

		WeaponData weaponData = StaticData.GetWeaponData(EquipmentIds.kEquipmentId_ResidentEvil);

		damage = ((FP)weaponData.Attack * (FP.One + damageAdditionPercent)).AsInt() + damageAddition;
		
		bulletVelocity = (FP)(weaponData.Speed) * (FP.One + bulletVelocityAdditionPercent) + bulletVelocityAddition;

		lifeTimeMax = ((FP)weaponData.Life * (FP.One + lifeTimeMaxAdditionPercent)).AsInt() + lifeTimeMaxAddition;

		// Hit points start from a base of 10 and use the same percent-then-flat formula, so 10
		// with 0.5 and 2 gives 17.
		maxHitPoint = ((FP)10 * (FP.One + maxHitPointAdditionPercent)).AsInt() + maxHitPointAddition;

		hitPointsMax = maxHitPoint;
		hitPoints = hitPointsMax;
		ownerPlayer.UpdateHealthWithPoint(hitPointsMax, hitPointsMax);

		// intentionally set everything as normal size
		scaleRatio = 1f;
		heightRatioTarget = FP.One;
		currentHeightRatio = FP.One;
		humanoidDefaultHeight = (FP)70f;

		hitPoints = 4;

		isSuckBlood = false;
		IsDead = false;
		InitAnimationParameter();
		ReviveLimbIKs();

		actorType = ActorType.ACTOR_TYPE_ZOMBIE;
		
		this.SetScale(1f);
		
		zombieMovementSpeedWhenRunning = bulletVelocity;
		// Walking speed is 3.5 plus a 0–1 draw times 0.5, so it lies between 3.5 and 4.0.
		zombieMovementSpeed = 3.5f + SelvaTia.RangeTS(0f, 1f)*(FP)0.5f;
		
		hitPoints = 1;

		AIPaused = false;

		animationPhase = 0;

		torsoDefaultPosition = torso.GetPosition();
		
		tranquilizerRatio = FP.One;
		tranquilizerEffectRatio = (FP)1f;
		
		nearestPlayer = null;
		nearestPlayerDistance = float.MaxValue;
		
		isGoingToSafety = false;
		clidingToEscapePlace = false;
		runAwayToOtherDirection = false;
		isReactionAnimationRunning = false;

		speedRatioVariation = (FP)0.5f;
		preferedframeOnSurface = 12000;

		// Starts facing the same way as the owner.
		IsGoingRight = ply.IsGoingRight;

		isGoingToSafety = true;

		ChangeDefaultFace(FaceTypes.kFaceType_happy);
		
		delayForChangingDestinationWhenStuck = SelvaTia.Range(0, 5) + 20;
		
		zombieVisibilityRange = Zombie.ZOMBIE_VISIBILITY_RANGE_MAX;
		zombieVisibilityRangeFacingOtherWay = Zombie.ZOMBIE_VISIBILITY_RANGE_MAX_FACING_OTHER_WAY;
	}

	/// <summary>
	/// Sets up AI mode after the base initialisation. The speeds get small per-instance draws
	/// (running 7.9–8.1, walking 3.5–4.0), the AI is unpaused, vision ranges come from the statics,
	/// and the zombie starts facing right with isGoingToSafety set.
	/// </summary>
	public override void Init(bool isSelf = false)
	{
		base.Init(isSelf);

		actorType = ActorType.ACTOR_TYPE_ZOMBIE;

		this.SetScale(1f);

		zombieMovementSpeedWhenRunning = 7.9f + SelvaTia.RangeTS(0f, 1f)*(FP)0.2f;
		zombieMovementSpeed = 3.5f + SelvaTia.RangeTS(0f, 1f)*(FP)0.5f;

		hitPoints = 1;

		AIPaused = false;
		
		animationPhase = 0;
		
		torsoDefaultPosition = torso.GetPosition();
		
		
		tranquilizerRatio = FP.One;
		tranquilizerEffectRatio = (FP)1f;
		
		
		nearestPlayer = null;
		nearestPlayerDistance = float.MaxValue;
		
		
		isGoingToSafety = false;
		clidingToEscapePlace = false;
		runAwayToOtherDirection = false;
		isReactionAnimationRunning = false;


		speedRatioVariation = (FP)0.5f;
		preferedframeOnSurface = 12000;

		// If the previous facing was left, the setter also resets the stuck anchors to the current
		// position.
		IsGoingRight = true;

		isGoingToSafety = true;
		ChangeDefaultFace(FaceTypes.kFaceType_happy);

		delayForChangingDestinationWhenStuck = SelvaTia.Range(0, 5) + 20;
		
		zombieVisibilityRange = Zombie.ZOMBIE_VISIBILITY_RANGE_MAX;
		zombieVisibilityRangeFacingOtherWay = Zombie.ZOMBIE_VISIBILITY_RANGE_MAX_FACING_OTHER_WAY;

		IsPlayer = false;
	}

	/// <summary>
	/// After the base death handling it disables the player body, removes the dead body and limb
	/// IKs, then runs a sequence: wait 1 s, shrink to scale 0 over 0.4 s, then RemoveSelf returns
	/// it to the spawner.
	/// </summary>
	protected override void HumanoidDie(GetHitType hitType, Actor attackor, int damage)
	{
		base.HumanoidDie(hitType, attackor, damage);

		SetPlayerBodyDisable();

		RemoveDeadBody();
		
		RemoveLimbIKs();

		IEnumerator delayAction = this.CreateDelayAction(true, 1f);
		IEnumerator scaleAction = this.CreateScaleToAction(true, transform, 0f, 0.4f, EaseType.normal);
		IEnumerator callback = this.CreateCallbackAction(RemoveSelf);
		var sequenceAction = this.CreateSequenceAction(true, new List<IEnumerator> {delayAction, scaleAction, callback});
		this.StartAction(true, sequenceAction);
	}

	/// <summary>
	/// Hands this instance back to the ObjectSpawner pool. A local copy is used because Return
	/// takes a ref argument and `this` cannot be passed by reference.
	/// </summary>
	public void RemoveSelf()
	{
		var actorManager = ObjectSpawner.Instance;
		
		Zombie self = this;
		actorManager.Return(ref self, true);
	}

	/// <summary>
	/// Player mode always updates, even when IsDead, and skips the AI. AI mode stops completely
	/// once dead. The base update runs first so ZombieTick sees the post-physics state.
	/// </summary>
	public override void update(float deltaTime)
	{
		if (IsPlayer)
		{
			base.update(deltaTime);

			ZombieTickPlayer();

			return;
		}

		if (IsDead)
		{
			return;
		}
		
		base.update(deltaTime);
		
		// Before this is the Action action, update this after physic updated
		ZombieTick();
	}
	
	
	/// <summary>
	/// Builds an axis-aligned box in front of the attacker and damages what the physics query
	/// finds. In AI mode, with pixel offsets converted to metres, the box spans X from the body to
	/// 35 ahead and Y from 35 below to 15 above. In player mode the same formula gives 105 ahead
	/// and Y from 105 below to 45 above.
	/// </summary>
	public void CheckObjectsInsideMeleeAttackArea(MeleeAttackType meleeAttackType)
	{
		AABB aabb;

		MeleeAttackQuaryCallBack meleeAttackQuaryCallBack = null;

		if (IsPlayer)
		{
			TSVector2 highVector = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(105f, 0f));
			TSVector2 normalCenterOffset = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(0f, -30f));
			TSVector2 bodyWideHalf = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(0f, 75f));

			// When facing left, the X bounds come out reversed, so they are swapped to keep
			// LowerBound at or below UpperBound as QueryAABB expects.
			if (ownerPlayer.IsGoingRight)
			{
				aabb.LowerBound = ownerPlayer.Body.Position - bodyWideHalf + normalCenterOffset;
				aabb.UpperBound = ownerPlayer.Body.Position + highVector + bodyWideHalf + normalCenterOffset;
			}
			else
			{
				aabb.LowerBound = ownerPlayer.Body.Position - bodyWideHalf + normalCenterOffset;
				aabb.UpperBound = ownerPlayer.Body.Position - highVector + bodyWideHalf + normalCenterOffset;

				FP tmp = aabb.LowerBound.X;
				aabb.LowerBound.X = aabb.UpperBound.X;
				aabb.UpperBound.X = tmp;
			}

			meleeAttackQuaryCallBack = new MeleeAttackQuaryCallBack(ownerPlayer.Body.Position, ownerPlayer);
		}
		else
		{
			TSVector2 highVector = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(35f, 0f));
			TSVector2 normalCenterOffset = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(0f, -10f));
			TSVector2 bodyWideHalf = ZCPhysicHelper.toMeters(new UnityEngine.Vector2(0f, 25f));

			if (IsGoingRight)
			{
				aabb.LowerBound = Body.Position - bodyWideHalf + normalCenterOffset;
				aabb.UpperBound = Body.Position + highVector + bodyWideHalf + normalCenterOffset;
			}
			else
			{
				aabb.LowerBound = Body.Position - bodyWideHalf + normalCenterOffset;
				aabb.UpperBound = Body.Position - highVector + bodyWideHalf + normalCenterOffset;
				
				FP tmp = aabb.LowerBound.X;
				aabb.LowerBound.X = aabb.UpperBound.X;
				aabb.UpperBound.X = tmp;
			}
			
			meleeAttackQuaryCallBack = new MeleeAttackQuaryCallBack(Body.Position, this);
		}

		// The callback collects the fixtures overlapping the box into its lists and its hitFixture
		// for the checks below.
		SceneSingletonRequireExisting<PhysicWorld>.Instance.World.QueryAABB(new System.Func<FarseerPhysics.Dynamics.Fixture, bool>(meleeAttackQuaryCallBack.ReportFixture), ref aabb);

		// Player mode hits every humanoid gathered, crediting ownerPlayer with the computed
		// damage, and deals 1 to each hazard. AI mode considers only the single hitFixture and
		// deals 1 only when it belongs to an actor on the other side.
		if (IsPlayer)
		{
			foreach (Humanoid hit in meleeAttackQuaryCallBack.actorList)
			{
				MeleeAttackType meleeAttackType1 = meleeAttackType;

				hit.MeleeHitReceived(IsGoingRight, meleeAttackType1);

				hit.DamageDone(ownerPlayer, damage, IsGoingRight, GetHitType.MeleeAttack);
			}

			foreach (Hazard hazard in meleeAttackQuaryCallBack.hazardList)
			{
				hazard.DamageDone(null, 1);
			}
		}
		else
		{
			if (meleeAttackQuaryCallBack.hitFixture != null)
			{
				Body hitBody = meleeAttackQuaryCallBack.hitFixture.Body;
				IBodyUserData bodyUserData = hitBody.UserData as IBodyUserData;
				
				if (bodyUserData is ActorBodyPart)
				{
					ActorBodyPart preHitBodyPart = bodyUserData as ActorBodyPart;
					Humanoid hit = preHitBodyPart.Owner.GetComponent<Humanoid>();
					
					if (IsSameSide(hit) == false)
					{
						MeleeAttackType meleeAttackType1 = meleeAttackType;
						
						hit.MeleeHitReceived(IsGoingRight, meleeAttackType1);
						
						hit.DamageDone(null, 1, IsGoingRight, GetHitType.MeleeAttack);
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts a 0.65 s swing unless an attack or throw is already running. The torso tweens back to
	/// -10 degrees in 0.1 s, holds 0.05 s, and swings to 25 in 0.1 s. The hit check then fires at
	/// about 0.25 s, the torso returns over 0.4 s, and MeleeAttackFinished clears the flag. The arm
	/// target tweens run in parallel with the same timing.
	/// </summary>
	protected void PerformMeleeAttack(MeleeAttackType meleeAttackType)
	{
		if (meleeAttackAnimationPlaying || throwingWeapon)
		{
			return;
		}
		
		// Set before the actions start so the guard above blocks re-entry until
		// MeleeAttackFinished or AbortMeleeAttack clears it.
		meleeAttackAnimationPlaying = true;
		
		// Stops leg jump, landing and melee actions and any earlier torso melee, so tweens writing
		// the same values do not overlap.
		this.StopActionWithTags(new List<AnimationTags>{AnimationTags.ACTION_TAG_JUMP_LEG, AnimationTags.ACTION_TAG_MID_AIR_LEG, AnimationTags.ACTION_TAG_MELEE_LEG, AnimationTags.ACTION_TAG_LANDING_LEG, AnimationTags.ACTION_TAG_MELEE_TORSO});

		IEnumerator callCheckObjectsInsideMeleeAttackArea = this.CreateCallbackAction(() => { CheckObjectsInsideMeleeAttackArea(meleeAttackType); });
		IEnumerator meleeAttackTorsoSwing = this.CreateSequenceAction(true, new List<IEnumerator>
		                                                                   {
			this.CreateTweenFloat(true, "upperBodyRotationFromMeleeAttack", 0f, -10f, 0.1f, SetValueByKey, EaseType.normal),
			this.CreateDelayAction(true, 0.05f),
			this.CreateTweenFloat(true, "upperBodyRotationFromMeleeAttack", -10f, 25f, 0.1f, SetValueByKey, EaseType.normal),
			callCheckObjectsInsideMeleeAttackArea,
			this.CreateTweenFloat(true, "upperBodyRotationFromMeleeAttack", 25f, 0f, 0.4f, SetValueByKey, EaseType.normal),
			this.CreateCallbackAction(() => { MeleeAttackFinished(); })
		}, AnimationTags.ACTION_TAG_MELEE_TORSO);
		// The arm's position when the attack starts becomes the wind-up point of its attack target
		// tween.
		Vector2 arm1Pos = armIK1.GetPosition();
		Vector2 arm2Pos = armIK2.GetPosition();
		
		IEnumerator arm1MeleeAttackPoint = this.CreateSequenceAction(true, new List<IEnumerator>
		                                                               {
			this.CreateTweenFloat(true, "_arm1AttackTargetX", 0f, arm1Pos.x, 0.1f, SetValueByKey, EaseType.normal),
			this.CreateDelayAction(true, 0.05f),
			this.CreateTweenFloat(true, "_arm1AttackTargetX", arm1Pos.x, 35f, 0.1f, SetValueByKey, EaseType.normal),
			this.CreateTweenFloat(true, "_arm1AttackTargetX", 35f, 0f, 0.4f, SetValueByKey, EaseType.normal)
		}, AnimationTags.ACTION_TAG_MELEE_TORSO);
		
		
		// Tweens _arm1AttackTargetY alongside the X sequence above, so together they move one
		// attack target through wind-up, a strike at (35, 18) and return.
		IEnumerator arm2MeleeAttackPoint = this.CreateSequenceAction(true, new List<IEnumerator>
		                                                               {
			this.CreateTweenFloat(true, "_arm1AttackTargetY", 0f, arm1Pos.y, 0.1f, SetValueByKey, EaseType.normal),
			this.CreateDelayAction(true, 0.05f),
			this.CreateTweenFloat(true, "_arm1AttackTargetY", arm1Pos.y, 18f, 0.1f, SetValueByKey, EaseType.normal),
			this.CreateTweenFloat(true, "_arm1AttackTargetY", 18f, 0f, 0.4f, SetValueByKey, EaseType.normal)
		}, AnimationTags.ACTION_TAG_MELEE_TORSO);
		
		// The spawn action runs the three sequences at once, and everything is tagged MELEE_TORSO
		// so that StopActionWithTag can cancel the whole attack.
		IEnumerator spawnAction = this.CreateSpawnAction(true, new List<IEnumerator> {meleeAttackTorsoSwing, arm1MeleeAttackPoint, arm2MeleeAttackPoint}, AnimationTags.ACTION_TAG_MELEE_TORSO);
		
		this.StartAction(true, AnimationTags.ACTION_TAG_MELEE_TORSO, spawnAction);
	}

	/// <summary>
	/// Cancels a swing mid-way. The sequence's final callback will not run, so it resets the
	/// rotation and clears the attack flag itself, or PerformMeleeAttack would stay blocked.
	/// </summary>
	private void AbortMeleeAttack()
	{
		this.StopActionWithTag(AnimationTags.ACTION_TAG_MELEE_LEG);
		this.StopActionWithTag(AnimationTags.ACTION_TAG_MELEE_TORSO);
		
		upperBodyRotationFromMeleeAttack = 0f;
		
		MeleeAttackFinished();
	}
	
	private void MeleeAttackFinished()
	{
		meleeAttackAnimationPlaying = false;
	}

	/// <summary>
	/// Picks new arm IK targets. The delay is reset before the early return for bait carrying, so
	/// the caller does not retry every tick.
	/// </summary>
	private void SetArmsAnimationTargetForType(int type)
	{
		armAnimationDelay = SelvaTia.Range(0, 20) + 60;
		
		if (runningAwayWithBait && !isaddhitpoint)
		{
			return;
		}
		
		if (type == ARM_ANIMATION_TYPE_NORMAL)
		{
			// Smoothing is drawn between 0.1 and 0.2, then scaled by tranquilizerRatio, so a
			// half-tranquilized zombie (0.5) moves its arms at 0.05–0.1.
			ArmIK1.smoothingRatio = (float)(0.1f + SelvaTia.Range(0f, 1f)*0.1f);
			ArmIK2.smoothingRatio = (float)(0.1f + SelvaTia.Range(0f, 1f)*0.1f);
			
			ArmIK1.smoothingRatio *= tranquilizerRatio.AsFloat();
			ArmIK2.smoothingRatio *= tranquilizerRatio.AsFloat();
			
			// Running pulls the arms back to about x = -25, a throwable weapon keeps them near the
			// body, and otherwise they reach forward to about x = 70 at shoulder height.
			if (isActorRunning)
			{
				ArmIK1.targetPoint = new Vector2(-25 + SelvaTia.Range(-1f, 1f) * 10f, arm1.GetPosition().y + SelvaTia.Range(-1f, 1f) * 10f - SelvaTia.Range(0f, 1f) * 15f);
				ArmIK2.targetPoint = new Vector2(-25 + SelvaTia.Range(-1f, 1f) * 10f, arm2.GetPosition().y + SelvaTia.Range(-1f, 1f) * 10f - SelvaTia.Range(0f, 1f) * 15f);
			}
			else if (hasWeaponToThrow)
			{
				ArmIK1.targetPoint = new Vector2(5 + SelvaTia.Range(-1f, 1f) * 10f, arm1.GetPosition().y - SelvaTia.Range(0f, 1f) * 5f - 5f);
				ArmIK2.targetPoint = new Vector2(SelvaTia.Range(-1f, 1f) * 5f, arm2.GetPosition().y - SelvaTia.Range(0f, 1f) * 10f - 10f);
			}
			else
			{				
                    ArmIK1.targetPoint = new Vector2(70 + SelvaTia.Range(-1f, 1f) * 5f, shoulder2.GetPosition().y + SelvaTia.Range(-1f, 1f) * 10f);
                    ArmIK2.targetPoint = new Vector2(70 + SelvaTia.Range(-1f, 1f) * 5f, shoulder2.GetPosition().y + SelvaTia.Range(-1f, 1f) * 10f);				
			}
		}
		else
		{
			// Eating restarts the rotation tween: the upper body rises to 15 degrees and returns
			// over 0.5 s each time the arms swap.
			this.StopActionWithTag(AnimationTags.ACTION_TAG_EATING_ROTATION);
			
			IEnumerator eatingRotationTargetUp = this.CreateTweenFloat(true, "upperBodyRotationFromEating", upperBodyRotationFromEating, 15f, 0.25f, SetValueByKey, EaseType.SineInOut);
			IEnumerator eatingRotationTargetNormal = this.CreateTweenFloat(true, "upperBodyRotationFromEating", 15f, 0f, 0.25f, SetValueByKey, EaseType.SineInOut);
			IEnumerator sequenceAction = this.CreateSequenceAction(true, new List<IEnumerator> {eatingRotationTargetUp, eatingRotationTargetNormal}, AnimationTags.ACTION_TAG_EATING_ROTATION);
			
			this.StartAction(true, AnimationTags.ACTION_TAG_EATING_ROTATION, sequenceAction);
			
			
			
			ArmIK1.smoothingRatio = 0.1f;
			ArmIK2.smoothingRatio = 0.1f;
			
			Vector2 tailTarget;
			Vector2 headTarget = new Vector2(10, 20 + arm1.GetPosition().y);
			
			tailTarget = new Vector2(30, -40 + arm2.GetPosition().y);
			
			// Alternating eatingPhase swaps which arm goes to the raised head point and which to
			// the lowered tail point on each call.
			if (eatingPhase == 0)
			{
				eatingPhase = 1;
				
				ArmIK1.targetPoint = tailTarget;
				ArmIK2.targetPoint = headTarget;
			}
			else
			{
				eatingPhase = 0;
				
				ArmIK1.targetPoint = headTarget;
				ArmIK2.targetPoint = tailTarget;
			}
		}
	}

	/// <summary>
	/// Linear scan of all players by squared distance. Ties keep the first player found. With no
	/// players the field keeps whatever nearestPlayer held before.
	/// </summary>
	protected void CheckNearestPlayer()
	{
		nearestPlayerDistance = FP.MaxValue;

		List<Player> playerDataList = SceneSingletonRequireExisting<ActorManager>.Instance.GetAllPlayers();
		FP playerDistance;
		for (int i = 0; i < playerDataList.Count; i++)
		{
			playerDistance = TSVector2.DistanceSquared(playerDataList[i].Body.Position, Body.Position);

			if (playerDistance < nearestPlayerDistance)
			{
				nearestPlayerDistance = playerDistance;
				nearestPlayer = playerDataList[i];
			}
		}
	}

	/// <summary>
	/// Tests line of sight from 42 pixels above the body to a point. Beyond the static range it
	/// fails without casting. A fraction still near 0 after the cast means no level fixture was
	/// reported.
	/// </summary>
	protected bool SendRayCastToPosition(TSVector2 targetPoint)
	{
		RayCastCallback rayCastCallback = new RayCastCallback(ZombieVisionRayCast);

		zombieVisionCheckFraction = 0;


		TSVector2 startPosition = Body.Position + ZCPhysicHelper.toMeters(new UnityEngine.Vector2(0, 42));

		if (TSVector2.DistanceSquared(startPosition, targetPoint) > ZOMBIE_VISIBILITY_RANGE_MAX * ZOMBIE_VISIBILITY_RANGE_MAX)
		{
			return false;
		}

		// ZombieVisionRayCast is the callback and updates zombieVisionCheckFraction during this
		// call.
		SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RayCast(rayCastCallback, startPosition, targetPoint);

		if (zombieVisionCheckFraction < 0.0001f)
		{
			// A player inside a bush is only seen when moving faster than 5 (squared speed above
			// 25) or within 2.5 (squared distance below 6.25).
			if (GetNearestPlayer().insideBush)
			{
				if (GetNearestPlayer().Body.LinearVelocity.LengthSquared() > 25)
				{
					return true;
				}
				
				if (TSVector2.DistanceSquared(startPosition, targetPoint) < 6.25f)
				{
					return true;
				}
				
				return false;
			}
			
			return true;
		}

		return false;
	}
	
	
	/// <summary>
	/// Rescans all players on every call, so each use in a tick repeats the full search.
	/// </summary>
	protected Player GetNearestPlayer()
	{
		CheckNearestPlayer();
		
		return nearestPlayer;
	}

	/// <summary>
	/// Decides whether the nearest player is visible and caches the answer. Players within 3.125
	/// horizontally always count as seen. Spawning from the ground always blocks sight. Otherwise
	/// the player must be inside the chosen range and pass the ray test.
	/// </summary>
	protected bool CheckVisibilityForNearestEnemy()
	{
		if (GetNearestPlayer() == null)
		{
			return false;
		}
		
		FP zombieIdealViewDistance = zombieVisibilityRange;

		FP distanceXBetweenNearestPlayer = Body.Position.X - GetNearestPlayer().Body.Position.X;

		if (TSMath.Abs(distanceXBetweenNearestPlayer) <= 3.125f)
		{
			return true;
		}

		bool isFacingTargetThePlayer = false;
		
		// True when the player is on the side opposite to the zombie's facing. In that case the
		// other-way range replaces the facing range.
		if ((distanceXBetweenNearestPlayer < FP.Zero && !IsGoingRight) || (distanceXBetweenNearestPlayer > FP.Zero && IsGoingRight))
		{
			zombieIdealViewDistance = zombieVisibilityRangeFacingOtherWay;

			isFacingTargetThePlayer = true;
		}
		
		IEnumerator eatingRotationTargetUp = this.CreateTweenFloat(true, "upperBodyRotationFromEating", upperBodyRotationFromEating, 15f, 0.25f, SetValueByKey, EaseType.SineInOut);
		IEnumerator eatingRotationTargetNormal = this.CreateTweenFloat(true, "upperBodyRotationFromEating", 15f, 0f, 0.35f, SetValueByKey, EaseType.SineInOut);
		
		if (isSpawningFromGround)
		{
			cachedVisiblityCheck = false;
			return cachedVisiblityCheck;
		}
		
		IEnumerator sequenceAction = this.CreateSequenceAction(true, new List<IEnumerator> {eatingRotationTargetUp, eatingRotationTargetNormal}, AnimationTags.ACTION_TAG_EATING_ROTATION);

		FP nearestPlayerDistance = TSVector2.DistanceSquared(Body.Position, GetNearestPlayer().Body.Position);
		
		this.StartAction(true, AnimationTags.ACTION_TAG_EATING_ROTATION, sequenceAction);
		
		// The ray targets the player's body plus their visibilityCheckOffsetY converted from
		// pixels.
		if (nearestPlayerDistance < zombieIdealViewDistance*zombieIdealViewDistance && SendRayCastToPosition(GetNearestPlayer().Body.Position + ZCPhysicHelper.toMeters(new Vector2(0, GetNearestPlayer().visibilityCheckOffsetY))))
		{
			cachedVisiblityCheck = true;
			return cachedVisiblityCheck;
		}
		
		cachedVisiblityCheck = false;
		return cachedVisiblityCheck;
	}

	/// <summary>
	/// Resets both stuck counters and anchors them at the current X, taken from the owner's body in
	/// player mode.
	/// </summary>
	protected virtual void ChangeMovingDirection()
	{
		numberOfFramesSinceMovedShortDistance = 0;
		numberOfFramesSinceMovedFarDistance = 0;
		if (IsPlayer)
		{
			lastShortDistancePosition = ownerPlayer.Body.Position.X;
			lastFarDistancePosition = ownerPlayer.Body.Position.X;
		}
		else
		{
			lastShortDistancePosition = Body.Position.X;
			lastFarDistancePosition = Body.Position.X;
		}
	}
	
	/// <summary>
	/// Facial expressions are delegated to the head component.
	/// </summary>
	public override void MakeFace(FaceTypes faceType)
	{
		zombieHead.makeFace(faceType);
	}
	
	protected void ChangeDefaultFace(FaceTypes faceType)
	{
		zombieHead.changeDefaultFace(faceType);
	}
	
	protected void MakeNoiseWithHearingDistance(FP distance)
	{
	}
	
	/// <summary>
	/// Entering panic is idempotent. It drops any eating, resets the arms to the normal pose and
	/// makes the scared face both now and the default.
	/// </summary>
	protected virtual void MakeZombiePanicAndRunAway()
	{
		if (moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC)
		{
			return;
		}
		
		moodState = ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC;
		
		isEatingBaitOrItem = false;
		
		SetArmsAnimationTargetForType(ARM_ANIMATION_TYPE_NORMAL);
		
		MakeFace(FaceTypes.kFaceType_scared);
		ChangeDefaultFace(FaceTypes.kFaceType_scared);
		
		MakeNoiseWithHearingDistance(NOISE_HEARING_DISTANCE_MEDIUM);
	}
	
	/// <summary>
	/// Updates alertLevel once per AI tick unless the zombie is panicking, sleeping, caught,
	/// harpooned or spawning. Noise adds 0.2 per tick, so it panics in about 5 ticks at frame ratio
	/// 1, and something scary adds 0.025, about 40 ticks. A visible player adds a distance-scaled
	/// amount, and otherwise the level decays by 0.01.
	/// </summary>
	protected virtual void CheckAlertLevel()
	{
		if (moodState != ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC && !IsSleeping && !IsCaughtOnNetOrTrap && !IsHarpooned && !isSpawningFromGround)
		{
			if (scaredFromNoise)
			{
				alertLevel += (FP)0.2f * FPSManager.sharedManager.LFPSRatioTS;
			}
			else if (seeSomethingScary)
			{
				alertLevel += (FP)0.025f * FPSManager.sharedManager.LFPSRatioTS;
			}
			else if (CheckVisibilityForNearestEnemy())
			{
				FP distanceToTarget = TSVector2.Distance(Body.Position, GetNearestPlayer().Body.Position);
				// The inner band is a quarter of the range, 4.6875. Inside it the ratio is 1 and
				// no difficulty scaling applies.
				FP innerRangeForTargetDistance = (FP)ZOMBIE_VISIBILITY_RANGE_MAX * (FP).25;
				FP targetDistanceRatio = FP.Zero;
				if( distanceToTarget < innerRangeForTargetDistance )
				{
					targetDistanceRatio = FP.One;
				}
				else
				{
					// Falls linearly to 0 at the edge of the range and is floored at 0.15. For
					// example, at distance 11.71875 the ratio is 1 − 7.03125/14.0625 = 0.5, which
					// becomes 0.325 at Level3 and adds 0.15·0.325 ≈ 0.049 per tick.
					targetDistanceRatio = (distanceToTarget - innerRangeForTargetDistance)/(ZOMBIE_VISIBILITY_RANGE_MAX - innerRangeForTargetDistance);
					targetDistanceRatio = (FP.One - targetDistanceRatio);
					if( targetDistanceRatio < (FP)0.15f ) targetDistanceRatio = (FP)0.15f;
					switch (zombieDifficultyLevel) 
					{
					case ZombieDifficultyLevel.kZombieDifficyltyLevel1:
					default:
						{
							targetDistanceRatio = targetDistanceRatio*(FP).3;
						}
						break;
						
					case ZombieDifficultyLevel.kZombieDifficyltyLevel2:
						{
							targetDistanceRatio = targetDistanceRatio*(FP).5;
						}
						break;
						
					case ZombieDifficultyLevel.kZombieDifficyltyLevel3:
						{
							targetDistanceRatio = targetDistanceRatio*(FP).65;
						}
						break;
						
					case ZombieDifficultyLevel.kZombieDifficyltyLevel4:
						{
							targetDistanceRatio = targetDistanceRatio*(FP)1.5;
						}
						break;
						
					case ZombieDifficultyLevel.kZombieDifficyltyLevel5:
					case ZombieDifficultyLevel.kZombieDifficyltyLevel6:
						{
							targetDistanceRatio = targetDistanceRatio*(FP)2;
						}
						break;
					}
				}
				
				// Exact zero marks a first sighting: the zombie turns toward the player and gets a
				// flat 0.25. After decay clamps it back to zero, the next sighting again counts as
				// a first.
				if (alertLevel == FP.Zero)
				{
					FP distanceXBetweenNearestPlayer = Body.Position.X - GetNearestPlayer().Body.Position.X;

					if ((distanceXBetweenNearestPlayer < FP.Zero && !IsGoingRight))
					{
						IsGoingRight = true;
					}
					else if ((distanceXBetweenNearestPlayer > FP.Zero && IsGoingRight))
					{
						IsGoingRight = false;
					}
				
					alertLevel += (FP)0.25f * FPSManager.sharedManager.LFPSRatioTS;
				}
				else
				{
					alertLevel += (FP)0.15f * targetDistanceRatio * FPSManager.sharedManager.LFPSRatioTS;
				}
			}
			else
			{
				alertLevel -= (FP)0.01f * FPSManager.sharedManager.LFPSRatioTS;
			}
			
			if (alertLevel < (FP)0f)
			{
				alertLevel = (FP)0f;
			}
			
			// Only values above 1 trigger the panic, so a level of exactly 1 waits for the next
			// increase.
			if (alertLevel > (FP)1f)
			{
				alertLevel = (FP)1f;
				
				MakeZombiePanicAndRunAway();
				moveTargetReason = MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_NO_REASON;
				
				// Sets the facing toward the side where the player stands when the panic starts.
				if (Body.Position.X <= GetNearestPlayer().Body.Position.X)
				{
					IsGoingRight = true;
				}
				else if (Body.Position.X > GetNearestPlayer().Body.Position.X)
				{
					IsGoingRight = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Counts down and, every 120 ticks, shows a yell face, scared when panicking or warlike and
	/// normal otherwise. The delay is reset before the template and laugh checks, so skipped yells
	/// still wait a full cycle. A face already in progress is not interrupted.
	/// </summary>
	protected void MakeGrowlCheck()
	{
		zombieGrowlDelay -= FPSManager.sharedManager.LFPSRatioTS;

		if (zombieGrowlDelay <= 0)
		{
			zombieGrowlDelay = 120;
			
			if (actorTemplate == ActorTemplates.kActorTemplate_ZombieDummy)
			{
				return;
			}
			if (hasZombieLaughed)
			{
				return;
			}
			
			if (moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC || moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_WARLIKE)
			{
				if( !zombieHead.makingFace )
				{
					zombieHead.makeFace(FaceTypes.kFaceType_scaredYell);
				}
			}
			else
			{
				if( !zombieHead.makingFace )
				{
					zombieHead.makeFace(FaceTypes.kFaceType_normalYell);
				}
			}
		}
	}

	protected void AddDebugSymbol()
	{
		
	}
	
	// Tranquilizers adds to draw down the tranquilizer ratio of the zombie, which makes them slower and move weirder
	protected void CheckTranquilizers()
	{
		// Each call drains tranquilizerRatio by 0.004 × effect × dart count. Two darts at effect 1
		// take 125 calls to go from 1 to 0, and then the zombie is marked caught by the
		// tranquilizer gun and asleep.
		if (tranquilizersOnActor > 0 && !IsHarpooned && !IsCaughtOnNetOrTrap && !IsDead && !isHideAnimationRunning && !IsSleeping)
		{
			tranquilizerRatio -= (FP)0.004f * tranquilizerEffectRatio * (FP)tranquilizersOnActor;
			
			if (tranquilizerRatio <= FP.Zero)
			{
				equipmentThatCaughtZombie = EquipmentIds.kEquipmentId_weaponTranquilizerGun;
				
				IsCaughtOnNetOrTrap = true;
				tranquilizerRatio = FP.Zero;
				IsSleeping = true;
			}
		}
	}
	
	protected void CheckSleeping()
	{
	}
	
	// Go on hiding, react to something or move around on their own
	protected void HandleGoingToSafty()
	{
		// Runs while isGoingToSafety is set. Priority is: rising from the ground, then playing the
		// hide pose, then panicking, then seeing something. In the last case WannaMove keeps the
		// false value ZombieTick gave it.
		MakeGrowlCheck();
		
		if (isSpawningFromGround)
		{
			// Hands hang low in front while rising, and the override keeps the normal arm
			// animation from replacing them.
			overrideHandAnimation = true;
			
			armIK1.targetPoint = new Vector2(20f + SelvaTia.Range(-5f, 5f), arm1.GetPositionY() - SelvaTia.Range(0f, 5f) - 15f);
			armIK2.targetPoint = new Vector2(20f + SelvaTia.Range(-1f, 1f) * 5f, arm2.GetPositionY() - SelvaTia.Range(0f, 1f) * 5f - 15f);
			
			UpdateGroundRisePose(0.02f);
			
			UpdateLegFrictionWithRatio(FP.Zero);
		}
		else if (isHideAnimationRunning)
		{
			UpdateGroundHidePose(0.025f);
			
			UpdateLegFrictionWithRatio(FP.Zero);
		}
		else if (moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC)
		{
			WannaMove = true;

			// A new hiding place is requested when the player stands between the zombie and its
			// current target, meaning the target and the zombie are on opposite sides of the
			// player's X.
			if (!clidingToEscapePlace && !runAwayToOtherDirection)
			{
				if((moveTarget.X > GetNearestPlayer().Body.Position.X && Body.Position.X < GetNearestPlayer().Body.Position.X) || (moveTarget.X < GetNearestPlayer().Body.Position.X && Body.Position.X > GetNearestPlayer().Body.Position.X))
				{
					FindGoodHidingPlaceAndSetItAsMovingTarget();
				}
			}
		}
		else if (seeSomethingScary || CheckVisibilityForNearestEnemy())
		{
		}
		else
		{
			WannaMove = false;
		}
	}
	
	// 人类反击僵尸 逃跑系统 处理僵尸的反击
	protected virtual void HandleReactingToPlayer()
	{
		// The first call picks a reaction from one draw: below 0.45 none, below 0.9 a jump,
		// otherwise back-and-forth. Holding a weapon replaces that with a throw when the player is
		// visible and throws are allowed, or with none. Later calls run the chosen reaction until
		// its delay expires. Ending clears the running flag and requests a hiding place, retrying
		// with the forced variant.
		bool shouldEndReaction = false;

		if (!isReactionAnimationRunning)
		{
			FP decideReaction = SelvaTia.RangeTS(0f, 1f);

			if (decideReaction < (FP)0.45f)
			{
				reactionAnimationType = ZombieReactionAnimationType.REACTION_ANIMATION_1_NO_ANIMATION;
			}
			else if (decideReaction < (FP)0.9f)
			{
				reactionAnimationType = ZombieReactionAnimationType.REACTION_ANIMATION_2_JUMP;
			}
			else
			{
				reactionAnimationType = ZombieReactionAnimationType.REACTION_ANIMATION_3_BACK_AND_FORTH;
			}
			
			if (hasWeaponToThrow)
			{
				if (CheckVisibilityForNearestEnemy() && !dynamiteThrowDisabled)
				{
					reactionAnimationType = ZombieReactionAnimationType.REACTION_ANIMATION_4_THROW_WEAPON;
				}
				else
				{
					reactionAnimationType = ZombieReactionAnimationType.REACTION_ANIMATION_1_NO_ANIMATION;
				}
			}
			
			if (reactionAnimationType == ZombieReactionAnimationType.REACTION_ANIMATION_1_NO_ANIMATION)
			{
				shouldEndReaction = true;
			}
			else if (reactionAnimationType == ZombieReactionAnimationType.REACTION_ANIMATION_2_JUMP)
			{
				// The jump reaction lasts 30 ticks and is counted down further below on later
				// calls.
				reactionAnimationDelay = 30;
				
				IsJumping = true;
				IsJumped = false;
				
				ApplyJumpForce(false);
				
				ShowJumpingAnimation();
			}
			else if (reactionAnimationType == ZombieReactionAnimationType.REACTION_ANIMATION_3_BACK_AND_FORTH)
			{
				// Back-and-forth picks a target up to 30 units away on the player's side. Its
				// short delay is counted down in ZombieTick's arrival code, which also zeroes it
				// when the player comes within 6.25.
				reactionAnimationDelay = SelvaTia.Range(0, 3) + 2;
				
				if (Body.Position.X < GetNearestPlayer().Body.Position.X)
				{
					moveTarget = new TSVector2(Body.Position.X + SelvaTia.RangeTS(0f, 1f) * (FP)30f, Body.Position.Y);
				}
				else
				{
					moveTarget = new TSVector2(Body.Position.X - SelvaTia.RangeTS(0f, 1f) * (FP)30f, Body.Position.Y);
				}
				
				moveTargetReason = MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_REACTION;
				
				WannaMove = true;
			}
			else if (reactionAnimationType == ZombieReactionAnimationType.REACTION_ANIMATION_4_THROW_WEAPON)
			{
				if (thrownWeaponType == ThrownWeaponTypes.kThrownWeaponTypeBubble)
				{
					reactionAnimationDelay = 1;
				}
				else if (thrownWeaponType == ThrownWeaponTypes.kThrownWeaponTypeJellyFish)
				{
					reactionAnimationDelay = 24;
				}
				else if (thrownWeaponType == ThrownWeaponTypes.kThrownWeaponTypeSnowball)
				{
					reactionAnimationDelay = 20;
				}
				else if (thrownWeaponType == ThrownWeaponTypes.kThrownWeaponTypeSilverware)
				{
					reactionAnimationDelay = 24;
				}
				else if (thrownWeaponType == ThrownWeaponTypes.kThrownWeaponTypeCloud)
				{
					reactionAnimationDelay = 1;
				}
				else if (throwDynamiteWhileRunning)
				{
					reactionAnimationDelay = 1;
				}
				else
				{
					reactionAnimationDelay = 50;
				}
				
				ThrowWeaponToPlayer();
			}
			
			isReactionAnimationRunning = true;
		}
		else if (reactionAnimationType == ZombieReactionAnimationType.REACTION_ANIMATION_3_BACK_AND_FORTH)
		{
			WannaMove = true;
			
			if (reactionAnimationDelay <= 0)
			{
				shouldEndReaction = true;
			}
		}
		else if (reactionAnimationType == ZombieReactionAnimationType.REACTION_ANIMATION_2_JUMP)
		{
			reactionAnimationDelay -= FPSManager.sharedManager.LFPSRatioTS;
			if (reactionAnimationDelay <= 0)
			{
				shouldEndReaction = true;
			}
		}
		else if (reactionAnimationType == ZombieReactionAnimationType.REACTION_ANIMATION_4_THROW_WEAPON)
		{
			reactionAnimationDelay -= FPSManager.sharedManager.LFPSRatioTS;
			
			if (reactionAnimationDelay <= 0)
			{
				shouldEndReaction = true;
			}
			
			// While cliding during a throw, a small upward speed of 0.3 is added each tick.
			if (clidingToEscapePlace)
			{
				AddSpeed(new TSVector2(0f, 0.3f));
			}
		}
		
		if (shouldEndReaction)
		{
			isReactionAnimationRunning = false;
			
			bool getHidePlaceResult = FindGoodHidingPlaceAndSetItAsMovingTarget();
			if (!getHidePlaceResult)
			{
				FindGoodHidingPlaceAndSetItAsMovingTarget(true);
			}
			return;
		}
	}
	
	// Main control function for zombie. Update is executed every action step
	protected virtual void ZombieTick()
	{
		// Main AI tick. It skips everything while paused, updates counters and alert, and resets
		// WannaMove and the hand override. It then runs exactly one behaviour branch chosen by
		// state priority, applies the surface and fall checks, moves or slows the body, and
		// finally picks arm animation and may switch into reacting.
		if (AIPaused)
		{
			return;
		}

		armAnimationDelay -= FPSManager.sharedManager.LFPSRatioTS;

		animationPhase++;

		if (animationPhase > 10000)
		{
			animationPhase = 0;
		}

		
		if (canSenseTraps)
		{
			UpdateClosestTrap();
		}

		// Alert is updated before the branch dispatch, so a panic that starts this tick already
		// drives this tick's behaviour.
		CheckSleeping();

		CheckAlertLevel();
		
		defaultArmIKSmoothingRation = 0.1f;
		
		// Also read by the movement section, so any branch that wants motion must set it after
		// this point.
		WannaMove = false;		// This variable and others will eventually change later in the function
		
		overrideHandAnimation = false;

		//
		// For loop if the zombie is in one of the following states. They would do a few pose animation accordingly
		//
		if (IsStunned)
		{

		}
		else if (IsCaughtOnNetOrTrap)
		{
			// Caught and harpooned zombies only count time. WannaMove stays false, so the
			// slow-down path runs.
			numberOfFramesAfterHasCaught += FPSManager.sharedManager.LFPSRatioTS;
		}
		else if (IsHarpooned)
		{
			numberOfFramesAfterHasCaught += FPSManager.sharedManager.LFPSRatioTS;
		}
		else if (isGoingToSafety)
		{
			// Handle the process of going to safety
			HandleGoingToSafty();
		}
		else if (isReactingToPlayer)
		{
			HandleReactingToPlayer();
		}
		else if (isSpawningFromGround)
		{
			// Same rising pose as in HandleGoingToSafty, at the slower rate of 0.015.
			overrideHandAnimation = true;
			
			armIK1.targetPoint = new Vector2(20f + SelvaTia.Range(-1f, 1f) * 5f, arm1.GetPositionY() - SelvaTia.Range(0f, 1f) * 5f - 15f);
			armIK2.targetPoint = new Vector2(20f + SelvaTia.Range(-1f, 1f) * 5f, arm2.GetPositionY() - SelvaTia.Range(0f, 1f) * 5f - 15f);
			
			UpdateGroundRisePose(0.015f);
			
			UpdateLegFrictionWithRatio(FP.Zero);
		}
		else if (isWaiting)
		{
			// Waiting, when current action is completed, this will look after a new action to do 
			waitingDelay -= FPSManager.sharedManager.LFPSRatioTS;
			if (waitingDelay <= 0)
			{
				DecideWhatToDoNext();
			}
			
			MakeGrowlCheck();
		}
		else
		{
			// Default function
			if (alertLevel == FP.Zero || moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC)
			{
				// Without a waiting or safety state, the zombie keeps walking toward moveTarget
				// only while fully calm or while panicking.
				WannaMove = true;
			}
			
			MakeGrowlCheck();
		}


		//
		// If the actor is spawned existing or has cleared up the ground
		// brush them off and let them see if the player is nearby
		//
		bool shouldStopBrushingOffGroundDirt = false;

		// A surfaced calm zombie stands still until a player first comes within 34.375
		// horizontally. From then on it is released through DecideWhatToDoNext.
		if (isOnSurfaceBecauseOfEdibleItem || spawnedAboveGround)
		{
			if (moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_CALM && !playerBeenCloseToZombie)
			{
				if (TSMath.Abs(Body.Position.X - GetNearestPlayer().Body.Position.X) < 34.375f)
				{
					playerBeenCloseToZombie = true;
					DecideWhatToDoNext();
				}
				else
				{
					shouldStopBrushingOffGroundDirt = true;
				}
			}
		}

		if (shouldStopBrushingOffGroundDirt)
		{
			WannaMove = false;
		}

		//
		// If dead, stop everything and the script ends here
		//
		if (IsBodySwitchedToRagdoll)
		{
			return;
		}
		
		// Below this height no movement is attempted this tick.
		if (Body.Position.Y < -0.15625f)
		{
			WannaMove = false;
		}
		
		TSVector2 moveDirection = TSVector2.Zero;	// Direction diff between the actor position and where he wants to move
		
		FP moveTargetDistance = FP.Zero;

		if (WannaMove)
		{
			if(moveTargetReason == MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_ESCAPE && !hasZombieLaughed)
			{
				if (TSMath.Abs(Body.Position.X - moveTarget.X) < (FP)15.625f)
				{
					MakeZombieLaughWithVolume(0.5f);
				}
			}
			
			// Arrival tolerance in X is 1.2, or the tighter 0.22 when walking to bait.
			moveTargetDistance = (FP)1.2f;
			if (moveTargetReason == MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_BAIT)
			{
				moveTargetDistance = (FP)0.22f;
			}
			
			// On arrival moveDirection stays zero, so the speed and force applied later add
			// nothing horizontal and the facing is left unchanged.
			if (TSMath.Abs(Body.Position.X - moveTarget.X) < moveTargetDistance)
			{
				if (moveTargetReason == MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_HIDE)
				{
					// Arriving at a hiding place moves every torso and body fixture into the
					// spawning-zombie collision category and mask, then starts the hide pose
					// through isGoingToSafety and isHideAnimationRunning.
					groundRisePose = FP.Zero;
					
					List<Fixture> cachedFixture = physicComponent.TorsoBody.FixtureList;
					
					for (int i=0; i<cachedFixture.Count; ++i)
					{
						cachedFixture[i].CollisionCategories = ZCPhysicHelper.CATEGORY_SPAWNING_ZOMBIE;
						cachedFixture[i].CollidesWith = ZCPhysicHelper.MASK_SPAWNING_ZOMBIE;
					}
					
					cachedFixture = Body.FixtureList;
					for (int i=0; i<cachedFixture.Count; ++i)
					{
						cachedFixture[i].CollisionCategories = ZCPhysicHelper.CATEGORY_SPAWNING_ZOMBIE;
						cachedFixture[i].CollidesWith = ZCPhysicHelper.MASK_SPAWNING_ZOMBIE;
					}
					
					isGoingToSafety = true;
					isHideAnimationRunning = true;
				}
				// 人类反击僵尸 逃跑系统 完成zombie和humanoid的逃跑hide的处理
				else if(moveTargetReason == MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_REACTION)
				{
					if(reactionAnimationType == ZombieReactionAnimationType.REACTION_ANIMATION_3_BACK_AND_FORTH)
					{
						reactionAnimationDelay -= FPSManager.sharedManager.LFPSRatioTS;
						
						// A player within 6.25 (squared 39.0625) ends the back-and-forth at once.
						// Otherwise the zombie picks a new target within ±3.125 and keeps pacing.
						if (TSVector2.DistanceSquared(Body.Position, GetNearestPlayer().Body.Position) < (6.25f * 6.25f))
						{
							reactionAnimationDelay = 0;
						}
						else
						{
							moveTarget = new TSVector2(Body.Position.X + SelvaTia.RangeTS(-3.125f, 3.125f), Body.Position.Y);
							
							moveTargetReason = MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_REACTION;
						}
					}
				}
				else
				{
					DecideWhatToDoNext();
				}
			}
			else
			{
				// Ramp-up. With variation 0.5 and CALM's ×2.5 applied after the add, speedRatio
				// goes 0.05, 0.175, 0.4875 and then hits the cap of 1 on the fourth tick. Without
				// the multiplier it needs about 24 ticks: 13 at +0.02, then +0.07 steps.
				if( speedRatio < (FP).25 )
				{
					speedRatio += speedRatioVariation*(FP).02 + (FP).01;
				}
				else
				{
					speedRatio += speedRatioVariation*(FP).06 + (FP).04;
				}
				
				if (moodState== ZombieMoodState.ZOMBIE_MOOD_STATE_CALM)
				{
					speedRatio *= (FP)2.5f;
				}
				
				if (speedRatio > FP.One)
				{
					speedRatio = FP.One;
				}

				bool isRunning = false;

				if (moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC)
				{
				}
				
				bool isGoingRight = false;

				// Vector from the zombie to the nearest player, used for the melee reach test.
				TSVector2 playerDistanceToZombie = GetNearestPlayer().Body.Position - Body.Position;

				// A melee swing starts when the player is not stunned and stands in front within
				// 1.4 horizontally and 1.56 vertically, and no reaction or attack is already
				// running.
				if (!isReactionAnimationRunning && !meleeAttackAnimationPlaying && GetNearestPlayer() != null && GetNearestPlayer().IsStunned == false)
				{
					if ((IsGoingRight && playerDistanceToZombie.X > FP.Zero && playerDistanceToZombie.X <= 1.4f) || (!IsGoingRight && playerDistanceToZombie.X < FP.Zero && playerDistanceToZombie.X > -1.4f))
					{
						if (TSMath.Abs(playerDistanceToZombie.Y) <= 1.56f)
						{
							PerformMeleeAttack(MeleeAttackType.MELEE_ATTACK_TYPE_NORMAL);
						}
					}
				}

				bool haveToStopMoving = false;

				// During a swing, no move direction is set, so the force step below pushes nothing
				// horizontally. The rest of the movement block still runs for this tick.
				if (meleeAttackAnimationPlaying)
				{
					haveToStopMoving = true;
					WannaMove = false;
				}

				if (!haveToStopMoving)
				{
					if (moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC || runningAwayFromLevelBecauseOfEnding)
					{
						isRunning = true;
					}
					// Equal X counts as going left.
					if (Body.Position.X < moveTarget.X)
					{
						isGoingRight = true;
					}
					else
					{
						isGoingRight = false;
					}
					// 人类反击僵尸 逃跑系统
					if (isGoingRight)
					{
						moveDirection.Set(FP.One, FP.Zero);
						IsGoingRight = true;
					}
					else
					{
						moveDirection.Set(-FP.One, FP.Zero);
						IsGoingRight = false;
					}
				}
				
				// He donwt like the bait, still he gotta carry it
				if (runningAwayWithBait)
				{
					// Carrying bait forces running and holds both hands up about 25 pixels above
					// the arms.
					isRunning = true;
					
					overrideHandAnimation = true;
					
					armIK1.targetPoint = new Vector2(SelvaTia.Range(-1f, 1f) * 3f, arm1.GetPositionY() - SelvaTia.Range(0f, 1f) * 2f + 25f);
					armIK2.targetPoint = new Vector2(SelvaTia.Range(-1f, 1f) * 3f, arm2.GetPositionY() - SelvaTia.Range(0f, 1f) * 2f + 25f);
				}

				if (isRunning)
				{
					// When the evade timer expires, dynamite throwing is re-enabled only if both
					// dynamite flags are set and the zombie is at least about 3.31 from
					// hidePosition. Otherwise an evade jump is requested unless reacting. Either
					// way the timer is refilled.
					if (zombieEvadeJumpDelay <= 0f)
					{
						bool evadeWithJump = true;
						
						bool shouldThrowDynamite = throwDynamiteWhileRunning && dynamiteThrowDisabled;
						
						FP distanceToHidePlace = TSVector2.DistanceSquared(Body.Position, hidePosition);
						if (distanceToHidePlace < (FP)10.9375f)
						{
							shouldThrowDynamite = false;
						}
						
						if (shouldThrowDynamite)
						{
							dynamiteThrowDisabled = false;
						}
						else
						{
							//
							// Random jump so that, he can be a bit more unpredictable... Still look like a mad man
							//
							if (!isReactionAnimationRunning)
							{
								performEvadeJump = true;
							}
						}
						
						ResetZombieEvadeJumpDelay();
					}
					else if (zombieEvadeJumpDelay > 0f)
					{
						zombieEvadeJumpDelay -= FPSManager.sharedManager.LFPSRatioTS;
					}


					// 人类反击僵尸 逃跑系统 僵尸run away to the safety is faster
					
					FP distanceToNearestPlayer = TSVector2.Distance(Body.Position, GetNearestPlayer().Body.Position);
					// Defaults before the switch are the Level4 values. Level5 and Level6 keep the
					// default overall ratio.
					FP runningStateNeighbourSpeedRatio = 0.5f;
					FP runningStateNeighbourSpeedRatioFarDistance = 9.375f; // 远离玩家的话，增加速度
					FP runningStateNeighbourSpeedRatioOverall = FP.One;
					switch (zombieDifficultyLevel)
					{
						case ZombieDifficultyLevel.kZombieDifficyltyLevel1:
						default:
						{
							runningStateNeighbourSpeedRatio = 0.6f;
							runningStateNeighbourSpeedRatioFarDistance = 6.25f;
							runningStateNeighbourSpeedRatioOverall = 0.6f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel2:
						{
							runningStateNeighbourSpeedRatio = 0.6f;
							runningStateNeighbourSpeedRatioFarDistance = 7.8125f;
							runningStateNeighbourSpeedRatioOverall = 0.8f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel3:
						{
							runningStateNeighbourSpeedRatio = 0.7f;
							runningStateNeighbourSpeedRatioFarDistance = 7.8125f;
							runningStateNeighbourSpeedRatioOverall = 0.85f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel4:
						{
							runningStateNeighbourSpeedRatio = 0.5f;
							runningStateNeighbourSpeedRatioFarDistance = 9.375f;
							runningStateNeighbourSpeedRatioOverall = 1f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel5:
						{
							runningStateNeighbourSpeedRatio = 1.2f;
							runningStateNeighbourSpeedRatioFarDistance = 10.9375f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel6:
						{
							runningStateNeighbourSpeedRatio = 1.4f;
							runningStateNeighbourSpeedRatioFarDistance = 12.5f;
						}
							break;
					}

					// 20150301 add 逃跑加速
					FP extraRunningSpeedScaleDueToSpeedSkill = FP.One + speedRatioFromRocket*FP.One;

					upperBodyRotationFromJetpack = 10 * speedRatioFromRocket.AsFloat() + rotationFromFlying;
					
					FP runningSpeed = zombieMovementSpeedWhenRunning;
					if (clidingToEscapePlace)
					{
						// Only this tick's speed is cut while cliding; the stored running speed
						// stays as it is.
						runningSpeed *= (FP)0.95f * (FP)0.95f;
					}
					

					// 逃跑加速
					MaxSpeed = runningSpeed * speedRatio * extraRunningSpeedScaleDueToSpeedSkill;
					
					// Near the player the speed is boosted by 1 + r − r·d/far, which is 1 + r at
					// distance 0 and 1 at the far threshold. For Level4, r = 0.5 and far = 9.375,
					// so at d = 4.6875 the multiplier is 1.25.
					if (distanceToNearestPlayer < runningStateNeighbourSpeedRatioFarDistance)
					{
						MaxSpeed *= FP.One + runningStateNeighbourSpeedRatio - (runningStateNeighbourSpeedRatio * (distanceToNearestPlayer/runningStateNeighbourSpeedRatioFarDistance));
					}

					// Levels 1 and 2 and unlisted values skip the far-distance slowdown. Level3
					// and above apply it past 17.1875, or 18.75 for Level5 and Level6.
					bool shouldApplyZombieAlwaysTryToEscapeTheImmediatePlayer = true;
					FP stateFleeingNeighbourToImmediatePlayerDistanceOffsetToSpeedUp = 4.6875f;

					FP stateFleeingNeighbourToImmediatePlayerDistanceToSpeedUp = 17.1875f;
					float stateFleeingNeighbourToImmediatePlayerSpeedUpRatio = 0.4f;
					switch (zombieDifficultyLevel)
					{
						case ZombieDifficultyLevel.kZombieDifficyltyLevel1:
						case ZombieDifficultyLevel.kZombieDifficyltyLevel2:
						default:
						{
							shouldApplyZombieAlwaysTryToEscapeTheImmediatePlayer = false; // 不减速
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel3:
						{
							stateFleeingNeighbourToImmediatePlayerSpeedUpRatio = 0.35f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel4:
						{
							stateFleeingNeighbourToImmediatePlayerSpeedUpRatio = 0.4f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel5:
						{
							stateFleeingNeighbourToImmediatePlayerDistanceToSpeedUp = 18.75f;
							stateFleeingNeighbourToImmediatePlayerSpeedUpRatio = 0.6f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel6:
						{
							stateFleeingNeighbourToImmediatePlayerDistanceToSpeedUp = 18.75f;
							stateFleeingNeighbourToImmediatePlayerSpeedUpRatio = 0.6f;
						}
							break;
					}

					if (shouldApplyZombieAlwaysTryToEscapeTheImmediatePlayer && distanceToNearestPlayer > stateFleeingNeighbourToImmediatePlayerDistanceToSpeedUp)
					{
						// Maps the extra distance onto 0–1 over 4.6875 and reduces speed by ratio
						// × fraction. For Level4 at d = 19.53125: (2.34375/4.6875) = 0.5, so
						// MaxSpeed × (1 − 0.4·0.5) = 0.8.
						FP speedChangeRatio = (distanceToNearestPlayer - stateFleeingNeighbourToImmediatePlayerDistanceToSpeedUp) / stateFleeingNeighbourToImmediatePlayerDistanceOffsetToSpeedUp;
						if (speedChangeRatio < (FP)0)
						{
							speedChangeRatio = (FP)0;
						}
						if (speedChangeRatio > (FP)1)
						{
							speedChangeRatio = (FP)1;
						}
						
						if (runningAwayFromLevelBecauseOfEnding && speedChangeRatio > 0.25f)
						{
							speedChangeRatio = 0.25f;
						}
						
						MaxSpeed *= FP.One - stateFleeingNeighbourToImmediatePlayerSpeedUpRatio * speedChangeRatio;
					}
				}
				else
				{
					// 降低僵尸在一级的速度
					
					FP finalSpeedScale = FP.One;
					
					switch (zombieDifficultyLevel)
					{
						case ZombieDifficultyLevel.kZombieDifficyltyLevel1:
						default:
						{
							finalSpeedScale = 0.6f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel2:
						{
							finalSpeedScale = 0.7f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel3:
						{
							finalSpeedScale = 0.9f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel4:
						{
							finalSpeedScale = 1.1f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel5:
						{
							finalSpeedScale = 1.2f;
						}
							break;
						case ZombieDifficultyLevel.kZombieDifficyltyLevel6:
						{
							finalSpeedScale = 1.3f;
						}
							break;
					}
					
					// Walking speed uses no speedRatio term. The scale runs from 0.6 at Level1 to
					// 1.3 at Level6.
					MaxSpeed = zombieMovementSpeed * finalSpeedScale;
				}

				// Read by SetArmsAnimationTargetForType to choose the running arm pose.
				isActorRunning = isRunning;

				bool shouldSpeedUpJumpSinceAlreadyMovedSmallDistance = false;
				// Minimum progress of 0.15625 in the facing direction counts as moving.
				// Tranquilized zombies with no ground ahead, or attacking ones, are also treated
				// as progressing.
				FP minmumMovingDistance = 2.5f * (FP)0.0625f;

				if (IsGoingRight && Body.Position.X - lastShortDistancePosition > minmumMovingDistance ||
				    !IsGoingRight && Body.Position.X - lastShortDistancePosition < -minmumMovingDistance)
				{
					shouldSpeedUpJumpSinceAlreadyMovedSmallDistance = true;
				}

				// if zombie is stucked, smalll jump
				if (shouldSpeedUpJumpSinceAlreadyMovedSmallDistance || (tranquilizersOnActor > 0 && IsGroundFrontOfActor() == false) || meleeAttackAnimationPlaying)
				{
					numberOfFramesSinceMovedShortDistance = 0;
					lastShortDistancePosition = Body.Position.X;
				}
				else
				{
					numberOfFramesSinceMovedShortDistance += FPSManager.sharedManager.LFPSRatioTS;
				}
				
				// 僵尸一跳过cliff的时候直接朝目的地飞去
				bool evadeToDirectionAndFinishTaskToReachDestination = false;
				bool shouldJumpAtCliff = false;
				
				if (isNearCliff)
				{
					// A cliff jump is forced when the target lies more than 6.25 beyond the zombie
					// in the cliff's facing direction.
					if ((nearestCliffFacingRight && moveTarget.X > Body.Position.X + (FP)6.25f) || (!nearestCliffFacingRight && moveTarget.X < Body.Position.X - (FP)6.25f))
					{
						shouldJumpAtCliff = true;
					}
				}
				
				bool shouleJumpBecauseFoundPlayerIsStunned = false;
				
				if (GetNearestPlayer().IsStunned && !IsJumping)
				{
					// Jumps when a stunned player stands within 3.125 ahead of the zombie.
					if (((IsGoingRight && Body.Position.X < GetNearestPlayer().Body.Position.X && TSMath.Abs(Body.Position.X - GetNearestPlayer().Body.Position.X) < (FP)3.125f) || (!IsGoingRight && Body.Position.X > GetNearestPlayer().Body.Position.X && TSMath.Abs(Body.Position.X - GetNearestPlayer().Body.Position.X) < (FP)3.125f)))
					{
						shouleJumpBecauseFoundPlayerIsStunned = true;
					}
				}

				bool shouldJumpToAvoidWallAndStairWhileRunning = false;

				bool shouldJumpToStableGround = false;

				// A panicking zombie that has made no short progress for more than 5 ticks while
				// heading toward its target with ground ahead jumps.
				if (numberOfFramesSinceMovedShortDistance > 5 && moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC)
				{
					if (IsGoingRight && moveTarget.X > Body.Position.X || (!IsGoingRight && moveTarget.X < Body.Position.X))
					{
						if (IsGroundFrontOfActor())
						{
							shouldJumpToStableGround = true;
						}
					}
				}
				
				bool isMovingIntensively = false;
				float intensivelyMovingDistance = 0.9375f;
				if (IsGoingRight && Body.Position.X - lastFarDistancePosition > intensivelyMovingDistance || (!IsGoingRight && Body.Position.X - lastFarDistancePosition < -intensivelyMovingDistance))
				{
					isMovingIntensively = true;
				}
				
				// Far progress needs 0.9375. Without it the counter grows only while panicking.
				if (isMovingIntensively || tranquilizersOnActor > 0 && !IsGroundFrontOfActor() || (meleeAttackAnimationPlaying || isReactionAnimationRunning))
				{
					numberOfFramesSinceMovedFarDistance = 0;
					lastFarDistancePosition = Body.Position.X;
				}
				else if (moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC)
				{
					numberOfFramesSinceMovedFarDistance += FPSManager.sharedManager.LFPSRatioTS;
				}
				
				// After more than 100 ticks without far progress toward the target with ground
				// ahead, the zombie flips its run-away direction and asks for a forced hiding
				// place.
				if (numberOfFramesSinceMovedFarDistance > 100)
				{
					if (IsGoingRight && moveTarget.X > Body.Position.X || (!IsGoingRight && moveTarget.X < Body.Position.X))
					{
						if (IsGroundFrontOfActor())
						{
							runAwayToOtherDirection = !runAwayToOtherDirection;
							FindGoodHidingPlaceAndSetItAsMovingTarget(true);
							numberOfFramesSinceMovedFarDistance = 0;
							lastFarDistancePosition = Body.Position.X;
						}
					}
				}

				// Plain stuckness jumps only when a draw is below 0.7 and otherwise calls
				// DecideWhatToDoNext. Every other trigger jumps unconditionally. Jumps never start
				// mid-air.
				if (numberOfFramesSinceMovedShortDistance > delayForChangingDestinationWhenStuck || shouleJumpBecauseFoundPlayerIsStunned || shouldJumpToAvoidWallAndStairWhileRunning || shouldJumpToStableGround || shouldJumpAtCliff || evadeToDirectionAndFinishTaskToReachDestination || performEvadeJump)
				{
					// the zombie is stuck, try jump a bit get the dude away
					numberOfFramesSinceMovedShortDistance = 0;
					lastShortDistancePosition = Body.Position.X;
					
					FP jumpChance = (FP)0.7f;
					
					if (SelvaTia.RangeTS(0f, 1f) < jumpChance || shouleJumpBecauseFoundPlayerIsStunned || shouldJumpToAvoidWallAndStairWhileRunning || shouldJumpToStableGround || shouldJumpAtCliff || evadeToDirectionAndFinishTaskToReachDestination || performEvadeJump)
					{
						if (!IsJumping)
						{
							IsJumping = true;
							IsJumped = false;

							// JumpSpeed is overridden to 10 or 15 only for this ApplyJumpForce and
							// restored right after, so the stored jump speed is unchanged.
							FP backUpJumpSpeed = JumpSpeed;
							
							if (shouldJumpToAvoidWallAndStairWhileRunning)
							{
								JumpSpeed = 10;
							}
							
							if (shouldJumpAtCliff)
							{
								JumpSpeed = 15;
							}
							
							if (CanJump || IsGroundUnderLegs())
							{
								if (evadeToDirectionAndFinishTaskToReachDestination)
								{
									CheckSuitableLandingArea();
								}
								
								performEvadeJump = false;
							}
							
							ApplyJumpForce(false);
							
							ShowJumpingAnimation();

							JumpSpeed = backUpJumpSpeed;
						}
					}
					else
					{
						DecideWhatToDoNext();
					}
				}
			}
			
			if (clidingToEscapePlace)
			{
				// Cliding friction fades over 60 ticks. At tick 50 ClidingAnimationEnded is called
				// while clidingAnimationEnded is false. While falling, velocity.Y × (1 − n/60) is
				// passed to AddSpeed, so at n = 30 and a fall of -4 it passes -2.
				numberOfFramesClidingToEscapePlace += FPSManager.sharedManager.LFPSRatioTS;
				int stopRotationFramePoint = 60;
				
				if (numberOfFramesClidingToEscapePlace >= ((FP)stopRotationFramePoint - (FP)10) && !clidingAnimationEnded)
				{
					ClidingAnimationEnded();
				}
				
				if (numberOfFramesClidingToEscapePlace > stopRotationFramePoint)
				{
					numberOfFramesClidingToEscapePlace = stopRotationFramePoint;
				}
				
				FP cliDingFrictionRatio = FP.One - ((FP)numberOfFramesClidingToEscapePlace / (FP)stopRotationFramePoint);
				
				FP clidingDownSpeed = Body.LinearVelocity.Y;

				if (clidingDownSpeed < FP.Zero)
				{
					AddSpeed(new TSVector2(FP.Zero, Body.LinearVelocity.Y * cliDingFrictionRatio));
				}
			}
			
			
			FP lowSpeedAddition = (FP)0.95f;
			FP normalSpeedAddition = (FP)6f;
			FP normalForceAddition = (FP)32f;
			// Force curve 1 − cos(speedRatio·π/2) gives 0 at speedRatio 0, about 0.293 at 0.5 and
			// 1 at 1. At full ratio, moving right adds speed 0.05·6 = 0.3 and force 0.95·32 =
			// 30.4.
			FP normalSpeedChangeRatio = FP.One - TSMath.Cos(speedRatio * TSMath.PiOver2);
			
			TSVector2 normalSpeed = new TSVector2(moveDirection.X * ((FP)1f - lowSpeedAddition) * normalSpeedAddition * normalSpeedChangeRatio, moveDirection.Y * (FP.One - lowSpeedAddition) * normalSpeedAddition * normalSpeedChangeRatio);
			TSVector2 normalForce = new TSVector2(moveDirection.X * lowSpeedAddition * normalForceAddition * normalSpeedChangeRatio, moveDirection.Y * lowSpeedAddition * normalForceAddition * normalSpeedChangeRatio);

			AddSpeed(normalSpeed);
			
			ApplyForce(normalForce);
			
			// Zero direction, such as on arrival or during an attack, leaves the facing as it was.
			if (moveDirection.X > FP.Zero)
			{
				IsGoingRight = true;
			}
			else if (moveDirection.X < FP.Zero)
			{
				IsGoingRight = false;
			}
			
			UpdateLegFrictionWithRatio(FP.One);
		}// END OF 'IF WANTS TO MOVE'
		else
		{
			// Standing still keeps the stuck anchors at the current X so idle time never counts as
			// being stuck. speedRatio falls by 0.1 per tick, from 1 to 0 in 10 ticks.
			numberOfFramesSinceMovedShortDistance = 0;
			lastShortDistancePosition = Body.Position.X;
			
			numberOfFramesSinceMovedFarDistance = 0;
			lastFarDistancePosition = Body.Position.X;
			
			// Slow down
			speedRatio -= (FP)0.1f;
			
			if (speedRatio < FP.Zero)
			{
				speedRatio = FP.Zero;
			}
			
			UpdateLegFrictionWithRatio(FP.Zero);
			
			isActorRunning = false;
		}

		// Falling below this height triggers the laugh unless the zombie is spawning from the
		// ground.
		if (Body.Position.Y < -1.5625f && !isSpawningFromGround)
		{
			MakeZombieLaughWithVolume(0.7f);
		}

		// Arm priority each tick: attack or throw targets first, then eating swaps every 40 ticks
		// while fully calm, then the normal pose when its delay has expired, unless a branch
		// overrode the hands or the hide pose is running.
		if (meleeAttackAnimationPlaying || throwingWeapon)
		{
			defaultArmIKSmoothingRation = 1f;
			armIK1.useInOutSmoothing = false;
			armIK2.useInOutSmoothing = false;
			
			armIK1.targetPoint = new Vector2(_arm1AttackTargetX, _arm1AttackTargetY);
			armIK2.targetPoint = new Vector2(_arm2AttackTargetX, _arm2AttackTargetY);
			
			UpdateLegFrictionWithRatio(FP.Zero);
		}
		else if (isEatingBaitOrItem && alertLevel == FP.Zero)
		{
			if (armAnimationDelayForEating <= 0)
			{
				armAnimationDelayForEating = 40;
				
				SetArmsAnimationTargetForType(ARM_ANIMATION_TYPE_EATING);
			}
			else
			{
				armAnimationDelayForEating -= FPSManager.sharedManager.LFPSRatioTS;
			}
		}
		else if (!overrideHandAnimation)
		{
			if (armAnimationDelay <= 0 && !isHideAnimationRunning)
			{
				SetArmsAnimationTargetForType(ARM_ANIMATION_TYPE_NORMAL);
			}
		}
		
		// A panicking zombie holding a throwable weapon switches from going to safety to reacting
		// when it can see the player. The visibility check is last, so it runs only when the
		// cheaper conditions hold. Bubble throwers keep their facing, and everyone else turns
		// toward the player.
		if (hasWeaponToThrow && !throwingWeapon && moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_PANIC && !dynamiteThrowDisabled && CheckVisibilityForNearestEnemy())
		{
			isReactingToPlayer = true;
			isGoingToSafety = false;
			
			if (thrownWeaponType != ThrownWeaponTypes.kThrownWeaponTypeBubble)
			{
				if (GetNearestPlayer().Body.Position.X > Body.Position.X)
				{
					IsGoingRight = true;
				}
				else
				{
					IsGoingRight = false;
				}
			}
		}
	}
	
	protected void AddPossibleSurfBoard()
	{
		
	}
	
	protected void AddPossibleBalloon()
	{
		
	}
	
	protected void UpdateClosestTrap()
	{
		
	}
	
	protected void UpdateGroundHidePose(float ratio)
	{
	}
	
	protected void UpdateGroundRisePose(float ratio)
	{
	}
	
	// 人类反击僵尸 逃跑系统 处理僵尸的逃跑目的地
	protected bool FindGoodHidingPlaceAndSetItAsMovingTarget(bool forceLeaveLevel = false)
	{
		// Only the run-in-circle mode is handled. It alternates the target between 4.6875 right
		// and left of the spawn point, switches to going to safety and returns true. In every
		// other case it returns false and changes nothing, so callers' forced retries also return
		// false.
		bool getHidePlaceFromScript = false;
		
		if (runInCircle)
		{
			if (!runningInCircleRight)
			{
				moveTarget = new TSVector2(initialSpawnPosition.X + 4.6875f, initialSpawnPosition.Y);
				runningInCircleRight = true;
			}
			else
			{
				moveTarget = new TSVector2(initialSpawnPosition.X - 4.6875f, initialSpawnPosition.Y);
				runningInCircleRight = false;
			}
			
			isReactingToPlayer = false;
			isGoingToSafety = true;
			moveTargetReason = MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_RUN_IN_CIRCLE;
			
			isReactionAnimationRunning = false;
			getHidePlaceFromScript = true;

			return true;
		}
		
		return getHidePlaceFromScript;
	}
	
	
	// 人类反击僵尸 逃跑系统
	protected void ThrowWeaponToPlayer()
	{
		
	}
	
	// two different random decides when to stop to handle their own stuff or going somewhere.
	protected void DecideWhatToDoNext()
	{
		// Picks the next activity. ESCAPE and HIDE targets are kept, run-in-circle flips sides,
		// wander mode steps within ±3.125, and warlike zombies head for the player. Otherwise two
		// draws choose between hiding, waiting with an idle animation, or walking to a nearby
		// point.
		if (moveTargetReason == MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_ESCAPE || moveTargetReason == MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_HIDE)
		{
			return;
		}
		
		if (moveTargetReason == MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_RUN_IN_CIRCLE)
		{
			FindGoodHidingPlaceAndSetItAsMovingTarget();
			
			return;
		}
		
		isWaiting = false;
		isIdleAnimationPlaying = false;
		
		// 人类反击僵尸 逃跑系统 树林附近出来的僵尸剪刀石头布系统
		if (zombiesWanderAimlesly)
		{
			moveTarget = new TSVector2(Body.Position.X + SelvaTia.RangeTS(-3.125f, 3.125f), Body.Position.Y);
			
			return;
		}
		
		bool shouldLeaveMap = false;
		
		if (runningAwayFromLevelBecauseOfEnding)
		{
			shouldLeaveMap = true;
		}
		
		if (moodState == ZombieMoodState.ZOMBIE_MOOD_STATE_WARLIKE)
		{
			moveTarget = GetNearestPlayer().Body.Position;
			
			return;
		}
		
		FP continueHiding = SelvaTia.RangeTS(0f, 1f);
		FP idling = SelvaTia.RangeTS(0f, 1f);
		FP surfaceMaximumProbility = (FP)0.2f;
		
		// Adding 0.2 to a draw below 0.2 lifts it to at least 0.2, so while frameOnSurface is
		// below preferedframeOnSurface the hiding branch is only reachable through shouldLeaveMap.
		if (frameOnSurface < preferedframeOnSurface && continueHiding < surfaceMaximumProbility)
		{
			continueHiding += surfaceMaximumProbility;
		}
		
		if (continueHiding < surfaceMaximumProbility || shouldLeaveMap)
		{
			bool getHidePlaceResult = FindGoodHidingPlaceAndSetItAsMovingTarget();
			if (!getHidePlaceResult)
			{
				FindGoodHidingPlaceAndSetItAsMovingTarget(true);
			}
		}
		else if (idling < (FP)0.3f)
		{
			// Idling takes 30% of the cases that do not hide. The idle type is split into quarters
			// by a third draw, and the wait lasts 60 plus 0–150 ticks after rounding.
			isIdleAnimationPlaying = true;
			
			isWaiting = true;
			
			FP idleAnimationProbility = SelvaTia.RangeTS(0f, 1f);
			
			if (idleAnimationProbility < (FP)0.25f)
			{
				idleAnimationType = IdleAnimationType.IDLE_ANIMATION_1_BODY_ROTATION;
			}
			else if (idleAnimationProbility < (FP)0.5f)
			{
				idleAnimationType = IdleAnimationType.IDLE_ANIMATION_2_ARM_ANIMATION;
			}
			else if (idleAnimationProbility < (FP)0.75f)
			{
				idleAnimationType = IdleAnimationType.IDLE_ANIMATION_3_UP_DOWN;
			}
			else
			{
				idleAnimationType = IdleAnimationType.IDLE_ANIMATION_4_FACE;
			}
			
			waitingDelay = TSMath.Round((FP)60 + SelvaTia.RangeTS(0f, 150f)).AsInt();
		}
		else
		{
			// Walks up to 6.25 either way, at least 1.25. The target is then kept at least 4.6875
			// short of the player's X. For example, at X 0 with the player at 5, a draw of 3 is
			// clamped to 0.3125.
			moveTarget = Body.Position + new TSVector2(SelvaTia.RangeTS(-6.25f, 6.25f), FP.Zero);
			
			FP XDiff = TSMath.Abs(moveTarget.X - Body.Position.X);
			FP minMove = 1.25f;
			
			if (XDiff < minMove)
			{
				if (SelvaTia.RangeTS(0f, 1f) < (FP)0.5f)
				{
					moveTarget = new TSVector2(Body.Position.X + minMove, Body.Position.Y);
				}
				else
				{
					moveTarget = new TSVector2(Body.Position.X - minMove, Body.Position.Y);
				}
			}
			
			FP minDistanceForPlayer = (FP)4.6875f;
			
			FP distanceXBetweenNearestPlayer = GetNearestPlayer().Body.Position.X - Body.Position.X;

			// A player at exactly the same X takes the else branch and is treated as being on the
			// left.
			if (distanceXBetweenNearestPlayer > FP.Zero)
			{
				if (moveTarget.X > GetNearestPlayer().Body.Position.X - minDistanceForPlayer)
				{
					moveTarget = new TSVector2(GetNearestPlayer().Body.Position.X - minDistanceForPlayer, Body.Position.Y);
				}
			}
			else
			{
				if (moveTarget.X < GetNearestPlayer().Body.Position.X + minDistanceForPlayer)
				{
					moveTarget = new TSVector2(GetNearestPlayer().Body.Position.X + minDistanceForPlayer, Body.Position.Y);
				}
			}
			
			moveTargetReason = MoveTargetReason.ZOMBIE_MOVE_TARGET_REASON_NO_REASON;
		}
	}
	
	protected void MakeZombieLaughWithVolume(float volume)
	{
		
	}
	
	protected void ResetZombieEvadeJumpDelay()
	{
		// The next evade decision comes after 600 to 1200 ticks.
		zombieEvadeJumpDelay = SelvaTia.Range(10 * 60, 20 * 60);
	}
	
	// 僵尸从悬崖跳到目的地
	protected void CheckSuitableLandingArea()
	{
		
	}
	
	protected void ClidingAnimationEnded()
	{
		
	}

	protected override void HumanoidHaprooned()
	{
		// Harpooning ends any stun, restores tranquilizerRatio to 1 and drops the limb IKs after
		// the base handling.
		base.HumanoidHaprooned();

		IsHarpooned = true;
		StunEnded();

		tranquilizerRatio = FP.One;

		RemoveLimbIKs();
	}

	public void AddDamageAddition(int damageAddition)
	{
		// Accumulates a flat damage bonus. InitPlayer folds it in when it computes damage, so
		// calls made later do not change the current value.
		this.damageAddition += damageAddition;
	}

	public void AddDamageAdditionPercent(FP damageAdditionPercent)
	{
		// Accumulates a damage percent, applied as a multiplier of 1 plus the sum at the next
		// InitPlayer.
		this.damageAdditionPercent += damageAdditionPercent;
	}

	public void AddBulletVelocityAddition(FP bulletVelocityAddition)
	{
		// Flat bonus to bulletVelocity, which InitPlayer also uses as the player-mode running
		// speed.
		this.bulletVelocityAddition += bulletVelocityAddition;
	}

	public void AddBulletVelocityAdditionPercent(FP bulletVelocityAdditionPercent)
	{
		this.bulletVelocityAdditionPercent += bulletVelocityAdditionPercent;
	}

	/// <summary>
	/// Flat lifetime bonus applied at the next InitPlayer, unlike AddMaxLifeTime, which changes the
	/// current lifeTimeMax at once.
	/// </summary>
	public void AddLifeTimeMaxAddition(int lifeTimeMaxAddition)
	{
		this.lifeTimeMaxAddition += lifeTimeMaxAddition;
	}

	public void AddLifeTimeMaxAdditionPercent(FP lifeTimeMaxAdditionPercent)
	{
		this.lifeTimeMaxAdditionPercent += lifeTimeMaxAdditionPercent;
	}

	public void AddMaxHitPointAddition(int maxHitPointAddition)
	{
		// Flat hit point bonus added after the percent scaling of the base 10 at the next
		// InitPlayer.
		this.maxHitPointAddition += maxHitPointAddition;
	}

	public void AddMaxHitPointAdditionPercent(FP maxHitPointAdditionPercent)
	{
		this.maxHitPointAdditionPercent += maxHitPointAdditionPercent;
	}

	// 增加最大生存时间
	public void AddMaxLifeTime(int timeAddition)
	{
		// Changes the current limit directly. The next InitPlayer recomputes lifeTimeMax and
		// discards it.
		lifeTimeMax += timeAddition;
	}

	// 增加百分比最大生存时间
	public void AddMaxLifeTimePercent(FP percent)
	{
		// Scales the current limit and truncates with AsInt, so 300 with 0.05 becomes 315.
		lifeTimeMax = (lifeTimeMax * (FP.One + percent)).AsInt();
	}

	// 增加移动速度
	public void AddMoveSpeed(FP speedAddition)
	{
		// Adds the same amount to both the running and walking speeds.
		zombieMovementSpeedWhenRunning += speedAddition;
		zombieMovementSpeed += speedAddition;
	}

	// 增加百分比移动速度
	public void AddMoveSpeedPercent(FP speedPercent)
	{
		// Multiplies both speeds, so repeated calls compound: two 5% calls give ×1.1025.
		zombieMovementSpeedWhenRunning = zombieMovementSpeedWhenRunning * (FP.One + speedPercent);
		zombieMovementSpeed = zombieMovementSpeed * (FP.One + speedPercent);
	}

	// 玩家杀死其他玩家的能力
	public void PlayerKillAbilityActive()
	{
		// Player mode only, and granted at most 4 times. Each grant adds 5% speed, compounding to
		// about ×1.2155 after four, and 300 ticks of lifetime.
		if (IsPlayer == false)
		{
			return;
		}

		if (playerKillAbilityCount >= 4)
		{
			return;
		}

		++playerKillAbilityCount;
		AddMoveSpeedPercent(0.05f);
		AddMaxLifeTime(5 * 60);
	}

	public Player GetOwnedPlayer()
	{
		// Returns null in AI mode, even when an owner was assigned earlier.
		if (IsPlayer == false)
		{
			return null;
		}
		
		return ownerPlayer;
	}
	
	public override Vector2 GetFootPositionForSound()
	{
		// In player mode the X comes from this transform and the Y from the owner's physics
		// position in pixels (via PTM_RATIO), plus the owner's feet offset and 3.
		if (IsPlayer)
		{
			float positionX = this.GetPositionX();
			
			TSVector2 physicsPosition = ownerPlayer.Body.Position;
			return new Vector2(positionX, physicsPosition.Y.AsFloat() * ZCPhysicHelper.PTM_RATIO + ownerPlayer.physicComponent.feetEndingPosition + 3.0f); 
		}
		
		return base.GetFootPositionForSound();
	}
	
	public override bool IsGroundUnderLegs()
	{
		// In player mode ground contact is read from the owner, whose body actually moves.
		if (IsPlayer)
		{
			return ownerPlayer.IsGroundUnderLegs();
		}
		
		return base.IsGroundUnderLegs();
	}
}
