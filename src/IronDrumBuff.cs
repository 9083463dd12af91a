/*
 * Armor buff that shows armor on the owner using irontimes on start and breaks the armor on expiry
 * if it is still worn. When stacked, it restarts the duration and shows armor again.
 */
using UnityEngine;
using TrueSync;

/// <summary>
/// 铁桶Buff
/// </summary>
class IronDrumBuff:Buff
{
	public int irontimes;
	protected Vector2 showsize=new Vector2(200,200);
	
	public IronDrumBuff (FP durationTime,int times)
	{
		Maxlifetime = durationTime * 60;
		irontimes=times;
	}
	
	public override bool IsDebuff {
		get {
			return false;
		}}
	
	public override BuffType buffType {
		get {
			return BuffType.kBuffType_IronDrumBuff;
		}
	}
	
	
	public override void onBuffEnd ()
    {
		// The armor may already be gone by the time the buff expires.
		if (Owner.hasArmor)
		{
	    	Owner.BrokenArmor();
		}
		IsBuffEnd = true;
    }
	
	public override void onBuffStart ()
    {
		Owner.ShowArmor(0,irontimes, hideCDInSeconds:10);
		IsBuffEnd = false;
    }
	
	public override void onBuffReset (Buff buff)
    {
        base.onBuffReset(buff);
    	// Uses a fixed 2 here rather than irontimes.
    	Owner.ShowArmor(0,2, hideCDInSeconds:10);
    }
	
	public override void Update (FP dt)
	{
		base.Update(dt);
		if (lifttime > Maxlifetime)
	    {
	        onBuffEnd();
	    }
	}
}
