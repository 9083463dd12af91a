/*
 * Turns the user into a timed bomb and binds a pooled effect to the user. One action sequence
 * makes the user deathless, disables weapon and item input and sets WaitBoomDead. It then waits
 * data.Time seconds, clears both flags, detonates the user through PlayerUnitily.Bomb, removes the
 * effect and plays the explosion sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

internal class GazeOfLaden : Item
{
	private string explosionSound = "event:/GAME_SFX/item/laden_explosion";

	protected override string UseItemSoundPath
	{
		get
		{
			return "event:/GAME_SFX/item/laden";
		}
	}

	public override void ItemEffect(ItemData data)
	{
		base.ItemEffect(data);
		BindObjectEffect Effect = ObjectSpawner.Instance.GetObjectByType<BindObjectEffect>(ObjectType.GazeOfLadenEffect);
		FrontGraphicsHolder.sharedHolder().addBatchNodeItem(Effect.gameObject, 10);
		Effect.StartEffect(this.Owner.gameObject);
		System.Collections.IEnumerator action = ZCUtility.CreateSequenceAction(this.Owner, true, new List<IEnumerator>
		{
			ZCUtility.CreateCallbackAction(this.Owner, delegate
			{
				// These flags stay set for the whole delay and are cleared just before Bomb runs.
				this.Owner.isDeathLess = true;
				this.Owner.Control.setEnable(GameInput.GameButton.Weapon | GameInput.GameButton.Item, false);
				this.Owner.WaitBoomDead = true;
			}),
			ZCUtility.CreateDelayAction(this.Owner, true, (float)data.Time),
			ZCUtility.CreateCallbackAction(this.Owner, delegate
			{
				this.Owner.isDeathLess = false;
				this.Owner.WaitBoomDead = false;
				PlayerUnitily.Bomb(this.Owner);
				Effect.RemoveSelf();
				// The explosion sound uses the owner's position at the moment of detonation, not
				// the position where the item was used.
				SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(this.explosionSound, this.Owner.transform.position);
			})
		}, AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this.Owner, true, action, null);
	}

	private IEnumerator StartChangeBodyColor()
	{
		for (;;)
		{
			this.Owner.setBodyColor(new Color(UnityEngine.Random.Range(0f, 1f), 0.1254902f, 0.5764706f));
			yield return null;
		}
	}
}
