/*
 * Wraps each Farseer body of an actor in an ActorBodyPart, stored as the body's UserData, so code
 * holding a body can reach its part and owning actor. Factory methods build the part and set that
 * back-link. Each post-update copies the body's position and rotation to a Unity transform,
 * extends an active jump, and counts down the owner's ground-liftoff timer. Contact post-solve
 * refills that timer when a contact point lies below the owner's feet. Contact begin lets players
 * pick up items and turns contacts with dead actors into sensors. The rotating-child type only
 * keeps its body aligned with the owner's main rotation.
 */
using UnityEngine;
using TrueSync;
using PelvoNia;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;


public static class ActorBodyPartUtility
{
	/// <summary>
	/// Setting UserData links the body back to this part, so contact code can get the part and its
	/// Owner from the body.
	/// </summary>
	public static ActorBodyPart CreateActorBodyPartRootWithOwner(Actor actor, Body bodyPartBody, Transform container)
	{
		var actorBodyPart = new ActorBodyPart(actor, bodyPartBody, container);
        actorBodyPart.PartBody.UserData = actorBodyPart;

		return actorBodyPart;
	}
	
	/// <summary>
	/// BODY_PART_ROTATION_CHILD_NODE_AFFECTS_BODY builds a rotating child part. For any other type,
	/// a plain ActorBodyPart is built.
	/// </summary>
	public static ActorBodyPart CreateActorBodyPartChildWithOwner(Actor actor, Body childBody, Body rootBody, Transform container, ActorBodyPartType type)
	{
		ActorBodyPart actorBodyPart = null;

        switch (type)
		{
			case ActorBodyPartType.BODY_PART_ROTATION_CHILD_NODE_AFFECTS_BODY:
				actorBodyPart = new ActorBodyPart_RotatingChildAffectsBody(actor, childBody, container);
			break;


			default:
				actorBodyPart = new ActorBodyPart(actor, childBody, container);
				break;
		}

        actorBodyPart.PartBody.UserData = actorBodyPart;

		return actorBodyPart;
	}
}


public class ActorBodyPart : IBodyUserData
{
	public ActorBodyPart(Actor actor, Body partBody, Transform container)
	{
		Owner = actor;
		PartBody = partBody;
		AffectingContainer = container;
	}

	public Actor Owner { get; private set; }
	public Body PartBody { get; private set; }
	public Transform AffectingContainer { get; private set; }

	/// <summary>
	/// Lengths are given in pixels and divided by the pixel-to-meter ratio to get physics units.
	/// </summary>
	protected FP ropeJointMaxLength = 70f / ZCPhysicHelper.PTM_RATIO_FP;
	protected FP ropeJoint2MaxLength = 500f / ZCPhysicHelper.PTM_RATIO_FP;
	protected FP stickDistance = 10f / ZCPhysicHelper.PTM_RATIO_FP;

	public virtual void PostUpdate()
	{
		CommonPostUpdate();

		// also move the container objects , which the IK effectorGo and UI transforms are linked
		ZCUtility.SetPosition(AffectingContainer, 
		    PartBody.Position.X.AsFloat() * ZCPhysicHelper.PTM_RATIO,
			PartBody.Position.Y.AsFloat() * ZCPhysicHelper.PTM_RATIO + Owner.SpriteOffsetY);

		ZCUtility.SetRotation(AffectingContainer, -Constants.RADIANS_TO_DEGREES * PartBody.Rotation.AsFloat() + Owner.RotationOffset);

		// While a jump is active, each call advances JumpTime and keeps the main body's vertical
		// speed at JumpSpeed - 2 or more until JumpTime reaches 3; with JumpSpeed 12 the floor is
		// 10. Every part's PostUpdate advances the same counter, so several parts share those
		// three steps.
		if (Owner.IsJumping && Owner.JumpTime < 3)
		{
			Owner.JumpTime++;
			
			var jumpSpeed = Owner.JumpSpeed - 2;
			
			if (Owner.Body.LinearVelocity.Y < jumpSpeed)
			{
				Owner.Body.LinearVelocity = new TSVector2(Owner.Body.LinearVelocity.X, jumpSpeed);
			}
		}

		if (Owner is Humanoid)
		{
			Humanoid owner = Owner as Humanoid;
            owner.CheckTouchingGround(PartBody);
        }

		// reset any ground timer
		if (!PartBody.Awake)
		{
			Owner.ResetGroundLiftoffTimer();
		}


		// Counts down by the frame-rate ratio. Once the timer reaches zero or below, the owner
		// stops touching ground until a contact or a sleeping part refills it.
		if (Owner.GroundLiftoffTimer <= 0)
		{
		    Owner.IsTouchingGround = false;
		}
		else
		{
			Owner.GroundLiftoffTimer -= FPSManager.sharedManager.LFPSRatioTS;
		}
	}
	
	protected void CommonPostUpdate()
	{
    }

	#region Physical Event Handler
	
	/// <summary>
	/// Marking a contact as a sensor keeps the overlap reported but removes its collision response,
	/// so picked-up items and dead actors do not push this part.
	/// </summary>
	public bool OnContactBegin(Contact contact, IBodyUserData other)
	{
		if (other is PickableEquip && Owner is Player)
		{
			var pickEquip = other as PickableEquip;
			var owner = Owner as Player;

			// Pickup happens only for a living player with ISResidentEvil and WaitBoomDead both
			// false.
			if (!owner.ISResidentEvil && owner.IsDead == false && owner.WaitBoomDead == false)
			{
				pickEquip.Owner = owner;
				pickEquip.pickedUp();
				contact.IsSensor = true;
			}
		}

		if (other is AprilFoolGiftItem && Owner is Player)
		{
			var gift = other as AprilFoolGiftItem;
			var owner = Owner as Player;
			
			// A gift is never picked up by its own owner.
			if (gift.Owner != Owner && owner.IsDead == false)
			{
				gift.pickedUp();
				contact.IsSensor = true;
			}
		}
		else if (other is ActorBodyPart)
        {
            // If any bodyPart collides get disabled
			var actorBodyPart = other as ActorBodyPart;

			if (actorBodyPart.Owner.IsDead)
			{
				contact.IsSensor = true;
			}
        }

        return true;
    }

	public void OnContactPreSolve(Contact contact, IBodyUserData other)
	{
	}

	public void OnContactEnd(Contact contact, IBodyUserData other)
	{

	}

	public void OnContactPostSolve(Contact contact, IBodyUserData other)
	{
		// Bullets are ignored. For other contacts, a point counts as ground when its height
		// relative to the owner's main body, in pixels, is below FeetStartingPosition. When the
		// first manifold value is zero, points count only while the owner is not moving up. One
		// qualifying point is enough, so the loop stops there.
		Bullet bullet = other as Bullet;
		if (bullet != null)
		{
			return;
		}

		FP ownerPositionY = Owner.Body.Position.Y;
		TSVector2 worldCenter2 = TSVector2.Zero;
		FixedArray2<TSVector2> worldPoints;
		contact.GetWorldManifold(out worldCenter2, out worldPoints);
		
		for (int c = 0; c < contact.Manifold.PointCount; c++)
		{
			var worldPoint = worldPoints[c];
			if (worldCenter2 == TSVector2.Zero ? Owner.Body.LinearVelocity.Y <= FP.Zero : true)
			{
				if ((worldPoint.Y - ownerPositionY) * ZCPhysicHelper.PTM_RATIO_FP < Owner.FeetStartingPosition)
				{
					Owner.ResetGroundLiftoffTimer();
					break;
				}
			}
		}
	}
	
	#endregion
}

public class ActorBodyPart_RotatingChildAffectsBody : ActorBodyPart //The child is a rotating limb, this class ensures that the parent moves along that path in a realistic way
{
	public ActorBodyPart_RotatingChildAffectsBody (Actor actor, Body partBody, Transform container) : base(actor, partBody, container) { }
    
	/// <summary>
	/// Skips the base update, so this part does not move its container or touch jump and ground
	/// state. It only snaps its rotation to the owner's main body rotation plus an offset that ends
	/// up at 0, and it keeps its position.
	/// </summary>
	public override void PostUpdate()
	{
		CommonPostUpdate();        
        
		var sign = Owner.IsGoingRight ? -1 : 1;
		
		//this is a bit of the hack, ideally these values would oscillate from time to time to simulate demon moving and people breathing but
		//in practice then they make the models look too unrealistic, esp. at high speeds
		var rotationOffset = -Mathf.PI;
		rotationOffset = 0;

        PartBody.SetTransform(PartBody.Position, (FP)rotationOffset + Owner.Body.Rotation);
    }
}
