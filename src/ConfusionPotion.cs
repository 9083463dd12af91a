/*
 * Gives a ConfusionBuff lasting data.Time to every player other than the user who stands within
 * data.range of the user, then rechecks each hit player's invisibility.
 */
using System.Collections.Generic;
using TrueSync;

internal class ConfusionPotion : Item
{
	protected override string UseItemSoundPath
	{
		get
		{
			return "event:/GAME_SFX/item/confusion";
		}
	}

	public override void ItemEffect(ItemData data)
	{
		base.ItemEffect(data);
		List<Player> allPlayers = SceneSingletonRequireExisting<ActorManager>.Instance.GetAllPlayers();
		TSVector2 from = FSHelper.Vector2ToTSVector2(ZCUtility.GetPosition(Owner));
		foreach (Player current in allPlayers)
		{
			// Squared distances are compared, so range 3 means a limit of 9: a player 2 right and
			// 2 up (8) is hit.
			if (Owner != current && TSVector2.DistanceSquared(from, FSHelper.Vector2ToTSVector2(ZCUtility.GetPosition(current))) <= (FP)(data.range * data.range))
			{
				// Assignment replaces whatever buff the player held.
				current.currentBuff = new ConfusionBuff((FP)data.Time);
				PlayerUnitily.CheckInvisible(current);
			}
		}
	}
}
