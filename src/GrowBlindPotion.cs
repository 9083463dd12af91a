/*
 * Gives a GrowBlindBuff lasting data.Time to every other player within data.range of the user,
 * replacing any buff they held. Unlike ConfusionPotion, it does not recheck invisibility.
 */
using System.Collections.Generic;

internal class GrowBlindPotion : Item
{
	public override void ItemEffect(ItemData data)
	{
		base.ItemEffect(data);
		List<Player> allPlayers = SceneSingletonRequireExisting<ActorManager>.Instance.GetAllPlayers();
		TrueSync.TSVector2 from = FSHelper.Vector2ToTSVector2(ZCUtility.GetPosition(this.Owner));
		foreach (Player current in allPlayers)
		{
			// A range of 4 is compared against 16 squared units.
			if (this.Owner != current && TrueSync.TSVector2.DistanceSquared(from, FSHelper.Vector2ToTSVector2(ZCUtility.GetPosition(current))) <= (TrueSync.FP)(data.range * data.range))
			{
				current.currentBuff = new GrowBlindBuff((TrueSync.FP)data.Time);
			}
		}
	}
}
