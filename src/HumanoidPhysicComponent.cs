/*
 * Builds and maintains a two-body Farseer physics model for a humanoid actor. A non-rotating root
 * body carries a circular feet fixture and a lower-body box. A torso body carries a torso box, a
 * head circle and an optional extra head circle, and a prismatic joint with zero travel locks it
 * to the root. CreatePhysicEntity must run first, after Awake has cached the transform, because
 * every other method reads or writes the bodies and fixtures it stores. The two update methods
 * rebuild the shapes from this or another component's sizes, IsGroundUnderLegs casts up to three
 * downward rays and records the ground's material, and the remaining methods change collision
 * filters and feet friction at run time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;

using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Dynamics.Contacts;

using TrueSync;

/// <summary>
/// Size fields are in the transform's unscaled units and are divided by ZCPhysicHelper.PTM_RATIO_FP
/// wherever a shape or position is built.
/// </summary>
public class HumanoidPhysicComponent : MonoBehaviour
{
	protected Body rootBody; // 主刚体
	protected Body torsoBody; // 躯干刚体
	protected Fixture feetFixture;

	public Body RigidBody { get { return rootBody; } }
	public Body TorsoBody { get { return torsoBody; } }

	public float bodyWidth;
	/// <summary>
	/// Top edge of the lower-body box, and the height above the root body at which torsoBody is
	/// placed.
	/// </summary>
	public float waistPosition; // Body 边的高度为起始高度。
	public float torsoHeight; // = 0.5f; // 躯干高度
	/// <summary>
	/// Centre height of the feet circle and bottom edge of the lower-body box, relative to the root
	/// body.
	/// </summary>
	public float feetStartingPosition; // 脚底最高的位置(靠近腰部) = 0.5f;
	[HideInInspector]
	public float feetEndingPosition; // 脚底最低位置
	public float headStartingPosition; // 头部超出胴体的高度
	public float restitution;

	public bool hasExtraHead; // 额外附加的头部碰撞体
	public float extraHeadRadius;
	public Vector2 extraHeadPosition;

	[HideInInspector]
	public Category bodyCategory; // body = actorHumanoid 、 躯干 =  actor 默认 在inspector处不显示的否则会影响界面深度
	[HideInInspector]
	public Category bodyMask; // body = actorHumanoid 、 躯干 =  actor 默认
	[HideInInspector]
	public Category feetCategory; // 设置脚的类别,用以战斗逻辑检测
	[HideInInspector]
	public Category feetMask; // 设置脚的mask,战斗 MASK_ONLY_TOUCHES_GROUND

	/// <summary>
	/// Set in Awake and read by CreatePhysicEntity for the starting position, so creation must not
	/// run before Awake.
	/// </summary>
	protected Transform transformCached; // 缓存

	// Toso 关节。
	protected PrismaticJoint torsoJoint;
	/// <summary>
	/// Attached to torsoJoint as its UserData, with bodyOffset starting at 0.
	/// </summary>
	protected ZCJointData torsoJointData;

	Fixture bodyFixture; // 身体碰撞
	Fixture torsoFixture; // 躯干碰撞
	Fixture extraHeadFixture;
	Fixture headFixture;

	/// <summary>
	/// Written only when a ground ray hits a fixture carrying LevelFixtureData; otherwise the
	/// previous value is kept.
	/// </summary>
	LevelMaterialTypes lastTouchedMaterialType; // 记录着刚体最终碰触的地面

	/// <summary>
	/// Local rectangle in unscaled units, set only by CreatePhysicEntity.
	/// </summary>
	public Rect actorBoundingBox;

	/// <summary>
	/// Width used for the side ground rays; UpdateBodyFromOther sets it from the other component,
	/// so it can differ from bodyWidth.
	/// </summary>
	float currentBodyWidth;

	/// <summary>
	/// Target masses: CreatePhysicEntity rescales fixture densities so each body ends up with
	/// exactly this mass.
	/// </summary>
	public float bodyMass = 1f;
	public float torsoMass = 1f;

	[Header("腿 vs 地面")]
	public float legMargin = 8f; //脚-》地面的距离
	/// <summary>
	/// Fraction of currentBodyWidth by which the fallback ground rays are shifted left and right.
	/// </summary>
	public float waistRatio = 0.4f;// 定位地面的脚跟脚底偏移

	[Header("摩擦摩擦")]
	public float frictionRatio = 1f;


	protected virtual void Awake()
	{
		transformCached = transform;
	}

	public PrismaticJoint TorsoJoint { get { return torsoJoint; } }
	public ZCJointData TorsoJointData { get { return torsoJointData; } }

	/// <summary>
	/// Only the masks of the head, torso, body and feet change; categories and the extra head are
	/// untouched, and ResumeFixtureToNormal undoes it.
	/// </summary>
	public void SetFixtureOnlyHitGround()
	{
		// 这叫减少碰撞
		headFixture.CollidesWith = ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND;
		torsoFixture.CollidesWith = ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND;
		bodyFixture.CollidesWith = ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND;
		feetFixture.CollidesWith = ZCPhysicHelper.MASK_ONLY_TOUCHES_GROUND;
	}

	public void ResumeFixtureToNormal() {
		// 这叫恢复碰撞
		headFixture.CollidesWith = feetMask;
		torsoFixture.CollidesWith = bodyMask;
		bodyFixture.CollidesWith = bodyMask;
		feetFixture.CollidesWith = feetMask;
	}

	public void CreatePhysicEntity()
	{
		// Needs a PhysicWorld in the scene. Builds both bodies, their fixtures and the joint, then
		// the bounding box.
		feetEndingPosition = ((FP)feetStartingPosition - (FP)bodyWidth * FP.Half).AsFloat();
		currentBodyWidth = bodyWidth;

		// 获取物理世界
		World world = SceneSingletonRequireExisting<PhysicWorld>.Instance.World;

		// ----------- rootBody start
		rootBody = new Body(world);
		rootBody.BodyType = BodyType.Dynamic;
		// Every root fixture offset below is relative to this position.
		rootBody.Position = ZCPhysicHelper.toMeters((Vector2)transformCached.position);

		// Feet circle of radius bodyWidth + 1 and density 0.1, centred at feetStartingPosition.
		CircleShape cs = new CircleShape((bodyWidth + 1f) / ZCPhysicHelper.PTM_RATIO_FP, 0.1f);

		cs.Position = new TSVector2 {
			x = 0,
			y = feetStartingPosition / ZCPhysicHelper.PTM_RATIO_FP,
		};

		feetFixture = rootBody.CreateFixture(cs);
		// Only the feet get real friction and zero restitution, so contact with the ground grips
		// without bouncing.
		feetFixture.Friction = 0.8f;
		feetFixture.Restitution = 0;
		feetFixture.CollisionCategories = feetCategory;
		feetFixture.CollidesWith = feetMask;
		feetFixture.UserTag = "feetFixture";

		// 身体
		PolygonShape pgs = new PolygonShape(new Vertices(new TSVector2[] {
				new TSVector2 {
					x = -bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = feetStartingPosition / ZCPhysicHelper.PTM_RATIO_FP,
				}, new TSVector2 {
					x = bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = feetStartingPosition / ZCPhysicHelper.PTM_RATIO_FP,
				}, new TSVector2 {
					x = bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = waistPosition / ZCPhysicHelper.PTM_RATIO_FP,
				}, new TSVector2 {
					x = -bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = waistPosition / ZCPhysicHelper.PTM_RATIO_FP,
				},
			}), 0.5f);

		bodyFixture = rootBody.CreateFixture(pgs);

		bodyFixture.Friction = 0; // 暂时没用.
		bodyFixture.Restitution = restitution;
		bodyFixture.CollisionCategories = bodyCategory;
		bodyFixture.CollidesWith = bodyMask;

		// 禁止主刚体旋转.
		rootBody.FixedRotation = true;

		FP ratio;

		// 调整主刚体的质量.
		ratio = (FP)bodyMass / rootBody.Mass;
		feetFixture.Shape.Density *= ratio;
		bodyFixture.Shape.Density *= ratio;
		rootBody.ResetMassData();
		// ----------- rootBody end

		//
		// ----------- torsoBody start
		torsoBody = new Body(world);
		torsoBody.BodyType = BodyType.Dynamic;
		// Raised by waistPosition, so the torso box's local bottom edge (y = 0) meets the top of
		// the lower-body box.
		torsoBody.Position = new TSVector2 {
			x = transformCached.position.x / ZCPhysicHelper.PTM_RATIO_FP,
			y = (transformCached.position.y + waistPosition) / ZCPhysicHelper.PTM_RATIO_FP,
		};

		PolygonShape pgs1 = new PolygonShape(new Vertices(new TSVector2[] {
			new TSVector2 {
				x = -bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = FP.Zero,
			}, new TSVector2 {
				x = bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = FP.Zero,
			}, new TSVector2 {
				x = bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = torsoHeight / ZCPhysicHelper.PTM_RATIO_FP,
			}, new TSVector2 {
				x = -bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = torsoHeight / ZCPhysicHelper.PTM_RATIO_FP,
			},
		}), 0.1f);

		torsoFixture = torsoBody.CreateFixture(pgs1);
		torsoFixture.Friction = FP.Zero;
		torsoFixture.Restitution = restitution;
		torsoFixture.CollisionCategories = bodyCategory;
		torsoFixture.CollidesWith = bodyMask;


		extraHeadFixture = null;
		// The extra head sits at extraHeadPosition relative to torsoBody and uses the feet filter,
		// like the head.
		if (hasExtraHead) {
			CircleShape cs1 = new CircleShape(extraHeadRadius / ZCPhysicHelper.PTM_RATIO_FP, 0.1f);
			cs1.Position = ZCPhysicHelper.toMeters(extraHeadPosition);

			extraHeadFixture = torsoBody.CreateFixture(cs1);
			extraHeadFixture.Friction = 0;
			extraHeadFixture.Restitution = restitution;
			extraHeadFixture.CollisionCategories = feetCategory;
			extraHeadFixture.CollidesWith = feetMask;
		}

		// 头
		CircleShape cs2 = new CircleShape(bodyWidth / ZCPhysicHelper.PTM_RATIO_FP, 0.1f);
		cs2.Position = new TSVector2 {
			x = 0,
			y = (waistPosition + torsoHeight) / ZCPhysicHelper.PTM_RATIO_FP,
		};
		headFixture = torsoBody.CreateFixture(cs2);
		headFixture.Friction = 0;
		headFixture.Restitution = restitution;
		headFixture.CollisionCategories = feetCategory;
		headFixture.CollidesWith = feetMask;

		// 禁止旋转
		torsoBody.FixedRotation = true;

		// 调整躯干比例.
		ratio = (FP)torsoMass / torsoBody.Mass;
		torsoFixture.Shape.Density *= ratio;
		headFixture.Shape.Density *= ratio;
		if (hasExtraHead) {
			extraHeadFixture.Shape.Density *= ratio;
		}
		torsoBody.ResetMassData();
		// ----------- torsoBody end
		
		// 创建转折点
		TSVector2 jointPos = ZCPhysicHelper.toMeters(ZCUtility.GetPosition(transformCached));
		TSVector2 localAnchorA = torsoBody.GetLocalPoint(jointPos);
		TSVector2 localAnchorB = rootBody.GetLocalPoint(jointPos);
		TSVector2 worldAxis = TSVector2.up;
		torsoJoint = new PrismaticJoint(torsoBody, rootBody, localAnchorA, localAnchorB, worldAxis);
		// With both limits at 0 and limits enabled, no sliding is allowed along the up axis. Since
		// a prismatic joint also blocks relative rotation and sideways motion, the torso moves
		// rigidly with the root. The limits stay reachable through TorsoJoint.
		torsoJoint.LowerLimit = 0;
		torsoJoint.UpperLimit = 0;
		torsoJoint.LimitEnabled = true;
		torsoJoint.MotorEnabled = false;
		// Stops torso fixtures from colliding with root fixtures.
		torsoJoint.CollideConnected = false;

		// The joint is only solved once it has been added to the world.
		world.AddJoint(torsoJoint);

		torsoJointData = new ZCJointData();
		torsoJointData.bodyOffset = 0;
		torsoJoint.UserData = torsoJointData;

		// Example: bodyWidth 20, feetStartingPosition 0, waistPosition 40, torsoHeight 50 gives
		// feetEndingPosition -10 and the rect (-20, -10, 40, 100).
		actorBoundingBox = new Rect(-bodyWidth, feetEndingPosition, bodyWidth * 2, waistPosition + torsoHeight - feetEndingPosition);
	}

	//更新ActorBody大小
	public void UpdateBodyFromOther(HumanoidPhysicComponent physicComponent) {

		// Copies the other component's sizes into new shapes on this component's existing
		// fixtures, keeping this component's filters and restitution. Its own size fields are not
		// changed. CreatePhysicEntity must have run on this component.
		feetEndingPosition = ((FP)physicComponent.feetStartingPosition - (FP)physicComponent.bodyWidth * (FP)0.5f).AsFloat();
		currentBodyWidth = physicComponent.bodyWidth;

		World world = SceneSingletonRequireExisting<PhysicWorld>.Instance.World;

		// 脚 // 2016.6.20改回来了,将脚放回原位
		CircleShape cs = new CircleShape((physicComponent.bodyWidth + 1f) / ZCPhysicHelper.PTM_RATIO_FP, 0.1f);

		cs.Position = new TSVector2 {
			x = 0,
			y = physicComponent.feetStartingPosition / ZCPhysicHelper.PTM_RATIO_FP,
		};

		// The shape is swapped instead of recreating the fixture, so the stored references stay
		// valid.
		feetFixture.Shape = cs;
		feetFixture.Friction = 0.8f;
		feetFixture.Restitution = 0;
		feetFixture.CollisionCategories = feetCategory;
		feetFixture.CollidesWith = feetMask;
		feetFixture.UserTag = "feetFixture";

		// 身体
		PolygonShape pgs = new PolygonShape(new Vertices(new TSVector2[] {
				new TSVector2 {
					x = -physicComponent.bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = physicComponent.feetStartingPosition / ZCPhysicHelper.PTM_RATIO_FP,
				}, new TSVector2 {
					x = physicComponent.bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = physicComponent.feetStartingPosition / ZCPhysicHelper.PTM_RATIO_FP,
				}, new TSVector2 {
					x = physicComponent.bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = physicComponent.waistPosition / ZCPhysicHelper.PTM_RATIO_FP,
				}, new TSVector2 {
					x = -physicComponent.bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = physicComponent.waistPosition / ZCPhysicHelper.PTM_RATIO_FP,
				},
			}), 0.5f);

		bodyFixture.Shape = pgs;
		bodyFixture.Friction = 0; // 暂时没用.
		bodyFixture.Restitution = restitution;
		bodyFixture.CollisionCategories = bodyCategory;
		bodyFixture.CollidesWith = bodyMask;

		// 身体2
		PolygonShape pgs2 = new PolygonShape(new Vertices(new TSVector2[] {
			new TSVector2 {
				x = -physicComponent.bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = FP.Zero,
			}, new TSVector2 {
				x = physicComponent.bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = FP.Zero,
			}, new TSVector2 {
				x = physicComponent.bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = physicComponent.torsoHeight / ZCPhysicHelper.PTM_RATIO_FP,
			}, new TSVector2 {
				x = -physicComponent.bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = physicComponent.torsoHeight / ZCPhysicHelper.PTM_RATIO_FP,
			},
		}), 0.1f);

		// Only the shape changes here; the torso's friction and filters stay as they were.
		torsoFixture.Shape = pgs2;

		//额外的头
		if (hasExtraHead && extraHeadFixture != null) {
			CircleShape cs1 = new CircleShape(physicComponent.extraHeadRadius / ZCPhysicHelper.PTM_RATIO_FP, 0.1f);
			cs1.Position = ZCPhysicHelper.toMeters(physicComponent.extraHeadPosition);

			extraHeadFixture.Shape = cs1;
		}

		// 头
		CircleShape cs2 = new CircleShape(physicComponent.bodyWidth / ZCPhysicHelper.PTM_RATIO_FP, 0.1f);
		cs2.Position = new TSVector2 {
			x = 0,
			y = (physicComponent.waistPosition + physicComponent.torsoHeight) / ZCPhysicHelper.PTM_RATIO_FP,
		};

		headFixture.Shape = cs2;

	}

	//更新ActorBody大小
	public void UpdateBodyFromSelf() {
		// Reapplies this component's own size fields. Feet, body and torso swap shapes in place,
		// while the extra head and the head are destroyed and recreated with fresh settings.
		feetEndingPosition = ((FP)feetStartingPosition - (FP)bodyWidth * (FP)0.5f).AsFloat();
		currentBodyWidth = bodyWidth;

		World world = SceneSingletonRequireExisting<PhysicWorld>.Instance.World;

		// 脚 // 2016.6.20改回来了,将脚放回原位
		CircleShape cs = new CircleShape((bodyWidth + 1f) / ZCPhysicHelper.PTM_RATIO_FP, 0.1f);

		cs.Position = new TSVector2 {
			x = 0,
			y = feetStartingPosition / ZCPhysicHelper.PTM_RATIO_FP,
		};

		// Only the shape changes, so feet friction from creation or from
		// UpdateLegFrictionWithRatio is kept.
		feetFixture.Shape = cs;

		// 身体
		PolygonShape pgs = new PolygonShape(new Vertices(new TSVector2[] {
				new TSVector2 {
					x = -bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = feetStartingPosition / ZCPhysicHelper.PTM_RATIO_FP,
				}, new TSVector2 {
					x = bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = feetStartingPosition / ZCPhysicHelper.PTM_RATIO_FP,
				}, new TSVector2 {
					x = bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = waistPosition / ZCPhysicHelper.PTM_RATIO_FP,
				}, new TSVector2 {
					x = -bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
					y = waistPosition / ZCPhysicHelper.PTM_RATIO_FP,
				},
			}), 0.5f);

		bodyFixture.Shape = pgs;

		// 身体2
		PolygonShape pgs2 = new PolygonShape(new Vertices(new TSVector2[] {
			new TSVector2 {
				x = -bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = FP.Zero,
			}, new TSVector2 {
				x = bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = FP.Zero,
			}, new TSVector2 {
				x = bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = torsoHeight / ZCPhysicHelper.PTM_RATIO_FP,
			}, new TSVector2 {
				x = -bodyWidth / ZCPhysicHelper.PTM_RATIO_FP,
				y = torsoHeight / ZCPhysicHelper.PTM_RATIO_FP,
			},
		}), 0.1f);

		torsoFixture.Shape = pgs2;
		torsoFixture.Friction = FP.Zero;
		torsoFixture.Restitution = restitution;
		torsoFixture.CollisionCategories = bodyCategory;
		torsoFixture.CollidesWith = bodyMask;


		//额外的头
		if (extraHeadFixture != null) {
			// Destroying first lets a change of hasExtraHead add or remove the circle. The
			// recreated fixture keeps density 0.1 with no rescaling.
			torsoBody.DestroyFixture(extraHeadFixture);
		}
		extraHeadFixture = null;
		if (hasExtraHead) {
			CircleShape cs1 = new CircleShape(extraHeadRadius / ZCPhysicHelper.PTM_RATIO_FP, 0.1f);
			cs1.Position = ZCPhysicHelper.toMeters(extraHeadPosition);

			extraHeadFixture = torsoBody.CreateFixture(cs1);
			extraHeadFixture.Friction = 0;
			extraHeadFixture.Restitution = restitution;
			extraHeadFixture.CollisionCategories = feetCategory;
			extraHeadFixture.CollidesWith = feetMask;
		}

		// 头
		CircleShape cs2 = new CircleShape(bodyWidth / ZCPhysicHelper.PTM_RATIO_FP, 0.1f);
		cs2.Position = new TSVector2 {
			x = 0,
			y = (waistPosition + torsoHeight) / ZCPhysicHelper.PTM_RATIO_FP,
		};
		// The old head is destroyed before the new one is created, so torsoBody never carries two
		// heads.
		torsoBody.DestroyFixture(headFixture);
		headFixture = torsoBody.CreateFixture(cs2);
		headFixture.Friction = 0;
		headFixture.Restitution = restitution;
		headFixture.CollisionCategories = feetCategory;
		headFixture.CollidesWith = feetMask;
	}

	/// <summary>
	/// Casts a centre ray from the root body down to feetEndingPosition minus legMargin. If that
	/// finds nothing, parallel rays shifted left and then right are tried. Requires
	/// CreatePhysicEntity.
	/// </summary>
	public bool IsGroundUnderLegs()
	{
		// Raycast down to determine if we're touching the ground
		bool foundGround = false;
		Fixture groundFixture = null;
		// Example: currentBodyWidth 20 and waistRatio 0.4 shift the side rays by 8 unscaled units.
		FP range = (FP)currentBodyWidth * ((FP)waistRatio / ZCPhysicHelper.PTM_RATIO_FP);
		// Example: feetEndingPosition -10 and legMargin 8 make each ray reach 18 unscaled units
		// below the root body.
		FP dis = (FP)feetEndingPosition / ZCPhysicHelper.PTM_RATIO_FP - (FP)legMargin / ZCPhysicHelper.PTM_RATIO_FP;

		TSVector2 racastTo = new TSVector2(rootBody.Position.X, rootBody.Position.Y + dis);

		// Returning 0 ends the cast at the first fixture reported. That fixture counts only if its
		// fraction is above FP.EN4 and below 1, so a hit right at the ray's start is ignored.
		SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RayCast((fixture, point, normal, fraction) =>
		{
			if (fraction > FP.EN4 && fraction < FP.One)
			{
				foundGround = true;
				groundFixture = fixture;
			}
			return (FP)0;
		}, rootBody.Position, racastTo);


		//如果脚下没有地,会做左右偏移,并按照左中右顺序优先级原则判断是否脚下有地
		// 脚下没有地,左移10%
		if (!foundGround) {
			TSVector2 racastTo2 = new TSVector2(rootBody.Position.X - range, rootBody.Position.Y + dis);
			SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RayCast((fixture, point, normal, fraction) =>
			{
				if (fraction > FP.EN4 && fraction < FP.One)
				{
					foundGround = true;
					groundFixture = fixture;
				}
				return (FP)0;
			}, rootBody.Position - new TSVector2(range, (FP)0), racastTo2);
		}
		// 脚下没有地,右移10%
		if (!foundGround) {
			TSVector2 racastTo3 = new TSVector2(rootBody.Position.X + range, rootBody.Position.Y + dis);
			SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RayCast((fixture, point, normal, fraction) =>
			{
				if (fraction > FP.EN4 && fraction < FP.One)
				{
					foundGround = true;
					groundFixture = fixture;
				}
				return (FP)0;
			}, rootBody.Position + new TSVector2(range, (FP)0), racastTo3);
		}

		// groundFixture is set only together with foundGround, so the material comes from the ray
		// that succeeded.
		if (groundFixture != null && groundFixture.UserData != null) {
			var data = groundFixture.UserData as LevelFixtureData;
			if (data != null) {
				lastTouchedMaterialType = data.fixtureMaterialType; // 记录这次触碰的材质类型
			}
		}

		return foundGround;
	}

	// 2016.7.2 敌方受到一下影响而摩擦力变小: 石介、低温、各属性/中毒 致冰冻减速
	// 此为冰冻减速带来的摩擦力减小的逻辑
	public void UpdateLegFrictionWithRatio(FP ratio) {
		// Any positive ratio gives zero friction; zero or negative gives frictionRatio. Otherwise
		// the ratio's size has no effect, so 0.5 and 3 both give 0.
		FP usedRatio = ratio > FP.Zero ? FP.Zero : (FP)frictionRatio;
		feetFixture.Friction = usedRatio;

		// 2015.6.9 bug: 冰冻的actor无法移动,但是却乱飘,有时会飘出天际过三次碰撞宽度
		// 解决方法: 在actor冰冻时Touch事件总导致敌方漂移,所以速度在0左右时动画速度值变为0
		//重制摩擦力
		for (ContactEdge ce = rootBody.ContactList; ce != null; ce = ce.Next) {
			Contact contact = ce.Contact;
			if (contact.FixtureA != null && contact.FixtureB != null) {

				contact.ResetFriction();
			}
		}
	}

	public LevelMaterialTypes GetLastTouchedLevelMaterialType() {
		return lastTouchedMaterialType;
	}

	/// <summary>
	/// Keys must match these four fixture names exactly; a missing key leaves that fixture
	/// unchanged, a null extra head is skipped, and the feet fixture is never affected.
	/// </summary>
	public void setHumanoidCategory(Dictionary<string, Category> categorys) {
		Category temp = Category.None;
		if (categorys.TryGetValue("bodyFixture", out temp)) {
			bodyFixture.CollisionCategories = temp;
		}
		if (categorys.TryGetValue("torsoFixture", out temp)) {
			torsoFixture.CollisionCategories = temp;
		}
		if (categorys.TryGetValue("extraHeadFixture", out temp)) {
			if (extraHeadFixture != null) {
				extraHeadFixture.CollisionCategories = temp;
			}
		}
		if (categorys.TryGetValue("headFixture", out temp)) {
			headFixture.CollisionCategories = temp;
		}
	}

	/// <summary>
	/// Same key rules as setHumanoidCategory, applied to CollidesWith.
	/// </summary>
	public void setHumanoidMask(Dictionary<string, Category> categorys) {
		Category temp = Category.None;
		if (categorys.TryGetValue("bodyFixture", out temp)) {
			bodyFixture.CollidesWith = temp;
		}
		if (categorys.TryGetValue("torsoFixture", out temp)) {
			torsoFixture.CollidesWith = temp;
		}
		if (categorys.TryGetValue("extraHeadFixture", out temp)) {
			if (extraHeadFixture != null) {
				extraHeadFixture.CollidesWith = temp;
			}
		}
		if (categorys.TryGetValue("headFixture", out temp)) {
			headFixture.CollidesWith = temp;
		}
	}

	//设置Category和Mask为动画预定值

	public void setDefalutCategoryAndMask() {
		// Reapplies the creation-time filters to the four non-feet fixtures through the two
		// dictionary setters.
		Dictionary<string, Category> temp = new Dictionary<string, Category>();
		temp.Add("bodyFixture", bodyCategory);
		temp.Add("torsoFixture", bodyCategory);
		temp.Add("extraHeadFixture", feetCategory);
		temp.Add("headFixture", feetCategory);
		setHumanoidCategory(temp);
		temp = new Dictionary<string, Category>();
		temp.Add("bodyFixture", bodyMask);
		temp.Add("torsoFixture", bodyMask);
		temp.Add("extraHeadFixture", feetMask);
		temp.Add("headFixture", feetMask);
		setHumanoidMask(temp);
	}

	public void ClearCategoryAndMask() {
		// With category and mask both None, these four fixtures collide with nothing, while the
		// feet fixture keeps its own filter.
		Dictionary<string, Category> temp = new Dictionary<string, Category>();
		temp.Add("bodyFixture", Category.None);
		temp.Add("torsoFixture", Category.None);
		temp.Add("extraHeadFixture", Category.None);
		temp.Add("headFixture", Category.None);
		setHumanoidCategory(temp);
		temp = new Dictionary<string, Category>();
		temp.Add("bodyFixture", Category.None);
		temp.Add("torsoFixture", Category.None);
		temp.Add("extraHeadFixture", Category.None);
		temp.Add("headFixture", Category.None);
		setHumanoidMask(temp);
	}
}
