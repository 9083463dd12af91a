/*
 * Invisibility buff that hides the owner and subscribes to weapon-fire and item-use events; either
 * event clears Owner.currentBuff. On expiry it unsubscribes and makes the owner visible again.
 */
using UnityEngine;
using TrueSync;

class InvisibleBuff:Buff
{
	public InvisibleBuff (FP durationTime)
	{
		// Truncated to whole frames: 1.5 seconds gives 90.
		Maxlifetime =(int) (durationTime * 60);
	}
	
	public override bool IsDebuff {
		get {
			return false;
		}}
	
	public override BuffType buffType {
		get {
			return BuffType.kBuffType_InvisibleBuff;
		}
	}
	
    public override void onBuffEnd ()
    {
		// 解除开枪，使用道具解除隐身
		Owner.weaponControl._weaponFire -= OnUseWeapon;
		Owner.equipControl.onItemUse -= OnUseItem;
		PlayerUnitily.unInvisible(Owner);
		IsBuffEnd = true;
    }
    public override void onBuffStart ()
    {
		PlayerUnitily.Invisible(Owner);
		// 绑定开枪，使用道具解除隐身
		Owner.weaponControl._weaponFire += OnUseWeapon;
		Owner.equipControl.onItemUse += OnUseItem;
    }
	
	public override void Update (FP dt)
	{
		base.Update(dt);
		if (lifttime > Maxlifetime)
	    {
	        onBuffEnd();
	    }
	}
	
	
	
	// weapon fire
	public void OnUseWeapon(int id)
	{
		Owner.currentBuff = null;
	}
	
	public void OnUseItem(ItemIds id)
	{
		Owner.currentBuff = null;
	}
}
