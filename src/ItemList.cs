/*
 * Implements the effects that run when an item is used, each as an ItemEffect override on Item: a
 * two-portal teleport, a debuff cure, a life-steal buff, a delayed bomb drop, a sonic projectile
 * and an area slow. Effects that take time are built as an ordered list of coroutine steps,
 * combined with ZCUtility.CreateSequenceAction and started on the owner with
 * ZCUtility.StartAction. The Portal lambdas share and reassign captured locals (Effect,
 * startPostion, endPostion), so their step order matters. Buffs are given by assigning
 * currentBuff, which replaces whatever buff the target already had.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using TrueSync;
using UnityEngine;

internal class Portal : Item
{
    /// <summary>
    /// Played in 3D at the owner's position when the second portal opens. The entry sound comes
    /// from UseItemSoundPath instead.
    /// </summary>
    private string ProtalOutSoundPath = "event:/GAME_SFX/item/portal_out";
    public Portal()
    {
    }

    protected override string UseItemSoundPath { get { return "event:/GAME_SFX/item/portal_in"; } }
    /// <summary>
    /// Hides and locks the owner, slides the body through one portal, moves it to a random entry of
    /// randomPlayerList, slides it out of a second portal and then restores it. The delays and
    /// tweens add up to 3.3 s: 0.5 s five times, the two 0.5 s tweens counted among them, plus 0.3
    /// s.
    /// </summary>
    public override void ItemEffect(ItemData data)
    {
        base.ItemEffect(data);

        PortalEffect Effect = ObjectSpawner.Instance.GetObjectByType<PortalEffect>(ObjectType.PortalEffect);
        // Offsets are given in pixels and converted to physics units so they can be added to
        // Body.Position. The portal graphic sits 80 px along y from the body, and the body travels
        // 150 px.
        TSVector2 MoveOffset = ZCPhysicHelper.toMeters(new Vector2(0, 150));
        TSVector2 EffectOffset = ZCPhysicHelper.toMeters(new Vector2(0, 80));
        TSVector2 startPostion = Owner.Body.Position;
        TSVector2 endPostion = startPostion + MoveOffset;
        IEnumerator sequence = ZCUtility.CreateSequenceAction(Owner, true, new List<IEnumerator>()
        {
            ActionCoroutines.CallbackAction(() =>
            {
                ZCUtility.SetPosition(Effect, (ZCPhysicHelper.toPixels(startPostion + EffectOffset)));
                Effect.StartEffect();
                FrontGraphicsHolder.sharedHolder().addBatchNodeItem(Effect.gameObject, 10);
                var rt = Effect.MaskRect;
                Vector2 worldPos = ZCUtility.ConvertToWorldSpace(Effect.transform, Effect.MaskRect.anchoredPosition);
                Rect rect = Effect.MaskRect.rect;
                rect.position = worldPos;
                // The mask rectangle goes to the shader as (xMin, xMax, yMin, yMax) in world
                // space, with both y bounds shifted by 200.
                Effect.PlayerMask.SetVector("_RectangleInfo", new Vector4(rect.xMin, rect.xMax, rect.yMin - 200, rect.yMax - 200));
                Owner.setMaterial(Effect.PlayerMask);
                // Invincibility and cleared collision categories let the body be moved by hand
                // without physics contacts. The torso is snapped to the body minus the joint's
                // LowerLimit so the joint starts from a consistent pose.
                Owner.Invincible = true;
                Owner.physicComponent.TorsoBody.Position = Owner.Body.Position - new TSVector2(FP.Zero, Owner.physicComponent.TorsoJoint.LowerLimit);
                Owner.physicComponent.ClearCategoryAndMask();
                if (Owner.jetpackBarController != null)
                {
                    Owner.jetpackBarController.ShowJetpackBar(false);
                }
                Owner.SetPlayerBodyDisable();
                Owner.HideEffect();
                Owner.setHealthBarVis(false);
                // The same button mask is re-enabled in the final step, so the two must be kept
                // identical.
                Owner.Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item, false);
            }),
            ActionCoroutines.DelayAction(true, 0.5f),
            ActionCoroutines.TweenFloat(true, string.Empty, 0, 1, 0.5f, (key, value) =>
            {
                // value runs from 0 to 1 over 0.5 s, so at 0.5 the body is halfway, at
                // startPostion + 75 px along y.
                Owner.Body.Position = startPostion + MoveOffset * (FP)value;
            }, EaseType.normal),
            ActionCoroutines.CallbackAction(() =>
            {
                // Removes the first portal. Effect is reassigned later, so this step must run
                // before the second spawn.
                Effect.RemoveSelf();
            }),
            ActionCoroutines.DelayAction(true, 0.5f),
            ActionCoroutines.CallbackAction(() =>
            {
                // Throws if randomPlayerList is empty, because any index into an empty list is out
                // of range.
                int randIndex = PelvoNia.VKRandom.Range(0, SceneSingletonRequireExisting<GameLayer>.Instance.LevelInfo.randomPlayerList.Count);
                Vector2 endPoint = SceneSingletonRequireExisting<GameLayer>.Instance.LevelInfo.randomPlayerList[randIndex].Position;
                endPostion = ZCPhysicHelper.toMeters(endPoint);
                // startPostion is rebased to endPostion + MoveOffset so that the exit tween, which
                // subtracts MoveOffset, lands exactly on the chosen point.
                startPostion = endPostion + MoveOffset;
                Owner.Body.Position = startPostion;
                Owner.physicComponent.TorsoBody.Position = Owner.Body.Position - new TSVector2(FP.Zero, Owner.physicComponent.TorsoJoint.LowerLimit);
            }),

            ActionCoroutines.DelayAction(true, 0.5f),
            ActionCoroutines.CallbackAction(() =>
            {
                SceneSingletonRequireExisting<GameCamera>.Instance.ISInstant = false;
                // Spawns a second portal into the shared Effect variable. The cleanup step then
                // removes this one, not the first.
                Effect = ObjectSpawner.Instance.GetObjectByType<PortalEffect>(ObjectType.PortalEffect);
                ZCUtility.SetPosition(Effect, (ZCPhysicHelper.toPixels(endPostion + EffectOffset)));
                Effect.StartEffect();
                FrontGraphicsHolder.sharedHolder().addBatchNodeItem(Effect.gameObject, 10);
                var rt = Effect.MaskRect;
                Vector2 worldPos = ZCUtility.ConvertToWorldSpace(Effect.transform, Effect.MaskRect.anchoredPosition);
                Rect rect = Effect.MaskRect.rect;
                rect.position = worldPos;
                Effect.PlayerMask.SetVector("_RectangleInfo", new Vector4(rect.xMin, rect.xMax, rect.yMin - 200, rect.yMax - 200));
                Owner.setMaterial(Effect.PlayerMask);
                SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(ProtalOutSoundPath, Owner.transform.position);
            }),
            ActionCoroutines.DelayAction(true, 0.5f),
            ActionCoroutines.TweenFloat(true, string.Empty, 0, 1, 0.5f, (key, value) =>
            {
                // Mirror of the entry tween: at value 1 the body reaches endPostion.
                Owner.Body.Position = startPostion - MoveOffset * (FP)value;
            }, EaseType.normal),
            ActionCoroutines.DelayAction(true, 0.3f),
            ActionCoroutines.CallbackAction(() =>
            {
                // The body is re-enabled and the visuals are restored before control and collision
                // come back in the next step.
                Owner.SetPlayerBodyEnable();
                Owner.ResetMaterial();
                Owner.ResetWeaponMaterial(EquipmentIds.kEquipmentId_weaponHarpoonGunV1);
                Effect.RemoveSelf();
                Owner.ShowEffect();
                
            }),
            ActionCoroutines.CallbackAction(() =>
            {
                // Undoes every lock applied in the first callback of the sequence.
                Owner.setHealthBarVis(true);
                Owner.Invincible = false;
                Owner.physicComponent.setDefalutCategoryAndMask();
                Owner.Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item, true);
            }),
        },  AnimationTags.ACTION_TAG_NO_ANIMATION);

        ZCUtility.StartAction(Owner, true, AnimationTags.ACTION_TAG_NO_ANIMATION, sequence);

    }
}

internal class SoberPotion : Item
{
    public SoberPotion()
    {
    }

    public override void ItemEffect(ItemData data)
    {
        base.ItemEffect(data);
        // Only a debuff is cleared, together with the stun flag. A beneficial buff stays in place.
        if (Owner.currentBuff != null && Owner.currentBuff.IsDebuff)
        {
            Owner.currentBuff = null;
            Owner.IsStunned = false;
        }
    }
}

internal class SuckBloodPotion : Item
{
    public SuckBloodPotion()
    {
    }

    public override void ItemEffect(ItemData data)
    {
        base.ItemEffect(data);
        // Replaces any current buff, including a debuff, with a life-steal buff lasting data.Time
        // and given the argument 1.
        Owner.currentBuff = new SuckBloodBuff((FP)data.Time, (FP)1);
    }
}

internal class TimeBombItem : Item
{
    public TimeBombItem()
    {
    }

    /// <summary>
    /// Locks the owner's controls for a delay of 1 and then drops the bomb. Unlike Portal, this
    /// method never calls base.ItemEffect.
    /// </summary>
    public override void ItemEffect(ItemData data)
    {
        IEnumerator sequence = ZCUtility.CreateSequenceAction(Owner, true, new List<IEnumerator>()
        {
            ZCUtility.CreateCallbackAction(Owner, () =>
            {
                Owner.Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item, false);
            }),
            ZCUtility.CreateDelayAction(Owner, true, 1),
            ZCUtility.CreateCallbackAction(Owner, () =>
            {
                Owner.Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item, true);
                // The body position is scaled back to pixels by PTM_RATIO_FP and then moved 10 px
                // along TSVector2.right.
                TimeBomb timeBomb = TimeBomb.createWithWorld(Owner.Body.Position * ZCPhysicHelper.PTM_RATIO_FP + (FP)10 * TSVector2.right, 0, new TSVector2(0, 0), 0);
                timeBomb.Owner = Owner;
                // The cast truncates data.Time before the multiply, so a Time of 2.7 gives 2 × 60
                // = 120.
                timeBomb.explosionTime = (int)data.Time * 60;
                FrontGraphicsHolder.sharedHolder().addBatchNodeItem(timeBomb.gameObject, 10);
            }),
        }, AnimationTags.ACTION_TAG_NO_ANIMATION);

        // Uses the StartAction overload without a tag, unlike Portal.
        ZCUtility.StartAction(Owner, true, sequence);

    }
}

public class Ultrasonic : Item
{
    public Ultrasonic()
    {
    }

    /// <summary>
    /// Fires one bullet from the barrel in the facing direction. It does not call base.ItemEffect.
    /// </summary>
    public override void ItemEffect(ItemData data)
    {
        UltrasonicBullet bullet = ObjectSpawner.Instance.GetObjectByType<UltrasonicBullet>(ObjectType.UltrasonicBullet);
        FP direction;
        TSVector2 pos;
        TSVector2 barrelPosition = Owner.weapon.GetBarrelPositionToNode();
        TSVector2 ownerPos = Owner.Body.Position;
        if (Owner.goingRight)
        {
            // Facing right gives an angle of 0 rad, and facing left gives −π rad.
            direction = -TSMath.Deg2Rad*0;
            pos = pos = ownerPos + barrelPosition;
        }
        else
        {
          direction = -TSMath.Deg2Rad*180;
          // Facing left mirrors only the barrel's x offset about the owner. The y offset is kept.
          pos = new TSVector2(ownerPos.X - barrelPosition.X, ownerPos.Y + barrelPosition.Y);
        }

        bullet.Init(pos, direction, 1, Owner);
        FrontGraphicsHolder.sharedHolder().addBatchNodeItem(bullet.gameObject, 6);
    }
}

internal class WheelJack : Item
{
    public WheelJack()
    {
    }
	
    public override void ItemEffect(ItemData data)
    {
        base.ItemEffect(data);

        // 拿到所有玩家，自己除外
        List<Player> players = SceneSingletonRequireExisting<ActorManager>.Instance.GetAllPlayers();
        TSVector2 ownerPos = FSHelper.Vector2ToTSVector2(ZCUtility.GetPosition(Owner));
        foreach (var player in players)
        {
            // Squared distance is compared with range², which avoids a square root, and the
            // boundary is inclusive: with range 3, a player at distance exactly 3 (squared 9) is
            // slowed.
            if (Owner != player && TSVector2.DistanceSquared(ownerPos, FSHelper.Vector2ToTSVector2(ZCUtility.GetPosition(player))) <= data.range * data.range)
            {
                // Overwrites the target's current buff with a slow lasting data.Time and given the
                // factor 0.5.
                player.currentBuff = new SlowDownBuff((FP)data.Time, (FP)0.5f);
            }
        }
    }
}
