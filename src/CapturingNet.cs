/*
 * Builds a net out of linked physics bodies, steers it in flight, and draws it as a mesh of
 * stretched rope sprites. initWithWorld has to run first. It creates a base body, upper and lower
 * back chains on motorized, limited hinges, front chains that meet at a front base body, and a
 * rope joint from the base to the front base. It also creates the helper points and rope sprites.
 * While the object is enabled, the Scheduler drives update. update turns the base toward its
 * velocity and switches the net to a low-friction, ground-only mode once it slows. Each frame it
 * recomputes 20 helper points as pixel offsets from the base and stretches 36 rope sprites between
 * them. When a net with no catch stays still long enough, update raises a flag. PostUpdate
 * consumes that flag, removes the bodies and runs a shrink-then-destroy action.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Common;
using FarseerPhysics.Factories;
using FarseerPhysics.Collision.Shapes;
using TrueSync;

public class CapturingNet : MonoBehaviour, IBodyUserData, ISelectorProtocol
{
	private float tweeningToPlayerPhase;
	
	private bool tweeningToPlayer;
	
	/// <summary>
	/// Body kinds passed to createBody; the value picks the fixtures: a box for the base, a circle
	/// for the front base, a triangle plus circle for back pieces, and a thin box for front pieces.
	/// </summary>
	public const int BODY_TYPE_BASE = 1;

	public const int BODY_TYPE_FRONT_BASE = 2;

	public const int BODY_TYPE_FRONT_1 = 3;

	public const int BODY_TYPE_FRONT_2 = 4;

	public const int BODY_TYPE_BACK_1 = 5;

	public const int BODY_TYPE_BACK_2 = 6;

	/// <summary>
	/// Joint kinds passed to createJoint; only JOINT_TYPE_BACK_BASE and JOINT_TYPE_BACK_1 get angle
	/// limits and a motor, the front kinds produce a plain hinge.
	/// </summary>
	public const int JOINT_TYPE_BACK_BASE = 11;

	public const int JOINT_TYPE_BACK_1 = 12;

	public const int JOINT_TYPE_FRONT_BASE = 13;

	public const int JOINT_TYPE_FRONT_1 = 14;

	public const int JOINT_TYPE_FRONT_2 = 15;

	/// <summary>
	/// Set by zombieCaught; while true, the stillness check in update is skipped, so a net holding
	/// an actor is never flagged for removal.
	/// </summary>
	private bool hasCaughtZombies;

	/// <summary>
	/// Actors in the order they were caught; zombieCaught marks the one added to an empty list as
	/// primary.
	/// </summary>
	public List<Actor> caughtActors;
	
	/// <summary>
	/// Raised by update after enough still frames, then cleared and acted on by PostUpdate, which
	/// tears the net down.
	/// </summary>
	private bool transformToPickableItem;
	
	/// <summary>
	/// Latched true the first update in which the base speed is 4 or less; from then on the bodies
	/// keep low friction and ground-only masks, and zombieCaught returns at once.
	/// </summary>
	private bool madeIneffective;
	
	/// <summary>
	/// Frame-scaled age; it stops growing once it reaches 1000, and reaching 60 switches off the
	/// opening motors.
	/// </summary>
	private int lifeTime;
	
    /// <summary>
    /// Makes the age-based call to removeNetOpeningTorgue happen only once.
    /// </summary>
    private bool _openingTorgueRemoved;

    /// <summary>
    /// When true, the base is frozen at init instead of collapsing the pieces, the motors stay on
    /// after the net slows, and the net is never flagged for removal.
    /// </summary>
    private bool _debugMode;

    /// <summary>
    /// Accumulates while the net moves less than 10 units per update; it resets to 0 on any larger
    /// move, and going above 20 flags the net for removal.
    /// </summary>
    private int _timeBeenStill;

    /// <summary>
    /// Optional rope joints that update shortens each frame; update skips any null one, and
    /// removeBodies sets all three to null.
    /// </summary>
    private RopeJoint _ropeJoint1;

    private RopeJoint _ropeJoint2;

    private RopeJoint _ropeJoint3;

	public GameObject sprite;
	
	private float _lifeTime;
	
	private Vector2 fixtureOffset = new Vector2(0f, 0f);
	
	/// <summary>
	/// Transform position from the previous update, compared against the current one for the
	/// stillness check.
	/// </summary>
	private Vector2 _oldPosition = new Vector2(0f, 0f);
	
	/// <summary>
	/// Launch direction and speed; createBody reads both to give every new body the same starting
	/// velocity.
	/// </summary>
	protected FP _initialAngleInRads = 0F;
	
	protected FP _initialSpeed = 0F;

	/// <summary>
	/// Created empty in initWithWorld and emptied again by removeBodies.
	/// </summary>
	public List<RopeDrawData> ropeBodyArray;

	/// <summary>
	/// Root body: all helper points are offsets from its position, and setting it to null makes
	/// update stop right after the age step.
	/// </summary>
	private Body baseBody;

	/// <summary>
	/// Holds the same reference as _frontBaseBody.
	/// </summary>
	private Body frontBaseBody;

	/// <summary>
	/// Back chains, one upper and one lower: body 1 hinges on the base, and body 2 hinges on the
	/// far end of body 1.
	/// </summary>
	private Body _backUpperBody1;

	private Body _backUpperBody2;

    private Body _backLowerBody1;

    private Body _backLowerBody2;

    /// <summary>
    /// Front chains: body 1 hangs off back body 2, and body 2 spans from body 1's end to the front
    /// base.
    /// </summary>
    private Body _frontUpperBody1;

    private Body _frontUpperBody2;

    private Body _frontLowerBody1;

    private Body _frontLowerBody2;

    private Body _frontBaseBody;

    /// <summary>
    /// The four motorized back hinges, kept so removeNetOpeningTorgue can stop their motors and
    /// widen their limits.
    /// </summary>
    private RevoluteJoint _backUpperJoint1;

    private RevoluteJoint _backUpperJoint2;

    private RevoluteJoint _backLowerJoint1;

    private RevoluteJoint _backLowerJoint2;

    /// <summary>
    /// Guard inside removeNetOpeningTorgue; once true, it also stops the steering torque in update.
    /// </summary>
    private bool netOpeningTorgueRemoved;
	
	/// <summary>
	/// Helper objects positioned in pixels relative to the base each update: 1-3 follow the upper
	/// back chain, 13-15 the lower one, 7-9 the base-to-front line, 4-6 and 10-12 lie between those
	/// lines, and 16-20 sit on the front bodies.
	/// </summary>
	private GameObject _tempPoint1;

	private GameObject _tempPoint2;
	
	private GameObject _tempPoint3;
	
	private GameObject _tempPoint4;
	
	private GameObject _tempPoint5;
	
	private GameObject _tempPoint6;
	
	private GameObject _tempPoint7;
	
	private GameObject _tempPoint8;
	
	private GameObject _tempPoint9;
	
	private GameObject _tempPoint10;
	
	private GameObject _tempPoint11;
	
	private GameObject _tempPoint12;
	
	private GameObject _tempPoint13;
	
	private GameObject _tempPoint14;
	
	private GameObject _tempPoint15;
	
	private GameObject _tempPoint16;
	
	private GameObject _tempPoint17;
	
	private GameObject _tempPoint18;
	
	private GameObject _tempPoint19;
	
	private GameObject _tempPoint20;
	
	/// <summary>
	/// Reparented under this transform and scaled to 0.5 in initWithWorld, so it must be assigned
	/// before that call.
	/// </summary>
	private GameObject _tempSprite;

	/// <summary>
	/// Sprites stretched by updateRope; 1-20 form five lengthwise lines running out from the base,
	/// and 21-36 are cross links between neighbouring lines.
	/// </summary>
	private GameObject _ropeSprite1;

	private GameObject _ropeSprite2;

	private GameObject _ropeSprite3;

	private GameObject _ropeSprite4;

	private GameObject _ropeSprite5;

	private GameObject _ropeSprite6;

	private GameObject _ropeSprite7;

	private GameObject _ropeSprite8;

	private GameObject _ropeSprite9;

	private GameObject _ropeSprite10;

	private GameObject _ropeSprite11;

	private GameObject _ropeSprite12;

	private GameObject _ropeSprite13;

	private GameObject _ropeSprite14;

	private GameObject _ropeSprite15;

	private GameObject _ropeSprite16;

	private GameObject _ropeSprite17;

	private GameObject _ropeSprite18;

	private GameObject _ropeSprite19;

	private GameObject _ropeSprite20;

	private GameObject _ropeSprite21;

	private GameObject _ropeSprite22;

	private GameObject _ropeSprite23;

	private GameObject _ropeSprite24;

	private GameObject _ropeSprite25;

	private GameObject _ropeSprite26;

	private GameObject _ropeSprite27;

	private GameObject _ropeSprite28;

	private GameObject _ropeSprite29;

	private GameObject _ropeSprite30;

	private GameObject _ropeSprite31;

	private GameObject _ropeSprite32;

	private GameObject _ropeSprite33;

	private GameObject _ropeSprite34;

	private GameObject _ropeSprite35;

	private GameObject _ropeSprite36;
	
	/// <summary>
	/// Pixel lengths of back pieces 1 and 2, stored by createBody and used in update to find the
	/// middle of each piece.
	/// </summary>
	private FP _backPiece1Length = 0F;
	
	private FP _backPiece2Length = 0F;
	
	/// <summary>
	/// Pixel distance from the base to front upper body 2 at init, minus 10; update divides the
	/// current distance by it to get the spread ratio.
	/// </summary>
	private FP _normalSideDistance = 0F;
	
	/// <summary>
	/// Resolves the other body to a Humanoid only when it is an ActorBodyPart; every path returns
	/// true.
	/// </summary>
	public bool OnContactBegin(Contact contact, IBodyUserData other)
	{
		Humanoid humanoid = null;
		if (other is ActorBodyPart)
		{
			humanoid = (other as ActorBodyPart).Owner as Humanoid;
		}
		if (humanoid != null && !humanoid.IsHarpooned && !humanoid.isCaughtOnNetOrTrap && !humanoid.IsDead)
		{
		}
		return true;
	}

	public void OnContactEnd(Contact contact, IBodyUserData other)
	{
	}

	public void OnContactPostSolve(Contact contact, IBodyUserData other)
	{
	}

	public void OnContactPreSolve(Contact contact, IBodyUserData other)
	{
	}
	
	/// <summary>
	/// Pairs with OnDisable so the object is registered with the Scheduler only while enabled; the
	/// deactivation in PostUpdate's callback therefore unregisters it before Destroy.
	/// </summary>
	protected virtual void OnEnable()
	{
		Singleton<Scheduler>.Instance.Schedule(this);
	}
	
	protected virtual void OnDisable()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
	}
	
	/// <summary>
	/// Per-frame step. It ages the net, steers the base while it is fast, and settles the net once
	/// it is slow. It then rebuilds the drawn mesh from body positions, runs the stillness
	/// countdown and shortens any rope joints.
	/// </summary>
	public void update(float dt)
	{
		// With LFPSRatioTS equal to 1, the motors are cut on the 60th update and counting stops at
		// 1000.
		if (this.lifeTime < 1000)
		{
			this.lifeTime += FPSManager.sharedManager.LFPSRatioTS;
		}
		if (this.lifeTime >= 60 && !this._openingTorgueRemoved)
		{
			this._openingTorgueRemoved = true;
			this.removeNetOpeningTorgue();
		}
		// After removeBodies, only the age step above still runs.
		if (this.baseBody == null)
		{
			return;
		}
		// Heading and speed of the base, in physics units.
		TSVector2 linearVelocity = this.baseBody.LinearVelocity;
		FP desiredAngle = TSMath.Atan2(linearVelocity.Y, linearVelocity.X);
		FP fP = TSMath.Sqrt(linearVelocity.LengthSquared());
		// A speed above 4 counts as still in flight; the first update at 4 or below takes the else
		// branch once.
		if (fP > 4f)
		{
			FP diffAngle = desiredAngle - this.baseBody.Rotation;
			// Wraps the error into [-pi/2, pi/2] in steps of pi, so the base turns to whichever
			// end faces the motion; for example an error of 2.5 becomes 2.5 - 3.1416 = -0.64.
			for (; diffAngle < -1.57079637f; diffAngle += 3.14159274f) {}
			for (; diffAngle > 1.57079637f; diffAngle -= 3.14159274f) {}
			if (!this.netOpeningTorgueRemoved)
			{
				// Proportional turn: an error of 0.3 gives torque 6, applied to the base and both
				// first back pieces until the opening motors are removed.
				FP torgue = diffAngle * 20f;
				this.baseBody.ApplyTorque(torgue);
				this._backUpperBody1.ApplyTorque(torgue);
				this._backLowerBody1.ApplyTorque(torgue);
			}
		}
		else if (!this.madeIneffective)
		{
			// Runs once: friction 0.05 and the ground-only mask go onto all ten bodies, so the
			// landed net slides and only meets what that mask allows.
			this.madeIneffective = true;
			float value = 0.05f;
			ZCPhysicHelper.changeBodyFriction(this._frontBaseBody, value);
			ZCPhysicHelper.changeBodyFriction(this.baseBody, value);
			ZCPhysicHelper.changeBodyFriction(this._backUpperBody1, value);
			ZCPhysicHelper.changeBodyFriction(this._backUpperBody2, value);
			ZCPhysicHelper.changeBodyFriction(this._backLowerBody1, value);
			ZCPhysicHelper.changeBodyFriction(this._backLowerBody2, value);
			ZCPhysicHelper.changeBodyFriction(this._frontUpperBody1, value);
			ZCPhysicHelper.changeBodyFriction(this._frontUpperBody2, value);
			ZCPhysicHelper.changeBodyFriction(this._frontLowerBody1, value);
			ZCPhysicHelper.changeBodyFriction(this._frontLowerBody2, value);
			ZCPhysicHelper.changeBodyMaskBits(this._frontBaseBody, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			ZCPhysicHelper.changeBodyMaskBits(this.baseBody, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			ZCPhysicHelper.changeBodyMaskBits(this._backUpperBody1, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			ZCPhysicHelper.changeBodyMaskBits(this._backUpperBody2, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			ZCPhysicHelper.changeBodyMaskBits(this._backLowerBody1, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			ZCPhysicHelper.changeBodyMaskBits(this._backLowerBody2, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			ZCPhysicHelper.changeBodyMaskBits(this._frontUpperBody1, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			ZCPhysicHelper.changeBodyMaskBits(this._frontUpperBody2, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			ZCPhysicHelper.changeBodyMaskBits(this._frontLowerBody1, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			ZCPhysicHelper.changeBodyMaskBits(this._frontLowerBody2, ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND);
			// In debug mode the motors keep running after the net slows.
			if (!this._debugMode)
			{
				this.removeNetOpeningTorgue();
			}
		}
		// Keeps the GameObject on the base body, so every offset computed below is local to it.
		ZCUtility.SetPosition(base.transform, ZCPhysicHelper.toPixels(this.baseBody.Position));
		// fP2 is the angle from the base to the front base, and fP3 is their distance in pixels.
		FP fP2 = TSMath.Atan2(this._frontBaseBody.Position.Y - this.baseBody.Position.Y, this._frontBaseBody.Position.X - this.baseBody.Position.X);
		FP fP3 = TSVector2.Distance(this.baseBody.Position, this._frontBaseBody.Position) * ZCPhysicHelper.PTM_RATIO_FP;
		// Points 7, 8 and 9 lie on that line at 15%, 45% and 75%; at a distance of 88 they sit at
		// 13.2, 39.6 and 66 pixels.
		ZCUtility.SetPosition(this._tempPoint7, new Vector2((float)(TSMath.Cos(fP2) * fP3 * 0.15f), (float)(TSMath.Sin(fP2) * fP3 * 0.15f)));
		ZCUtility.SetPosition(this._tempPoint8, new Vector2((float)(TSMath.Cos(fP2) * fP3 * 0.45f), (float)(TSMath.Sin(fP2) * fP3 * 0.45f)));
		ZCUtility.SetPosition(this._tempPoint9, new Vector2((float)(TSMath.Cos(fP2) * fP3 * 0.75f), (float)(TSMath.Sin(fP2) * fP3 * 0.75f)));
		// Ratio of the current side spread to the spread at init, for the upper and lower sides;
		// above 1 when the net is wider, it pushes the in-between points outward.
		FP fP4 = TSVector2.Distance(this._frontUpperBody2.Position, this.baseBody.Position) * ZCPhysicHelper.PTM_RATIO_FP / this._normalSideDistance;
		FP fP5 = TSVector2.Distance(this._frontLowerBody2.Position, this.baseBody.Position) * ZCPhysicHelper.PTM_RATIO_FP / this._normalSideDistance;
		// Small angle offsets for the middle points of the back pieces; the upper side subtracts
		// them and the lower side adds them, mirroring the two sides.
		FP other = 0.2f;
		FP other2 = 0.1f;
		// Back piece 1 hinges at the base origin, so its middle comes from its rotation and half
		// its length rather than from its body position.
		ZCUtility.SetPosition(this._tempPoint1, new Vector2((float)(TSMath.Cos(this._backUpperBody1.Rotation - other) * this._backPiece1Length * 0.5f), (float)(TSMath.Sin(this._backUpperBody1.Rotation - other) * this._backPiece1Length * 0.5f)));
		ZCUtility.SetPosition(this._tempPoint2, ZCPhysicHelper.toPixels(this._backUpperBody2.Position - this.baseBody.Position));
		// Point 3 is the middle of back piece 2, measured from point 2 where that piece starts.
		ZCUtility.SetPosition(this._tempPoint3, new Vector2((float)(TSMath.Cos(this._backUpperBody2.Rotation - other2) * this._backPiece2Length * 0.5f + (float)ZCUtility.GetPositionX(this._tempPoint2)), (float)(TSMath.Sin(this._backUpperBody2.Rotation - other2) * this._backPiece2Length * 0.5f + (float)ZCUtility.GetPositionY(this._tempPoint2))));
		// Points 4-6 lie 40% of the way from the upper back line toward the center line, then
		// scale by the upper ratio; for example lerp((0,30),(0,0),0.4) = (0,18), and times 1.1
		// that is (0,19.8).
		ZCUtility.SetPosition(this._tempPoint4, Vector2.Lerp(ZCUtility.GetPosition(this._tempPoint1), ZCUtility.GetPosition(this._tempPoint7), 0.4f) * fP4.AsFloat());
		ZCUtility.SetPosition(this._tempPoint5, Vector2.Lerp(ZCUtility.GetPosition(this._tempPoint2), ZCUtility.GetPosition(this._tempPoint8), 0.4f) * fP4.AsFloat());
		ZCUtility.SetPosition(this._tempPoint6, Vector2.Lerp(ZCUtility.GetPosition(this._tempPoint3), ZCUtility.GetPosition(this._tempPoint9), 0.4f) * fP4.AsFloat());
		// Lower side mirrors points 1-3 with the rotation offset added instead of subtracted.
		ZCUtility.SetPosition(this._tempPoint13, new Vector2((float)(TSMath.Cos(this._backLowerBody1.Rotation + other) * this._backPiece1Length * 0.5f), (float)(TSMath.Sin(this._backLowerBody1.Rotation + other) * this._backPiece1Length * 0.5f)));
		ZCUtility.SetPosition(this._tempPoint14, ZCPhysicHelper.toPixels(this._backLowerBody2.Position - this.baseBody.Position));
		ZCUtility.SetPosition(this._tempPoint15, new Vector2((float)(TSMath.Cos(this._backLowerBody2.Rotation + other2) * this._backPiece2Length * 0.5f + (float)ZCUtility.GetPositionX(this._tempPoint14)), (float)(TSMath.Sin(this._backLowerBody2.Rotation + other2) * this._backPiece2Length * 0.5f + (float)ZCUtility.GetPositionY(this._tempPoint14))));
		// Points 10-12 mirror 4-6 on the lower side and use the lower ratio fP5.
		ZCUtility.SetPosition(this._tempPoint10, Vector2.Lerp(ZCUtility.GetPosition(this._tempPoint13), ZCUtility.GetPosition(this._tempPoint7), 0.4f) * (float)fP5);
		ZCUtility.SetPosition(this._tempPoint11, Vector2.Lerp(ZCUtility.GetPosition(this._tempPoint14), ZCUtility.GetPosition(this._tempPoint8), 0.4f) * (float)fP5);
		ZCUtility.SetPosition(this._tempPoint12, Vector2.Lerp(ZCUtility.GetPosition(this._tempPoint15), ZCUtility.GetPosition(this._tempPoint9), 0.4f) * (float)fP5);
		// Points 16-20 sit directly on the front upper, front base and front lower body positions.
		ZCUtility.SetPosition(this._tempPoint16, ZCPhysicHelper.toPixels(this._frontUpperBody1.Position - this.baseBody.Position));
		ZCUtility.SetPosition(this._tempPoint17, ZCPhysicHelper.toPixels(this._frontUpperBody2.Position - this.baseBody.Position));
		ZCUtility.SetPosition(this._tempPoint18, ZCPhysicHelper.toPixels(this._frontBaseBody.Position - this.baseBody.Position));
		ZCUtility.SetPosition(this._tempPoint19, ZCPhysicHelper.toPixels(this._frontLowerBody1.Position - this.baseBody.Position));
		ZCUtility.SetPosition(this._tempPoint20, ZCPhysicHelper.toPixels(this._frontLowerBody2.Position - this.baseBody.Position));
		// Each lengthwise line starts at Vector2.zero, the base itself, and runs through three
		// helper points to a front body point.
		this.updateRope(this._ropeSprite1, Vector2.zero, ZCUtility.GetPosition(this._tempPoint1));
		this.updateRope(this._ropeSprite2, ZCUtility.GetPosition(this._tempPoint1), ZCUtility.GetPosition(this._tempPoint2));
		this.updateRope(this._ropeSprite3, ZCUtility.GetPosition(this._tempPoint2), ZCUtility.GetPosition(this._tempPoint3));
		this.updateRope(this._ropeSprite4, ZCUtility.GetPosition(this._tempPoint3), ZCUtility.GetPosition(this._tempPoint16));
		this.updateRope(this._ropeSprite5, Vector2.zero, ZCUtility.GetPosition(this._tempPoint4));
		this.updateRope(this._ropeSprite6, ZCUtility.GetPosition(this._tempPoint4), ZCUtility.GetPosition(this._tempPoint5));
		this.updateRope(this._ropeSprite7, ZCUtility.GetPosition(this._tempPoint5), ZCUtility.GetPosition(this._tempPoint6));
		this.updateRope(this._ropeSprite8, ZCUtility.GetPosition(this._tempPoint6), ZCUtility.GetPosition(this._tempPoint17));
		this.updateRope(this._ropeSprite9, Vector2.zero, ZCUtility.GetPosition(this._tempPoint7));
		this.updateRope(this._ropeSprite10, ZCUtility.GetPosition(this._tempPoint7), ZCUtility.GetPosition(this._tempPoint8));
		this.updateRope(this._ropeSprite11, ZCUtility.GetPosition(this._tempPoint8), ZCUtility.GetPosition(this._tempPoint9));
		this.updateRope(this._ropeSprite12, ZCUtility.GetPosition(this._tempPoint9), ZCUtility.GetPosition(this._tempPoint18));
		this.updateRope(this._ropeSprite13, Vector2.zero, ZCUtility.GetPosition(this._tempPoint10));
		this.updateRope(this._ropeSprite14, ZCUtility.GetPosition(this._tempPoint10), ZCUtility.GetPosition(this._tempPoint11));
		this.updateRope(this._ropeSprite15, ZCUtility.GetPosition(this._tempPoint11), ZCUtility.GetPosition(this._tempPoint12));
		this.updateRope(this._ropeSprite16, ZCUtility.GetPosition(this._tempPoint12), ZCUtility.GetPosition(this._tempPoint20));
		this.updateRope(this._ropeSprite17, Vector2.zero, ZCUtility.GetPosition(this._tempPoint13));
		this.updateRope(this._ropeSprite18, ZCUtility.GetPosition(this._tempPoint13), ZCUtility.GetPosition(this._tempPoint14));
		this.updateRope(this._ropeSprite19, ZCUtility.GetPosition(this._tempPoint14), ZCUtility.GetPosition(this._tempPoint15));
		this.updateRope(this._ropeSprite20, ZCUtility.GetPosition(this._tempPoint15), ZCUtility.GetPosition(this._tempPoint19));
		// Cross links join matching points on neighbouring lines: upper to inner upper, inner
		// upper to center, center to inner lower, and inner lower to lower.
		this.updateRope(this._ropeSprite21, ZCUtility.GetPosition(this._tempPoint4), ZCUtility.GetPosition(this._tempPoint1));
		this.updateRope(this._ropeSprite22, ZCUtility.GetPosition(this._tempPoint5), ZCUtility.GetPosition(this._tempPoint2));
		this.updateRope(this._ropeSprite23, ZCUtility.GetPosition(this._tempPoint6), ZCUtility.GetPosition(this._tempPoint3));
		this.updateRope(this._ropeSprite24, ZCUtility.GetPosition(this._tempPoint17), ZCUtility.GetPosition(this._tempPoint16));
		this.updateRope(this._ropeSprite25, ZCUtility.GetPosition(this._tempPoint7), ZCUtility.GetPosition(this._tempPoint4));
		this.updateRope(this._ropeSprite26, ZCUtility.GetPosition(this._tempPoint8), ZCUtility.GetPosition(this._tempPoint5));
		this.updateRope(this._ropeSprite27, ZCUtility.GetPosition(this._tempPoint9), ZCUtility.GetPosition(this._tempPoint6));
		this.updateRope(this._ropeSprite28, ZCUtility.GetPosition(this._tempPoint18), ZCUtility.GetPosition(this._tempPoint17));
		this.updateRope(this._ropeSprite29, ZCUtility.GetPosition(this._tempPoint7), ZCUtility.GetPosition(this._tempPoint10));
		this.updateRope(this._ropeSprite30, ZCUtility.GetPosition(this._tempPoint8), ZCUtility.GetPosition(this._tempPoint11));
		this.updateRope(this._ropeSprite31, ZCUtility.GetPosition(this._tempPoint9), ZCUtility.GetPosition(this._tempPoint12));
		this.updateRope(this._ropeSprite32, ZCUtility.GetPosition(this._tempPoint18), ZCUtility.GetPosition(this._tempPoint20));
		this.updateRope(this._ropeSprite33, ZCUtility.GetPosition(this._tempPoint10), ZCUtility.GetPosition(this._tempPoint13));
		this.updateRope(this._ropeSprite34, ZCUtility.GetPosition(this._tempPoint11), ZCUtility.GetPosition(this._tempPoint14));
		this.updateRope(this._ropeSprite35, ZCUtility.GetPosition(this._tempPoint12), ZCUtility.GetPosition(this._tempPoint15));
		this.updateRope(this._ropeSprite36, ZCUtility.GetPosition(this._tempPoint20), ZCUtility.GetPosition(this._tempPoint19));
		// The countdown runs only for a settled net that holds no actor and is not already queued
		// for removal.
		if (!this.hasCaughtZombies && this.madeIneffective && !this.transformToPickableItem)
		{
			// Moving less than 10 pixels since the last update counts as still; at one unit per
			// update it takes 21 still updates to exceed 20.
			if (Vector2.Distance(this._oldPosition, ZCUtility.GetPosition(base.transform)) < 10f)
			{
				this._timeBeenStill += FPSManager.sharedManager.LFPSRatioTS;
				if (this._timeBeenStill > 20 && !this._debugMode)
				{
					this.transformToPickableItem = true;
				}
			}
			else
			{
				this._timeBeenStill = 0;
			}
			// Recorded each time the check runs, so every comparison covers a single update.
			this._oldPosition = ZCUtility.GetPosition(base.transform);
		}
		// Each rope joint loses 0.1 of max length per update while it is above 0.2; starting from
		// 1.0 it stops at about 0.2 after 8 updates.
		if (this._ropeJoint1 != null)
		{
			FP maxLength = this._ropeJoint1.MaxLength;
			if (maxLength > 0.2f)
			{
				this._ropeJoint1.MaxLength = maxLength - 0.1f;
			}
		}
		if (this._ropeJoint2 != null)
		{
			FP maxLength2 = this._ropeJoint2.MaxLength;
			if (maxLength2 > 0.2f)
			{
				this._ropeJoint2.MaxLength = maxLength2 - 0.1f;
			}
		}
		if (this._ropeJoint3 != null)
		{
			FP maxLength3 = this._ropeJoint3.MaxLength;
			if (maxLength3 > 0.2f)
			{
				this._ropeJoint3.MaxLength = maxLength3 - 0.1f;
			}
		}
	}

	public Body ropeBody { get; set;}

	public Body Body { get; set;}

	public static CapturingNet createWithWorld(TSVector2 point, FP angleInRads, FP initialSpeed, bool levelHasWater, FP waterLevel)
	{
		return null;
	}

	/// <summary>
	/// Builds the whole net at point, in pixels, facing angleInRads and returns true. Each hinge is
	/// created after both of its bodies are placed, because createJoint anchors at the second
	/// body's position.
	/// </summary>
	public bool initWithWorld(TSVector2 point, FP angleInRads, FP initialSpeed, bool levelHasWater, FP waterLevel)
	{
		// Stored first because every createBody call below reads them for the launch velocity.
		this._initialAngleInRads = angleInRads;
		this._initialSpeed = initialSpeed;
		ZCUtility.SetPosition(base.transform, point.X.AsFloat(), point.Y.AsFloat());
		this._tempSprite.transform.SetParent(base.transform);
		ZCUtility.SetScale(this._tempSprite, 0.5f);
		this.ropeBodyArray = new List<RopeDrawData>();
		// The base is the only body given this net as UserData here, so contact callbacks reach
		// the net through the base.
		this.baseBody = createBody(BODY_TYPE_BASE, point, this._initialAngleInRads, 0f, false);
		this.baseBody.UserData = this;
		// Opening offsets from the launch angle: -1.2566 rad (-72 degrees) for back piece 1 and
		// -0.7330 rad (-42 degrees) for piece 2; the lower side uses the negated values.
		FP fP = -1.25663710f;
		FP fP2 = -0.73303830f;
		FP forwardLength = 60f;
		FP fP3 = this._initialAngleInRads + fP;
		FP fP4 = this._initialAngleInRads + fP2;
		// End of upper back piece 1, 60 pixels out along its angle, where upper piece 2 starts and
		// hinges.
		TSVector2 tSVector = point + new TSVector2(TSMath.Cos(fP3) * forwardLength, TSMath.Sin(fP3) * forwardLength);
		this._backUpperBody1 = createBody(BODY_TYPE_BACK_1, point, fP3, forwardLength, true);
		this._backUpperBody2 = createBody(BODY_TYPE_BACK_2, tSVector, fP4, forwardLength, true);
		this._backUpperJoint1 = createJoint(JOINT_TYPE_BACK_BASE, this.baseBody, this._backUpperBody1, true);
		this._backUpperJoint2 = createJoint(JOINT_TYPE_BACK_1, this._backUpperBody1, this._backUpperBody2, true);
		// Lower back chain, the mirror image of the upper chain across the launch direction.
		FP fP5 = this._initialAngleInRads - fP;
		FP fP6 = this._initialAngleInRads - fP2;
		TSVector2 tSVector2 = point + new TSVector2(TSMath.Cos(fP5) * forwardLength, TSMath.Sin(fP5) * forwardLength);
		this._backLowerBody1 = createBody(BODY_TYPE_BACK_1, point, fP5, forwardLength, false);
		this._backLowerBody2 = createBody(BODY_TYPE_BACK_2, tSVector2, fP6, forwardLength, false);
		this._backLowerJoint1 = createJoint(JOINT_TYPE_BACK_BASE, this.baseBody, this._backLowerBody1, false);
		this._backLowerJoint2 = createJoint(JOINT_TYPE_BACK_1, this._backLowerBody1, this._backLowerBody2, false);
		// The front base is placed 88 pixels ahead of the base along the launch angle.
		FP fP7 = 88f;
		TSVector2 tSVector3 = point + new TSVector2(TSMath.Cos(this._initialAngleInRads) * fP7, TSMath.Sin(this._initialAngleInRads) * fP7);
		this._frontBaseBody = createBody(BODY_TYPE_FRONT_BASE, tSVector3, this._initialAngleInRads, 0f, false);
		this.frontBaseBody = this._frontBaseBody;
		// Front piece 1 is 42 pixels long and turns 108 degrees from back piece 2's direction on
		// the upper side, or -108 on the lower side. Front piece 2 is aimed and sized to reach
		// from piece 1's end to the front base.
		FP fP8 = 42f;
		FP forwardLength2;
		FP fP9 = TSMath.Deg2Rad * 108f;
		FP fP10 = fP4 + fP9;
		TSVector2 tSVector4 = tSVector + new TSVector2(TSMath.Cos(fP4) * forwardLength, TSMath.Sin(fP4) * forwardLength);
		TSVector2 tSVector5 = tSVector4 + new TSVector2(TSMath.Cos(fP10) * fP8, TSMath.Sin(fP10) * fP8);
		FP angle = TSMath.Atan2(tSVector3.Y - tSVector5.Y, tSVector3.X - tSVector5.X);
		// Measured on the upper side and reused for the lower piece, relying on the two sides
		// being mirror images.
		forwardLength2 = TSVector2.Distance(tSVector5, tSVector3);
		this._frontUpperBody1 = createBody(BODY_TYPE_FRONT_1, tSVector4, fP10, fP8, true);
		this._frontUpperBody2 = createBody(BODY_TYPE_FRONT_2, tSVector5, angle, forwardLength2, true);
		this.createJoint(JOINT_TYPE_FRONT_1, this._backUpperBody2, this._frontUpperBody1, true);
		this.createJoint(JOINT_TYPE_FRONT_2, this._frontUpperBody1, this._frontUpperBody2, true);
		FP fP11 = fP6 - fP9;
		TSVector2 tSVector6 = tSVector2 + new TSVector2(TSMath.Cos(fP6) * forwardLength, TSMath.Sin(fP6) * forwardLength);
		TSVector2 tSVector7 = tSVector6 + new TSVector2(TSMath.Cos(fP11) * fP8, TSMath.Sin(fP11) * fP8);
		FP angle2 = TSMath.Atan2(tSVector3.Y - tSVector7.Y, tSVector3.X - tSVector7.X);
		this._frontLowerBody1 = createBody(BODY_TYPE_FRONT_1, tSVector6, fP11, fP8, false);
		this._frontLowerBody2 = createBody(BODY_TYPE_FRONT_2, tSVector7, angle2, forwardLength2, false);
		this.createJoint(JOINT_TYPE_FRONT_1, this._backLowerBody2, this._frontLowerBody1, false);
		this.createJoint(JOINT_TYPE_FRONT_2, this._frontLowerBody1, this._frontLowerBody2, false);
		// Both front chains end on the same front base, closing the outline of the net.
		this.createJoint(JOINT_TYPE_FRONT_BASE, this._frontUpperBody2, this._frontBaseBody, true);
		this.createJoint(JOINT_TYPE_FRONT_BASE, this._frontLowerBody2, this._frontBaseBody, false);
		// Caps the base-to-front-base distance at its value at creation, so the two ends can move
		// closer together but no further apart.
		RopeJoint type = new RopeJoint(this.baseBody, this._frontBaseBody, new TSVector2(0f, 0f), new TSVector2(0f, 0f));
		type.CollideConnected = false;
		type.MaxLength = TSVector2.Distance(type.BodyA.Position, type.BodyB.Position);
		SceneSingletonRequireExisting<PhysicWorld>.Instance.World.AddJoint(type);
		ZCUtility.SetPosition(base.transform, ZCPhysicHelper.toPixels(this.baseBody.Position));
		// Measured from the spread layout, before the non-debug branch below moves the pieces onto
		// the base.
		this._normalSideDistance = (FP)(Vector2.Distance(ZCPhysicHelper.toPixels(this._frontUpperBody2.Position), ZCPhysicHelper.toPixels(this.baseBody.Position)) - 10f);
		// The flip flag is true for the upper back line, the line next to it, and the cross links
		// 21-28; it is false for the rest.
		this._ropeSprite1 = createRopeSpriteAndFlip(true);
		this._ropeSprite2 = createRopeSpriteAndFlip(true);
		this._ropeSprite3 = createRopeSpriteAndFlip(true);
		this._ropeSprite4 = createRopeSpriteAndFlip(true);
		this._ropeSprite5 = createRopeSpriteAndFlip(true);
		this._ropeSprite6 = createRopeSpriteAndFlip(true);
		this._ropeSprite7 = createRopeSpriteAndFlip(true);
		this._ropeSprite8 = createRopeSpriteAndFlip(true);
		this._ropeSprite9 = createRopeSpriteAndFlip(false);
		this._ropeSprite10 = createRopeSpriteAndFlip(false);
		this._ropeSprite11 = createRopeSpriteAndFlip(false);
		this._ropeSprite12 = createRopeSpriteAndFlip(false);
		this._ropeSprite13 = createRopeSpriteAndFlip(false);
		this._ropeSprite14 = createRopeSpriteAndFlip(false);
		this._ropeSprite15 = createRopeSpriteAndFlip(false);
		this._ropeSprite16 = createRopeSpriteAndFlip(false);
		this._ropeSprite17 = createRopeSpriteAndFlip(false);
		this._ropeSprite18 = createRopeSpriteAndFlip(false);
		this._ropeSprite19 = createRopeSpriteAndFlip(false);
		this._ropeSprite20 = createRopeSpriteAndFlip(false);
		this._ropeSprite21 = createRopeSpriteAndFlip(true);
		this._ropeSprite22 = createRopeSpriteAndFlip(true);
		this._ropeSprite23 = createRopeSpriteAndFlip(true);
		this._ropeSprite24 = createRopeSpriteAndFlip(true);
		this._ropeSprite25 = createRopeSpriteAndFlip(true);
		this._ropeSprite26 = createRopeSpriteAndFlip(true);
		this._ropeSprite27 = createRopeSpriteAndFlip(true);
		this._ropeSprite28 = createRopeSpriteAndFlip(true);
		this._ropeSprite29 = createRopeSpriteAndFlip(false);
		this._ropeSprite30 = createRopeSpriteAndFlip(false);
		this._ropeSprite31 = createRopeSpriteAndFlip(false);
		this._ropeSprite32 = createRopeSpriteAndFlip(false);
		this._ropeSprite33 = createRopeSpriteAndFlip(false);
		this._ropeSprite34 = createRopeSpriteAndFlip(false);
		this._ropeSprite35 = createRopeSpriteAndFlip(false);
		this._ropeSprite36 = createRopeSpriteAndFlip(false);
		// Debug mode keeps the spread layout and freezes the base. Otherwise every piece is moved
		// onto the base position at the launch angle, and the hinges and rope joint pull the
		// pieces out from there.
		if (this._debugMode)
		{
			this.removeGravityAndVelocity();
		}
		else
		{
			this._backUpperBody1.SetTransform(this.baseBody.Position, this._initialAngleInRads);
			this._backUpperBody2.SetTransform(this.baseBody.Position, this._initialAngleInRads);
			this._backLowerBody1.SetTransform(this.baseBody.Position, this._initialAngleInRads);
			this._backLowerBody2.SetTransform(this.baseBody.Position, this._initialAngleInRads);
			this._frontUpperBody1.SetTransform(this.baseBody.Position, this._initialAngleInRads);
			this._frontUpperBody2.SetTransform(this.baseBody.Position, this._initialAngleInRads);
			this._frontLowerBody1.SetTransform(this.baseBody.Position, this._initialAngleInRads);
			this._frontLowerBody2.SetTransform(this.baseBody.Position, this._initialAngleInRads);
			this._frontBaseBody.SetTransform(this.baseBody.Position, this._initialAngleInRads);
		}
		// Points 1-15 are created with hide set to true, and the front points 16-20 with false.
		this._tempPoint1 = this.createPointAndHide(true);
		this._tempPoint2 = this.createPointAndHide(true);
		this._tempPoint3 = this.createPointAndHide(true);
		this._tempPoint4 = this.createPointAndHide(true);
		this._tempPoint5 = this.createPointAndHide(true);
		this._tempPoint6 = this.createPointAndHide(true);
		this._tempPoint7 = this.createPointAndHide(true);
		this._tempPoint8 = this.createPointAndHide(true);
		this._tempPoint9 = this.createPointAndHide(true);
		this._tempPoint10 = this.createPointAndHide(true);
		this._tempPoint11 = this.createPointAndHide(true);
		this._tempPoint12 = this.createPointAndHide(true);
		this._tempPoint13 = this.createPointAndHide(true);
		this._tempPoint14 = this.createPointAndHide(true);
		this._tempPoint15 = this.createPointAndHide(true);
		this._tempPoint16 = this.createPointAndHide(false);
		this._tempPoint17 = this.createPointAndHide(false);
		this._tempPoint18 = this.createPointAndHide(false);
		this._tempPoint19 = this.createPointAndHide(false);
		this._tempPoint20 = this.createPointAndHide(false);
		return true;
	}
	
	private GameObject createRopeSpriteAndFlip(bool flip)
	{
		return null;
	}
	
	private GameObject createPointAndHide(bool hide)
	{
		return null;
	}
	
	/// <summary>
	/// Only the base loses gravity and velocity; the other bodies keep the launch velocity from
	/// createBody.
	/// </summary>
	private void removeGravityAndVelocity()
	{
		this.baseBody.GravityScale = 0f;
		this.baseBody.LinearVelocity = new TSVector2(0f, 0f);
	}
	
	/// <summary>
	/// Creates a dynamic body at a pixel position converted to meters, gives it the launch
	/// velocity, and adds fixtures by bodyType; pieceLength is in pixels. A type matching no branch
	/// gets a body with no fixtures.
	/// </summary>
	private Body createBody(int bodyType, TSVector2 position, FP angleInRads, FP pieceLength, bool isUpper)
	{
		Body body = BodyFactory.CreateBody(SceneSingletonRequireExisting<PhysicWorld>.Instance.World, ZCPhysicHelper.toMeters(position));
		body.BodyType = BodyType.Dynamic;
		body.Rotation = angleInRads;
		// Velocity follows the launch angle, not the body's own angleInRads, so all pieces start
		// moving together.
		FP fP = TSMath.Cos(this._initialAngleInRads);
		FP fP2 = TSMath.Sin(this._initialAngleInRads);
		body.LinearVelocity = new TSVector2(fP * this._initialSpeed, fP2 * this._initialSpeed);
		Category collisionCategory = ZCPhysicHelper.CATEGORY_ONLY_TOUCHES_GROUND;
		Category maskBits = ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND;
		// num and num2 give zero restitution; num3 is the 3-pixel thickness of the front bars.
		float num = 0f;
		float num2 = 0f;
		float num3 = 3f;
		if (bodyType == BODY_TYPE_BASE || bodyType == BODY_TYPE_FRONT_BASE)
		{
			if (bodyType == BODY_TYPE_FRONT_BASE)
			{
				CircleShape shapeFu = new CircleShape(0.1f, 1f);
				// The front base is a circle of radius 0.1 m with density 1.
				Fixture fixture = FixtureFactory.AttachCircle(0.1f, 1f, body);
				fixture.Friction = 0.8f;
				fixture.CollisionCategories = collisionCategory;
				fixture.CollidesWith = maskBits;
			}
			else
			{
				// The passed length is ignored for the base, which is always a 50 x 5 pixel box.
				pieceLength = 50f;
				PolygonShape polygonShape = new PolygonShape(30f);
				// SetAsBox takes half extents, so offsetting the center by half the length puts
				// the box's near end on the body origin.
				polygonShape.SetAsBox(pieceLength / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, 5f / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, new TSVector2(pieceLength / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, 0f), 0f);
				Fixture fixture2 = new Fixture(body, polygonShape);
				fixture2.Friction = 0.8f;
				fixture2.CollisionCategories = collisionCategory;
				fixture2.CollidesWith = maskBits;
			}
		}
		else if (bodyType == BODY_TYPE_BACK_1 || bodyType == BODY_TYPE_BACK_2)
		{
			// Triangle from the origin to (length, 20) and (length, 0) in pixels, with the 20
			// negated for lower pieces.
			PolygonShape polygonShape2 = new PolygonShape(0.5f);
			float num4 = 1f;
			if (!isUpper)
			{
				num4 = -1f;
			}
			TSVector2[] verts = new TSVector2[]
			{
				ZCPhysicHelper.toMeters(Vector2.zero),
				ZCPhysicHelper.toMeters(new TSVector2(pieceLength, num4 * 20f)),
				ZCPhysicHelper.toMeters(new TSVector2(pieceLength, 0f))
			};
			Vertices vertices = new Vertices(verts);
			polygonShape2.Set(vertices);
			Fixture fixture3 = new Fixture(body, polygonShape2);
			fixture3.Friction = 0.4f;
			fixture3.Restitution = num;
			// Back piece 1 uses the player bullet category and mask; piece 2 keeps the ground-only
			// ones with lower friction.
			if (bodyType == BODY_TYPE_BACK_1)
			{
				fixture3.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
				fixture3.CollidesWith = ZCPhysicHelper.MASK_PLAYER_BULLET;
				this._backPiece1Length = pieceLength;
			}
			else
			{
				fixture3.CollisionCategories = collisionCategory;
				fixture3.CollidesWith = maskBits;
				fixture3.Friction = 0.1f;
				this._backPiece2Length = pieceLength;
			}
			// Circle of radius 20 pixels at half the piece length, 25 pixels to the upper or lower
			// side; its density of 0.0001 adds almost no mass.
			CircleShape circleShape = new CircleShape(20f / ZCPhysicHelper.PTM_RATIO_FP, 0.0001f);
			float num5 = 1f;
			if (!isUpper)
			{
				num5 = -1f;
			}
			circleShape.Position = new TSVector2(pieceLength / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, num5 * 25f / ZCPhysicHelper.PTM_RATIO_FP);
			Fixture fixture4 = new Fixture(body, circleShape);
			fixture4.Friction = 0f;
			fixture4.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
			fixture4.CollidesWith = ZCPhysicHelper.MASK_PLAYER_BULLET;
			// The triangle becomes a sensor, so on back pieces only the circle gives a collision
			// response.
			fixture3.IsSensor = true;
		}
		else if (bodyType == BODY_TYPE_FRONT_1 || bodyType == BODY_TYPE_FRONT_2)
		{
			// Front pieces are thin bars of pieceLength by 3 pixels that start at the body origin.
			PolygonShape polygonShape3 = new PolygonShape(0.1f);
			polygonShape3.SetAsBox(pieceLength / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, num3 / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, new TSVector2(pieceLength / ZCPhysicHelper.PTM_RATIO_FP * 0.5f, 0f), 0f);
			Fixture fixture5 = new Fixture(body, polygonShape3);
			fixture5.Friction = 0.5f;
			fixture5.Restitution = num2;
			fixture5.CollisionCategories = collisionCategory;
			fixture5.CollidesWith = maskBits;
		}
		return body;
	}
	
	/// <summary>
	/// Hinges bodyB to bodyA at bodyB's current position. For back joints, isLimitClockwise picks
	/// the limit range [0, 0.6] with motor speed -30, or [-0.6, 0] with speed 30; motor torque is
	/// capped at 40. Front joints get neither limits nor a motor.
	/// </summary>
	private RevoluteJoint createJoint(int jointType, Body bodyA, Body bodyB, bool isLimitClockwise)
	{
		RevoluteJoint revoluteJoint = JointFactory.CreateRevoluteJoint(bodyA, bodyB, bodyB.Position);
		if (jointType == JOINT_TYPE_BACK_BASE || jointType == JOINT_TYPE_BACK_1)
		{
			revoluteJoint.LimitEnabled = true;
			FP fP = 0.6f;
			if (isLimitClockwise)
			{
				revoluteJoint.UpperLimit = fP;
                revoluteJoint.LowerLimit = FP.Zero;
			}
			else
			{
				revoluteJoint.LowerLimit = -fP;
                revoluteJoint.UpperLimit = FP.Zero;
            }
		}
		if (jointType == JOINT_TYPE_BACK_BASE || jointType == JOINT_TYPE_BACK_1)
		{
			revoluteJoint.MaxMotorTorque = 40f;
			revoluteJoint.MotorEnabled = true;
			revoluteJoint.MotorSpeed = -30f;
			if (!isLimitClockwise)
			{
				revoluteJoint.MotorSpeed *= -1f;
			}
		}
		revoluteJoint.CollideConnected = false;
		return revoluteJoint;
	}
	
	/// <summary>
	/// Runs the teardown queued by update. It removes the bodies, so update stops at its null
	/// check, then plays a scale action on the transform before deactivating and destroying the
	/// GameObject.
	/// </summary>
	public void PostUpdate()
	{
		if (this.transformToPickableItem)
		{
			// Cleared first so the teardown starts only once, even though PostUpdate keeps being
			// called.
			this.transformToPickableItem = false;
			this.removeBodies();
			IEnumerator seqAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
			{
				ActionCoroutines.ScaleToAction(false, base.transform, 0f, 0.1f, EaseType.SineInOut),
				ActionCoroutines.CallbackAction(delegate
			    {
					base.gameObject.SetActive(false);
					UnityEngine.Object.Destroy(base.gameObject);
				})
			}, AnimationTags.ACTION_TAG_NO_ANIMATION);
			ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_NO_ANIMATION, seqAction, null);
		}
	}
	
	/// <summary>
	/// Places the sprite at p1, turns it toward p2 in negated degrees, and stretches it in x by
	/// distance/42; points 42 pixels apart give scale 1, and 84 give 2.
	/// </summary>
	private void updateRope(GameObject rope, Vector2 p1, Vector2 p2)
	{
		ZCUtility.SetScaleX(rope, Vector2.Distance(p1, p2) / 42f);
		ZCUtility.SetRotation(rope, -Constants.RADIANS_TO_DEGREES * Mathf.Atan2(p2.y - p1.y, p2.x - p1.x));
		ZCUtility.SetPosition(rope, p1);
	}

    /// <summary>
    /// Runs once: it stops all four back motors and doubles the open side of each limit. Upper
    /// hinges go from [0, 0.6] to [0, 1.2] and lower ones from [-0.6, 0] to [-1.2, 0]. Because it
    /// sets netOpeningTorgueRemoved, update also stops applying steering torque.
    /// </summary>
    private void removeNetOpeningTorgue()
    {
        if (this.netOpeningTorgueRemoved)
        {
            return;
        }
        this.netOpeningTorgueRemoved = true;
        this._backUpperJoint1.MotorEnabled = false;
        this._backUpperJoint2.MotorEnabled = false;
        this._backLowerJoint1.MotorEnabled = false;
        this._backLowerJoint2.MotorEnabled = false;
        this._backUpperJoint1.SetLimits(this._backUpperJoint1.LowerLimit, this._backUpperJoint1.UpperLimit * 2f);
        this._backLowerJoint1.SetLimits(this._backLowerJoint1.LowerLimit * 2f, this._backLowerJoint1.UpperLimit);
        this._backUpperJoint2.SetLimits(this._backUpperJoint2.LowerLimit, this._backUpperJoint2.UpperLimit * 2f);
        this._backLowerJoint2.SetLimits(this._backLowerJoint2.LowerLimit * 2f, this._backLowerJoint2.UpperLimit);
    }

    /// <summary>
    /// Removes all ten bodies from the physics world, then sets baseBody to null so update returns
    /// early; the other body fields keep their references.
    /// </summary>
    private void removeBodies()
    {
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this.baseBody);
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this._frontBaseBody);
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this._backUpperBody1);
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this._backUpperBody2);
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this._backLowerBody1);
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this._backLowerBody2);
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this._frontUpperBody1);
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this._frontUpperBody2);
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this._frontLowerBody1);
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this._frontLowerBody2);
        this.baseBody = null;
        this._ropeJoint1 = null;
        this._ropeJoint2 = null;
        this._ropeJoint3 = null;
        this.ropeBodyArray.Clear();
    }
	
	/// <summary>
	/// Returns at once when madeIneffective is set. Otherwise it marks the actor as caught by the
	/// net gun and sets hasCaughtZombies, which stops the removal countdown. It then appends the
	/// actor, flagging it primary when the list was empty.
	/// </summary>
	private void zombieCaught(Humanoid actor)
	{
        if (this.madeIneffective)
		{
			return;
		}
        actor.equipmentThatCaughtZombie = EquipmentIds.kEquipmentId_weaponNetGun;
		actor.isCaughtOnNetOrTrap = true;
		if (actor is Zombie)
		{
			Zombie zombie = actor as Zombie;
		}
		this.hasCaughtZombies = true;
		if (this.caughtActors.Count == 0)
		{
			this.caughtActors.Clear();
			actor.isPrimaryCaughtZombie = true;
		}
		this.caughtActors.Add(actor);
	}
}
