/*
 * Fires a grenade that flies under gravity, turns to face its direction of travel and explodes on
 * its first qualifying contact. When it explodes it spawns a damaging explosion and zeroes its
 * velocity. It then shrinks to nothing before removing itself. The exploted flag set by Explosion
 * stops later contacts, updates and rotation changes.
 */
using System.Collections.Generic;
using UnityEngine;

using System.Collections;
using TrueSync;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;

public class GrenadeBullet : Bullet
{
    public float chargeRatio = 1.0f;

    public override EquipmentIds bulletType
    {
        get
        { return EquipmentIds.kEquipmentId_weaponGrenadeGun; }
    }

    public override bool OnContactBegin(Contact contact, IBodyUserData other)
    {
        // Returning false tells the caller that this contact was ignored.
        if (exploted)
        {
            return false;
        }

        if (other is PickableEquip)
        {
            return false;
        }

        if (other is LevelBodyData)
        {
            // The level data may sit on either fixture of the contact, so FixtureB is checked
            // first and FixtureA is used otherwise.
            LevelFixtureData levelFixturedata = contact.FixtureB.UserData is LevelFixtureData ? contact.FixtureB.UserData as LevelFixtureData : contact.FixtureA.UserData as LevelFixtureData;

            if (levelFixturedata.fixtrueCollisionTypes == LevelCollisionTypes.Platform)
            {
                TSVector2 normal = TSVector2.Zero;
                FixedArray2<TSVector2> fixedArray2 = new FixedArray2<TSVector2>();
                contact.GetWorldManifold(out normal, out fixedArray2);

                // A zero normal, or one pointing downward, turns this contact into a sensor so the
                // platform gives no physical response. Execution still falls through to the
                // explosion below.
                if (normal == TSVector2.Zero)
                {
                    contact.IsSensor = true;
                }
                if (normal.Y < FP.Zero)
                {
                    contact.IsSensor = true;
                }
            }
        }
        else if (other is ActorBodyPart)
        {
            ActorBodyPart ABP = other as ActorBodyPart;
            // Body parts of the grenade's own shooter never trigger it.
            if (ABP.Owner == shooter)
            {
                return false;
            }
        }

        bulletBody.LinearVelocity = TSVector2.Zero;

        Explosion();
        return true;
    }

    protected override void InitParameter()
    {
        exploted = false;

        base.InitParameter();
    }

    protected override void CreateBulletShapes()
    {
        PolygonShape shape = new PolygonShape();
        FP real_width_percentage = TrueSync.FP.One + shapeSizeWidthAdditionPercent;
        FP real_height_percentage = TrueSync.FP.One + shapeSizeHeightAdditionPercent;
        // SetAsBox takes half-extents, so the base box is 0.8 × 0.5. With a width addition of 0.5,
        // for example, the half-width becomes 0.4 × 1.5 = 0.6.
        shape.SetAsBox((FP)0.4f * real_width_percentage, (FP)0.25f * real_height_percentage);
        shape.Density = (FP)0.02f;
        var collisionDataJustForTest = bulletBody.CreateFixture(shape);
        collisionDataJustForTest.Friction = (FP)0.8f;
        collisionDataJustForTest.Restitution = (FP)0;
        collisionDataJustForTest.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER_BULLET;
        collisionDataJustForTest.CollidesWith = bulletCategoryMask;
        // Heavy angular damping keeps the body from spinning on its own; PostUpdate sets the
        // rotation explicitly instead.
        bulletBody.AngularDamping = (FP)30f;
        bulletBody.GravityScale = (FP)1.0f;
    }

    protected virtual void Explosion()
    {
        // When the shooter is not a Player, the `as` cast passes null as the owner.
        SceneSingletonRequireExisting<GameLayer>.Instance.AddExplosionAtPosition(bulletBody.Position, true, shooter as Player, damageLeft, explotedRange);


        bulletBody.LinearVelocity = TSVector2.Zero;
        var transformScaleOut = ZCUtility.CreateScaleToAction(this, true, transform, 0f, 0.1f, EaseType.normal);
        var RemoveCallback = ZCUtility.CreateCallbackAction(this, RemoveBullet);
        // The sprite scales to zero over 0.1 seconds, and only after that is RemoveBullet called.
        var sequenceAction = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>() {transformScaleOut, RemoveCallback},
            AnimationTags.ACTION_TAG_NO_ANIMATION);
        // The flag is set before the action starts, so contacts, update and PostUpdate stop acting
        // from this point on.
        exploted = true;
        ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_NO_ANIMATION, sequenceAction);
    }

    public override void update(float dt)
    {
        if (exploted)
        {
            return;
        }

        base.update(dt);
    }

    public override void PostUpdate()
    {
        if (exploted)
        {
            return;
        }
       // Atan2 of the velocity points the grenade along its current trajectory, so it noses down
       // as gravity bends its arc.
       FP angle = TSMath.Atan2(bulletBody.LinearVelocity.Y, bulletBody.LinearVelocity.X);

        bulletBody.Rotation = angle;
        base.PostUpdate();
    }
}
