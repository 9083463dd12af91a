/*
 * Only on the local player's device, shows screen-edge indicators toward every other player for
 * data.Time seconds, with an effect bound to the user. A second use while indicators already show
 * only resets their lifetime. The sound plays on the user's game object rather than through the
 * base call.
 */
using System.Collections.Generic;

public class EnemyDetector : Item
{
	protected override string UseItemSoundPath
	{
		get
		{
			return "event:/GAME_SFX/item/enemyDetector";
		}
	}

	public override void ItemEffect(ItemData data)
	{
		if (!string.IsNullOrEmpty(this.UseItemSoundPath))
		{
			SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(this.UseItemSoundPath, this.Owner.gameObject);
		}
		if (this.Owner.IsMyself)
		{
			GameUI gameUI = SceneSingletonRequireExisting<GameController>.Instance.gameUI;
			if (!gameUI.IsShowPlayerIndicator)
			{
				BindObjectEffect Effect = ObjectSpawner.Instance.GetObjectByType<BindObjectEffect>(ObjectType.EnemyDetectorEffect);
				Effect.StartEffect(this.Owner.gameObject);
				FrontGraphicsHolder.sharedHolder().addBatchNodeItem(Effect.gameObject, 10);
				List<Player> allPlayers = SceneSingletonRequireExisting<ActorManager>.Instance.GetAllPlayers();
				foreach (Player current in allPlayers)
				{
					if (!current.IsMyself)
					{
						// The cast happens before multiplying, so data.Time 2.7 becomes 2 and then
						// 120 frames. Each indicator's callback removes the shared effect.
						gameUI.CreatePlayerIndicator(current, (int)data.Time * 60, delegate
						{
							Effect.RemoveSelf();
						});
					}
				}
			}
			else
			{
				gameUI.LifeTimeOfPlayerIndicator = (int)data.Time * 60;
			}
		}
	}
}
