/// <summary>
/// Shows armor on the user for data.Time and makes sure the armor has a drum effect. The first use
/// spawns a pooled IronDrumEffect and stores it on Owner.Armor.Effect, and later uses restart that
/// stored effect.
/// </summary>
internal class IronDrum : Item
{
	protected override string UseItemSoundPath
	{
		get
		{
			return "event:/GAME_SFX/item/ironDrum";
		}
	}

	public override void ItemEffect(ItemData data)
	{
		base.ItemEffect(data);
		this.Owner.ShowArmor(0, 2, data.Time);
		if (this.Owner.Armor.Effect == null)
		{
			IronDrumEffect objectByType = ObjectSpawner.Instance.GetObjectByType<IronDrumEffect>(ObjectType.IronDrumEffect);
			objectByType.StartEffect(this.Owner);
			this.Owner.Armor.Effect = objectByType;
			FrontGraphicsHolder.sharedHolder().addBatchNodeItem(objectByType.gameObject, 10);
		}
		else
		{
			this.Owner.Armor.Effect.StartEffect(this.Owner);
		}
	}
}
