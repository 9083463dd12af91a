/// <summary>
/// Gives the user an InvisibleBuff for data.Time and plays its sound on the user's game object
/// instead of through the base call. It also drops smoke at the user's position.
/// </summary>
internal class InvisibleCloak : Item
{
	protected override string UseItemSoundPath
	{
		get
		{
			return "event:/GAME_SFX/item/invisible";
		}
	}

	public override void ItemEffect(ItemData data)
	{
		if (!string.IsNullOrEmpty(this.UseItemSoundPath))
		{
			SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(this.UseItemSoundPath, this.Owner.gameObject);
		}
		this.Owner.currentBuff = new InvisibleBuff((TrueSync.FP)data.Time);
		FrontGraphicsHolder.sharedHolder().addSmokeGraphicsWithPosition(ZCUtility.GetPosition(this.Owner));
	}
}
