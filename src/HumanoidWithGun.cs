/*
 * Positions, fires and animates the recoil of a gun held by a humanoid actor. Each aiming update,
 * GunAngleAndPositionWithAimingAngle picks a target pose for one of four states (loading, blocked
 * or meleeing, idle, aiming). It eases the weapon toward that pose and, unless a kickback or
 * switch animation owns the arms, points both arm IK targets at the weapon's hand grips. The
 * aim-derived pose is kept in weaponTargetPosition and weaponTargetRotation, and GunOrTurretFired
 * reads it to place the shot. After the shot, PlayWeaponKickBackAnimation either runs an arm
 * animation or pushes the body.
 */
using UnityEngine;
using System.Collections;
using TrueSync;

public class HumanoidWithGun : Humanoid
{
	[SerializeField]
	public WeaponControl weaponControl;

	public EquipControl equipControl;

	/// <summary>
	/// Built once in Awake; the dart and chicken kickback action calls it on completion, which
	/// clears isWeaponKickBackAnimationPlaying so the aiming update resumes driving the arm IK.
	/// </summary>
	private System.Action kickBackAnimationFinishedAction;

	protected bool aimingWeapon;
	protected bool obstacleFrontOfActor;
	/// <summary>
	/// Current eased weapon rotation in degrees, applied by UpdateWeaponRotation;
	/// weaponTargetRotation is the goal it moves toward.
	/// </summary>
	protected float weaponRotationFromAiming;

	/// <summary>
	/// Aim-derived target pose, written by CalculateWeaponTargetPositionAndRotationWithAngle and
	/// the idle branch; GunOrTurretFired uses it to find the barrel, so shots leave from the aimed
	/// pose rather than from the eased one on screen.
	/// </summary>
	protected Vector2 weaponTargetPosition = Vector2.zero;
	protected float weaponTargetRotation = 1;

	/// <summary>
	/// Sentinel passed as the angle when there is no aim direction; it selects the idle or default
	/// pose.
	/// </summary>
	public const float ANGLE_NOT_DEFINED = -1;
	/// <summary>
	/// Set by tweens through SetValueByKey; pushes the weapon back along its barrel axis, scaled by
	/// 0.18 when idle and 0.5 when aiming.
	/// </summary>
	protected float currentWeaponOffsetFromObstacle;

	/// <summary>
	/// Also tween-driven, but only the aiming branch applies it.
	/// </summary>
	protected float currentWeaponKickBackAmount;

	protected float delayAfterShooting;

	protected FP maxSpeedAddedFromWeaponKickback = FP.Zero;
	/// <summary>
	/// Charge ratio handed to weapon.GunShot; SwitchToWeapon resets it to zero.
	/// </summary>
	protected FP oldChargeRatio = (FP)0;

	//--------------
	//setters and getters
	//--------------
	public Weapon weapon
	{
		get
		{
			return weaponControl.weapon;
		}

		set
		{
			weaponControl.weapon = value;
		}
	}

    protected override void Awake()
    {
        base.Awake();
        kickBackAnimationFinishedAction = new System.Action(KickBackAnimationFinished);
    }

    public override void Init(bool isSelf = false)
	{
		base.Init(isSelf);

		// Clearing both flags first lets the aiming update drive the arm IK from its first call.
		isWeaponKickBackAnimationPlaying = false;
		isSwitchWeaponAnimationPlaying = false;

		weaponControl.SwitchToWeapon(EquipmentIds.kEquipmentId_weaponHarpoonGunV1, 0);
	}

    /// <summary>
    /// Only resets the charge ratio; the equipped weapon is not changed here.
    /// </summary>
    public void SwitchToWeapon()
    {
        oldChargeRatio = (FP)0;
    }

    public virtual void KickBackAnimationFinished()
	{
		isWeaponKickBackAnimationPlaying = false;
	}

	public virtual void SwitchWeaponAnimationFinished()
	{
		isSwitchWeaponAnimationPlaying = false;
	}

    //--------------
    //weapon
    //--------------
    public void GunAngleAndPositionWithAimingAngle(float angle)
	{
		// Reset on every call; only the aiming branch sets it back to true.
		aimingWeapon = false;

		// Decays the upper-body lean by 20% per call when not aiming, e.g. 10, then 8, then 6.4;
		// the aiming branch overwrites it instead.
		upperBodyRotationFromAiming *= 0.8f;

		Vector2 targetPosition;
		float targetRotation;
		Vector2 currentWeaponKickBackOffsetPosition = Vector2.zero;
		bool smoothMovement = false;

		// Loading takes priority over every other state and, with smoothMovement left false, uses
		// the fixed half step.
		if (weapon.loadingWeapon)
		{
			targetPosition = weapon.getCurrentLoadingAnimationPosition();
			targetRotation = weapon.getCurrentLoadingAnimationRotation();
		}
		else if (obstacleFrontOfActor || meleeAttackAnimationPlaying)
		{
			// The target fields are still refreshed here, so a shot fired while blocked uses the
			// aim pose, while the weapon itself is drawn in the fixed lowered pose chosen below.
			if (angle == ANGLE_NOT_DEFINED)
			{
				weaponTargetRotation = weapon.DefaultRotation - spriteOffsetYFromRunning * 2;
				weaponTargetPosition = weapon.DefaultPosition + new Vector2(0, spriteOffsetYFromRunning * 0.5f);
			}
			else
			{
				CalculateWeaponTargetPositionAndRotationWithAngle(angle);
			}

			if(actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
			{
				targetPosition = new Vector2(10, 5) + new Vector2(0, spriteOffsetYFromRunning * 0.5f);
				targetRotation = -60 - spriteOffsetYFromRunning * 2;
			}
			else
			{
				targetPosition = new Vector2(10, 10) + new Vector2(0, spriteOffsetYFromRunning * 0.5f);
				targetRotation = -60 - spriteOffsetYFromRunning * 2;
			}
			smoothMovement = true;
		}
		else if (angle == ANGLE_NOT_DEFINED)
		{
			// Idle pose with no aim: the weapon default for the alien and zombie templates, a
			// fixed pose otherwise, all bobbing with the running offset.
			if(actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
			{
				targetRotation = weapon.DefaultRotation- spriteOffsetYFromRunning * 2;
				targetPosition = weapon.DefaultPosition + new Vector2 (0, spriteOffsetYFromRunning * 0.5f);
			}
			else if(actorTemplate == ActorTemplates.kActorTemplatePlayerZombie)
			{
				targetRotation = weapon.DefaultRotation- spriteOffsetYFromRunning * 2;
				targetPosition = weapon.DefaultPosition + new Vector2 (-5, 15 + spriteOffsetYFromRunning * 0.5f);
			}
			else
			{
				targetPosition = new Vector2(14f, 15f + spriteOffsetYFromRunning * 0.5f);
				targetRotation = -58f - spriteOffsetYFromRunning * 2;
			}
			weaponTargetPosition = targetPosition;
			weaponTargetRotation = targetRotation;
			smoothMovement = true;

			float rad = Mathf.Deg2Rad * targetRotation;
			// Only the obstacle offset applies when idle; the kickback amount is ignored here.
			currentWeaponKickBackOffsetPosition = new Vector2(-Mathf.Cos(rad), Mathf.Sin(rad)) * currentWeaponOffsetFromObstacle * 0.18f;
		}
		else
		{
			// The returned rotation in degrees also sets the upper-body lean to sin(angle) × 10,
			// so the lean never exceeds 10 either way.
			float weaponAngle = CalculateWeaponTargetPositionAndRotationWithAngle(angle);
			targetPosition = weaponTargetPosition;
			targetRotation = weaponTargetRotation;

			float rad = Mathf.Deg2Rad * weaponAngle;

			upperBodyRotationFromAiming = Mathf.Sin(rad) * 10;

			currentWeaponKickBackOffsetPosition = new Vector2(-Mathf.Cos(rad), Mathf.Sin(rad)) * currentWeaponKickBackAmount;
			currentWeaponKickBackOffsetPosition += new Vector2(-Mathf.Cos(rad), Mathf.Sin(rad)) * currentWeaponOffsetFromObstacle * 0.5f;

			aimingWeapon = true;
		}

		// Lifts low angles by 360, e.g. -58 becomes 302, so the easing moves toward a value in the
		// same range as rotations near 360 instead of sweeping through zero.
		if (targetRotation <= 90)
			targetRotation += 360;

		if (smoothMovement)
		{
			float smoothingRatio = 0.2f;
			// The smoothing step is 0.2 raised to 1/LFPSRatio: 0.2 when the ratio is 1, about
			// 0.447 when it is 2.
			smoothingRatio = Mathf.Pow(smoothingRatio, 1 / FPSManager.sharedManager.LFPSRatio);
			weaponRotationFromAiming = weaponRotationFromAiming + (targetRotation - weaponRotationFromAiming) * smoothingRatio;
			Vector2 newWeaponPosition = weaponControl.GetPosition() + (targetPosition - weaponControl.GetPosition()) * smoothingRatio + currentWeaponKickBackOffsetPosition;
			weaponControl.SetPosition(newWeaponPosition);
		}
		else
		{
			// Fixed half step, not adjusted by LFPSRatio.
			weaponRotationFromAiming = weaponRotationFromAiming + (targetRotation - weaponRotationFromAiming) * 0.5f;
			weaponControl.SetPosition(weaponControl.GetPosition() + (targetPosition - weaponControl.GetPosition()) * 0.5f + currentWeaponKickBackOffsetPosition);
		}

        // The same arm-bob offsets go onto the weapon here and onto both hand IK targets below, so
        // the hands stay on the grips.
        float armAnimationYOffset = spriteOffsetYFromJumpingAndLanding * 0.1f - upperBodyScaleOffset * 5;
        float armAnimationXOffset = -spriteOffsetYFromRunning * 0.1f;
        weaponControl.SetPosition(weaponControl.GetPosition().x + armAnimationXOffset, weaponControl.GetPosition().y + armAnimationYOffset);
        UpdateWeaponRotation();

        // While a kickback or switch animation runs, those actions move armIK1 and armIK2, and
        // this block stops overwriting them.
        if (!isWeaponKickBackAnimationPlaying && !isSwitchWeaponAnimationPlaying)
        {
            Vector2 rightHandTargetPos = weapon.CurrentRightHandPositionToNode(upperBodyContainer);
            armIK1.targetPoint = new Vector2(rightHandTargetPos.x + armAnimationXOffset, rightHandTargetPos.y + armAnimationYOffset);

            Vector2 leftHandTargetPos = weapon.CurrentLeftHandPositionToNode(upperBodyContainer);
            armIK2.targetPoint = new Vector2(leftHandTargetPos.x + armAnimationXOffset, leftHandTargetPos.y + armAnimationYOffset);
        }
    }

    public void UpdateWeaponRotation()
    {
        weaponControl.SetRotation(weaponRotationFromAiming);
    }

    /// <summary>
    /// Maps the aim angle to a weapon rotation in degrees and to a point on an ellipse around
    /// shoulderDefaultPosition. It stores both in the target fields and returns the rotation.
    /// Example: going right, aim 30 and body rotation 0 give 330, normalised to (360 − 330) / 360 ≈
    /// 0.083 of a turn.
    /// </summary>
    public float CalculateWeaponTargetPositionAndRotationWithAngle(float angle)
	{
		Vector2 targetPosition;
		float targetAngle;
		if (goingRight)
		{
			targetAngle = 360 - angle - upperBodyContainer.GetRotation();
		}
		else
		{
			targetAngle = angle + 180 - upperBodyContainer.GetRotation();
			if (targetAngle > 360)
				targetAngle -= 360;
		}

		float newWeaponTargetRotation = targetAngle;

		targetAngle = (360 - targetAngle) / 360;

		Vector2 angleOffset;

		if(actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
		{
			float movementRatio = 0;
			movementRatio = Mathf.Abs(upperBodyContainer.GetRotation())/10;
			if(movementRatio > 1)
				movementRatio = 1;
			// The shift grows from 0.1 to 0.175 as the body rotation reaches 10 degrees. With
			// rotation 0, 0.083 becomes −0.017, which wraps to 0.983.
			targetAngle -= 0.075f * movementRatio + 0.1f;		//offset a little bit the weapon target albe to shoot the opposite direction
			if (targetAngle < 0)
				targetAngle = 1 + targetAngle;
			
			float xRewind = 1;
			float yRewind = 1;
			// Fractions between 0.25 and 0.75 shrink the horizontal reach to 60%, and fractions
			// above 0.5 shrink the vertical reach. For 0.983 the x radius stays full and the y
			// radius becomes 0.6 of it.
			if (targetAngle < 0.75f && targetAngle > 0.25f)
				xRewind = 0.6f;
			
			if (targetAngle > 0.5f)
				yRewind = 0.6f;
			
			targetAngle *= 2 * Mathf.PI;
			
			// The mysterious harpoon uses a fixed offset that ignores the angle; the tesla gun
			// leaves out weapon.aimPosition.
			if(weapon.currentWeaponId == EquipmentIds.kEquipmentId_weaponHarpoonGunMysterious)
				angleOffset = new Vector2(24, -13);
			else if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_weaponTeslaGun)
				angleOffset = new Vector2(Mathf.Cos(targetAngle) * (28 * xRewind), Mathf.Sin(targetAngle) * (-10 * yRewind));
			else
				angleOffset = new Vector2(weapon.aimPosition.x + Mathf.Cos(targetAngle) * (25 * xRewind), weapon.aimPosition.y + Mathf.Sin(targetAngle) * (16 * yRewind));
			
			targetPosition = shoulderDefaultPosition + angleOffset;
		}		
		else if(actorTemplate == ActorTemplates.kActorTemplatePlayerRobot || actorTemplate == ActorTemplates.kActorTemplatePlayerZombie)
		{
			// movementRatio stays zero here, so the shift is a constant 0.1.
			float movementRatio = 0.0f;
			
			targetAngle -= 0.075f * movementRatio + 0.1f;		//offset a little bit the weapon target albe to shoot the opposite direction
			if (targetAngle < 0)
				targetAngle = 1 + targetAngle;

			float xRewind = 1;
			float yRewind = 1;
			if (targetAngle < 0.75f && targetAngle > 0.25f)
				xRewind = 0.6f;
			
			if (targetAngle > 0.5f)
				yRewind = 0.6f;
			
			targetAngle *= 2 * Mathf.PI;

			angleOffset = new Vector2(Mathf.Cos(targetAngle) * (18 * xRewind), Mathf.Sin(targetAngle) * (60 * yRewind));
			targetPosition = shoulderDefaultPosition + angleOffset;
		}
		else
		{
			// Other templates use a plain circle of radius 20 with no shift or shrink.
			targetAngle *= 2 * Mathf.PI;
			angleOffset = new Vector2(Mathf.Cos(targetAngle) * 20, Mathf.Sin(targetAngle) * 20);
			targetPosition = shoulderDefaultPosition + angleOffset;
		}

		weaponTargetPosition = targetPosition;
		weaponTargetRotation = newWeaponTargetRotation;

		return newWeaponTargetRotation;
	}

    public virtual void OpaqueHaystack()
    {

    }

    public virtual void RestoreHaystack()
    {
        
    }

	public virtual void pullGunTriggerOrDoMeleeAttack()
	{
		// States at or above zero count as a fired shot; other states leave the actor unchanged.
		WeaponState state = weapon.PullTrigger(false);

        if (state >= 0)
		{
			weaponControl.chekBulletNumber(IsMyself);
			weaponControl.weaponFired(weapon.currentWeaponId);

			gunShot();

            OpaqueHaystack();
        }
		else if (state == WeaponState.WEAPON_STATUS_EMPTY_CLIP)
		{
		}
	}

	public void GunFiredEventHandler(EquipmentIds equipmentId)
	{
		GunOrTurretFired(equipmentId);
	}

	private void GunOrTurretFired(EquipmentIds bulletType)
	{
		FP addedForceAngle;
		TSVector2 gunPos, gunAim;

		// Temporarily snaps the weapon to its target pose to read the barrel position, then
		// restores the eased pose before anything is drawn.
		Vector2 weaponPosition = weaponControl.GetPosition();
		float weaponLocalRotation = weaponControl.GetRotation();

		weaponControl.SetPosition(weaponTargetPosition);
		weaponControl.SetRotation(this.weaponTargetRotation);

		gunAim = weapon.GetBarrelPositionToNode();

		weaponControl.SetPosition(weaponPosition);
		weaponControl.SetRotation(weaponLocalRotation);

		float weaponParentRotation = upperBodyContainer.GetRotation();
		float weaponTargetRotation = this.weaponTargetRotation;

		TSVector2 myPos = Body.Position;
		// Auto-aim weapons launch along target rotation plus body rotation, the maneuver dart
		// launches flat, and others use the weapon's default angle. Facing left mirrors the angle
		// around 180 and negates the barrel's x offset.
		if (goingRight)
		{
			if(weapon.hasAutoaim)
			{
				addedForceAngle = -TSMath.Deg2Rad * (FP)(weaponTargetRotation + weaponParentRotation);
			}
			else if(weapon.currentWeaponId == EquipmentIds.kEquipmentId_ManeuverDart)
			{
				addedForceAngle = FP.Zero;
			}
			else
			{
				addedForceAngle = -TSMath.Deg2Rad * (-weapon.GetWeaponDefauatAngle());
			}
			gunPos = myPos + gunAim;
		}
		else
		{
			if(weapon.hasAutoaim)
			{
				addedForceAngle = -TSMath.Deg2Rad * (FP)(180 - weaponTargetRotation - weaponParentRotation);
			}
			else if(weapon.currentWeaponId == EquipmentIds.kEquipmentId_ManeuverDart)
			{
				addedForceAngle = -TSMath.Pi;
			}
			else
			{
				addedForceAngle = -TSMath.Deg2Rad * ((FP)180f + weapon.GetWeaponDefauatAngle());
			}
			
			gunPos = new TSVector2(myPos.X - gunAim.X, myPos.Y + gunAim.Y);
		}

		weapon.GunShot(gunPos, addedForceAngle, oldChargeRatio);

		// Every fired shot ends by starting the kickback.
		PlayWeaponKickBackAnimation();
	}

    public void PlayWeaponKickBackAnimation()
    {
        // Stopping any running kickback first makes rapid shots restart it instead of stacking
        // actions on the same tag.
        ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_WEAPON_KICKBACK_FOR_WEAPON);

		// The horizontal push opposes the facing: it is negated when going right.
		FP kickBackForce = maxSpeedAddedFromWeaponKickback;
		// Horizontal : Backward
		if (goingRight == true)
		{
			kickBackForce *= (FP)(-1f);
		}

        switch (weapon.currentWeaponId)
        {
            case EquipmentIds.kEquipmentId_ManeuverDart:
		    case EquipmentIds.kEquipmentId_BombChicken:
			    // Dart and chicken throw: armIK1 snaps through two points, then returns over 0.7
			    // s. Meanwhile armIK2 moves and the upper body tilts to 15 and back. The spawn
			    // runs the three in parallel, and the finished callback clears the flag.
			    isWeaponKickBackAnimationPlaying = true;
			    armIK1.smoothingRatio = 1;
			    armIK2.smoothingRatio = 1;
			    IEnumerator armRaiseStart = ZCUtility.CreateMoveIKTargetPointToAction (this, false, armIK1, new Vector2 (30, 32), 0.03f, EaseType.normal);
			    IEnumerator armRaise = ZCUtility.CreateMoveIKTargetPointToAction (this, false, armIK1, new Vector2 (27, 9), 0.04f, EaseType.normal);

			    IEnumerator armReturn = ZCUtility.CreateMoveIKTargetPointToAction (this, false, armIK1, new Vector2 (-7.5f, 30), 0.7f, EaseType.normal);
			    IEnumerator otherArmMove = ZCUtility.CreateMoveIKTargetPointToAction (this, false, armIK2, new Vector2 (10, 0), 0.1f, EaseType.normal);

			    IEnumerator rotateUp = ZCUtility.CreateTweenFloat (this, false, "upperBodyRotationFromAttack", upperBodyRotationFromAttack, 15, 0.1f, new System.Action<string, float> (SetValueByKey), EaseType.normal);
			    IEnumerator rotateBack = ZCUtility.CreateTweenFloat (this, false, "upperBodyRotationFromAttack", 15, 0, 0.3f, new System.Action<string, float> (SetValueByKey), EaseType.normal);

			    IEnumerator armSequence = ZCUtility.CreateSequenceAction (this, false, new System.Collections.Generic.List<IEnumerator> () {armRaiseStart, armRaise, armReturn}, AnimationTags.ACTION_TAG_WEAPON_KICKBACK_FOR_WEAPON);
			    IEnumerator rotationSequence = ZCUtility.CreateSequenceAction (this, false, new System.Collections.Generic.List<IEnumerator> () {rotateUp, rotateBack}, AnimationTags.ACTION_TAG_WEAPON_KICKBACK_FOR_WEAPON);

			    IEnumerator kickBackAction = ZCUtility.CreateSpawnAction(this, false, new System.Collections.Generic.List<IEnumerator>() {armSequence, otherArmMove, rotationSequence}, AnimationTags.ACTION_TAG_WEAPON_KICKBACK_FOR_WEAPON);

			    ZCUtility.StartAction (this, false, AnimationTags.ACTION_TAG_WEAPON_KICKBACK_FOR_WEAPON, kickBackAction, kickBackAnimationFinishedAction);
			    break;
            default:
			    // Other weapons get a physical push instead: the scaled horizontal force plus an
			    // upward 0.2.
			    AddSpeed(new TSVector2(kickBackForce * weapon.weaponKickBackForceRatio, (FP)0.2f));
                break;
		}
	}


    public void PlaySwitchWeaponAnimation()
    {
        ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_SWITCH_WEAPON);

        switch (weapon.currentWeaponId)
        {
            case EquipmentIds.kEquipmentId_BombChicken:
            case EquipmentIds.kEquipmentId_ManeuverDart:
                // Only the dart and chicken play a switch animation; SwitchWeaponAnimationFinished
                // clears this flag when the arm move ends.
                isSwitchWeaponAnimationPlaying = true;
                armIK1.smoothingRatio = 1;
                armIK2.smoothingRatio = 1;
                IEnumerator armMove = ZCUtility.CreateMoveIKTargetPointToAction (this, false, armIK1, new Vector2 (5, 0), 0.05f, EaseType.normal);
                ZCUtility.StartAction (this, false, AnimationTags.ACTION_TAG_SWITCH_WEAPON, armMove, new System.Action(SwitchWeaponAnimationFinished));
                break;
            default:
				break;
        }
    }

	public virtual void gunShot()
	{
		// Hook run on each successful trigger pull; the base only sets delayAfterShooting to 30.
		delayAfterShooting = 30;
	}

    public void enableShootingAndChangingWeapon()
    {
        // Acts only while a shot is in progress; otherwise RestoreHaystack and both
        // shootingFinished calls are skipped.
        if (!weapon.shootingInProgress)
            return;

        RestoreHaystack();

        weapon.shootingFinished();
        weaponControl.shootingFinished();
    }

    protected override void SetValueByKey(string key, float value)
    {
		// Base first, so inherited keys such as upperBodyRotationFromAttack, tweened by the
		// kickback, still apply; keys other than these two are ignored here.
		base.SetValueByKey (key, value);

        switch (key)
        {
            case "currentWeaponKickBackAmount":
                currentWeaponKickBackAmount = value;
                break;
            case "currentWeaponOffsetFromObstacle":
                currentWeaponOffsetFromObstacle = value;
                break;
        }
    }

    /// <summary>
    /// Empty without a base call, so the inherited arm animation never runs; the arms follow the IK
    /// targets set while aiming.
    /// </summary>
    public override void UpdateArmAnimation()
    {
    }
}
