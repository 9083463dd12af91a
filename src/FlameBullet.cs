/*
 * Fires a flame jet from the shooter and damages every humanoid and hazard lying on either of two
 * rays that fan out ahead of the shooter. Init resets the per-shot state, schedules the bullet and
 * starts a looping sound. After that, each update casts the rays through damageOther. Two hit
 * lists kept across updates decide whether a target already burned is hit again on this update.
 * The bullet ends when lifeTime passes lifeTimeMax, which lets the shooter fire and switch weapons
 * again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using TrueSync;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;

public class FlameBullet : Bullet
{
    [SerializeField] [FMODUnity.EventRefAttribute] private string flameLoopSoundPath;
    private FMOD.Studio.EventInstance flameLoopSoundInstance;

    /// <summary>
    /// Targets burned at least once since the last Init; on updates with timing true, targets
    /// already in these lists are skipped.
    /// </summary>
    private List<Humanoid> damageActorList = new List<Humanoid>();
    private List<Hazard> damageHazardList = new List<Hazard>();

    public override EquipmentIds bulletType
    {
        get { return EquipmentIds.kEquipmentId_FlameGun; }
    }


    public override void Init(TSVector2 point, FP angleInRads, FP chargeRatio, HumanoidWithGun shooter)
    {
        // The shooter and weapon are set before the main parameters are reset and rebuilt from
        // chargeRatio, and damageLeft is read only after that rebuild.
        InitParameter();

        this.shooter = shooter;
        shooterWeapon = shooter.weapon;

        ResetbulletMainParameters();
        InitBulletMainParameters(chargeRatio);

        damageLeft = damage;
        // Clearing the lists stops hits recorded before this Init from suppressing damage on the
        // new shot.
        damageActorList.Clear();
        damageHazardList.Clear();

        needDamageActors.Clear();
        needDamageHazards.Clear();

        Singleton<Scheduler>.Instance.Schedule(this);

        // The sound instance is created on the first Init only and then started again on each
        // later Init.
        if (null == flameLoopSoundInstance)
        {
            flameLoopSoundInstance = SoundManager<GameSoundManager>.Instance.CreateInstance(flameLoopSoundPath);
        }

        flameLoopSoundInstance.start();
        // Attaching the instance to the transform makes the loop follow the bullet's position.
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(flameLoopSoundInstance, transform, null);
    }

    public override void RemoveBullet()
    {
        base.RemoveBullet();

        if (null != flameLoopSoundInstance)
        {
            // The instance is stopped with a fade-out but kept, so the next Init can restart it.
            flameLoopSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
    }

    public override void update(float dt)
    {
        if (hasRemoved)
        {
            return;
        }

        if (exploted)
        {
            return;
        }

        if (lifeTime > lifeTimeMax)
        {
            shooter.enableShootingAndChangingWeapon();
            exploted = true;
            RemoveBullet();
        }


        // When lifeTime is an exact multiple of 30, every target on the rays is damaged again;
        // otherwise only targets touched for the first time this shot take damage.
        if (lifeTime % 30 == 0)
        {

            damageOther(false);
        }
        else
        {
            damageOther(true);
        }

        // lifeTime grows by the frame-rate ratio rather than by dt.
        lifeTime += FPSManager.sharedManager.LFPSRatioTS;
    }


    private void damageOther(bool timing)
    {
        // The two rays share a start point offset from the shooter's body. They end at Up and
        // Down, which form a wedge ahead of the shooter.
        TSVector2 Center = shooter.Body.Position + new TSVector2(15.0f / 16, 1.0f / 16);
        TSVector2 Up = Center;
        TSVector2 Down = Center;

        FP real_width_percentage = FP.One + shapeSizeWidthAdditionPercent;
        FP real_height_percentage = FP.One + shapeSizeHeightAdditionPercent;
        // The base reach is 520/64 = 8.125 units and the half-height is 40/64 = 0.625 units. With
        // a width addition of 0.2, for example, the reach becomes 8.125 × 1.2 = 9.75.
        FP line_distence_width = (FP)(520.0f / 64) * real_width_percentage;
        FP line_distence_height = (FP)(40.0f / 64) * real_height_percentage;

        if (shooter.goingRight)
        {
            Up.X = Up.X + line_distence_width;
            Down.X = Down.X + line_distence_width;
        }
        else
        {
            Up.X = Up.X - line_distence_width;
            Down.X = Down.X - line_distence_width;
        }
        Up.Y = Up.Y + line_distence_height;
        Down.Y = Down.Y - line_distence_height;
        // Both rays fill the same temporary lists, so a target crossed by both rays is damaged
        // only once per update.
        List<Humanoid> tmpActorList = new List<Humanoid>();
        List<Hazard> tmpHazardList = new List<Hazard>();
        damageOther(timing, tmpActorList, tmpHazardList, Center, Up);
        damageOther(timing, tmpActorList, tmpHazardList, Center, Down);
        foreach (var item in tmpActorList)
        {
            if (item != shooter)
            {
                // The boolean passed is true when the shooter stands to the right of the target.
                item.DamageDone(shooter, damageLeft, shooter.Body.Position.X > item.Body.Position.X,
                    GetHitType.Flame);
                if (item is Player)
                {
                    (item as Player).TurnPlayerToDark();
                }
            }
        }
        foreach (var item in tmpHazardList)
        {
            item.DamageDone(shooter, damageLeft);
        }
    }

    /// <summary>
    /// Casts one ray from position1 to position2 and collects hit humanoids and hazards into the
    /// caller's lists. The timing flag applies the same first-hit filter that the other overload
    /// describes.
    /// </summary>
    protected void damageOther(bool timing, List<Humanoid> ActorList, List<Hazard> HazardList, TSVector2 position1, TSVector2 position2)
    {
        #region -----查出 这支线上 碰到的所有的 物体
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RayCast((fixture, point, norma, fraction) =>
        {

            Body tmpBody = fixture.Body;
            if (tmpBody.UserData != null)
            {
                if (tmpBody.UserData is ActorBodyPart)
                {
                    Actor TargetActor = (tmpBody.UserData as ActorBodyPart).Owner;
                    if (TargetActor is Humanoid)
                    {
                        Humanoid TargetEnemy = TargetActor as Humanoid;
                        if (timing)
                        {
                            // On an ordinary update, a target already in damageActorList is left
                            // out of ActorList and therefore not damaged.
                            if (damageActorList.Contains(TargetEnemy) == false)
                            {
                                if (ActorList.Contains(TargetEnemy) == false)
                                {
                                    ActorList.Add(TargetEnemy);
                                }
                                damageActorList.Add(TargetEnemy);
                            }
                        }
                        else
                        {
                            if (ActorList.Contains(TargetEnemy) == false)
                            {
                                ActorList.Add(TargetEnemy);
                            }
                            if (damageActorList.Contains(TargetEnemy) == false)
                            {
                                damageActorList.Add(TargetEnemy);
                            }
                        }

                    }
                }
                else if (tmpBody.UserData is Hazard)
                {
                    Hazard TargetHazard = tmpBody.UserData as Hazard;
                    if (timing)
                    {
                        if (damageHazardList.Contains(TargetHazard) == false)
                        {
                            if (HazardList.Contains(TargetHazard) == false)
                            {
                                HazardList.Add(TargetHazard);
                            }
                            damageHazardList.Add(TargetHazard);
                        }
                    }
                    else
                    {
                        if (HazardList.Contains(TargetHazard) == false)
                        {
                            HazardList.Add(TargetHazard);
                        }
                        if (damageHazardList.Contains(TargetHazard) == false)
                        {
                            damageHazardList.Add(TargetHazard);
                        }
                    }
                }
            }
            // Returning 1 makes Farseer continue the ray without clipping it, so every fixture
            // along the full segment is reported, not just the nearest.
            return FP.One;
        }, position1, position2);
        #endregion
    }
}
