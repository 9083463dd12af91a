/*
 * Base for usable items, holding the item data and the owner. ItemEffect plays the subclass's use
 * sound at the owner's position, and a null or empty path plays nothing.
 */
using UnityEngine;

public class Item
{
	public ItemData data;

	public Player Owner;

	protected virtual string UseItemSoundPath
	{
		get
		{
			return null;
		}
	}

	public virtual void ItemEffect(ItemData data)
	{
		if (!string.IsNullOrEmpty(this.UseItemSoundPath))
		{
			SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(this.UseItemSoundPath, this.Owner.transform.position);
		}
	}

	public virtual void unItemEffect()
	{
	}

	public virtual void UpdateEffect(float dt)
	{
	}
}
