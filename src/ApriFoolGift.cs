/*
 * Spawns a gift object 10 units right of the owner, gives it the owner as its owner, and adds it
 * to the front graphics layer.
 */
using TrueSync;

internal class ApriFoolGift : Item
{
	public override void ItemEffect(ItemData data)
	{
		base.ItemEffect(data);
		AprilFoolGiftItem aprilFoolGiftItem = AprilFoolGiftItem.createWithWorld(this.Owner.Body.Position * ZCPhysicHelper.PTM_RATIO_FP + (FP)10 * TSVector2.right, new TSVector2(2f, 5f), true);
		// Lifetime is in frames at 60 per second, so data.Time 1.5 gives 90.
		aprilFoolGiftItem.maxLifeTime = (int)(data.Time * 60f);
		aprilFoolGiftItem.Owner = this.Owner;
		FrontGraphicsHolder.sharedHolder().addGraphicItem(aprilFoolGiftItem.gameObject);
	}
}
