/*
 * Gives the user a FirePotionBuff for data.Time and attaches a pooled fire effect to that buff.
 * The effect is bound to the user's game object and drawn in the front batch layer.
 */
using TrueSync;

internal class FirePotion : Item
{
	protected override string UseItemSoundPath
	{
		get
		{
			return "event:/GAME_SFX/item/firePotion";
		}
	}

	public override void ItemEffect(ItemData data)
	{
		if (!string.IsNullOrEmpty(this.UseItemSoundPath))
		{
			SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(this.UseItemSoundPath, this.Owner.gameObject);
		}
		// The buff is placed on the owner first, and then keeps the effect through its Effect
		// field.
		FirePotionBuff firePotionBuff = new FirePotionBuff((FP)data.Time, (FP)1.5f);
		this.Owner.currentBuff = firePotionBuff;
		firePotionBuff.Effect = ObjectSpawner.Instance.GetObjectByType<BindObjectEffect>(ObjectType.FirePotionEffect);
		firePotionBuff.Effect.StartEffect(this.Owner.gameObject);
		FrontGraphicsHolder.sharedHolder().addBatchNodeItem(firePotionBuff.Effect.gameObject, 10);
	}
}
