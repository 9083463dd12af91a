/*
 * Life-steal buff that turns on Owner.isSuckBlood and the bat display on start, and turns both off
 * once the frame count passes Maxlifetime.
 */
using UnityEngine;
using TrueSync;

/// <summary>
/// 吸血效果类
/// </summary>
class SuckBloodBuff:Buff
{
	protected Vector2 showsize=new Vector2(200,200);
	public FP SuckRatio=1;
	
	public SuckBloodBuff (FP durationTime,FP ratio)
	{
		// Truncated to whole frames: 2.5 seconds gives 150.
		Maxlifetime = (int)(durationTime * 60);
		SuckRatio = ratio;
	}
	
	
	
	public override bool IsDebuff {
		get {
			return false;
		}
	}
	
	public override BuffType buffType {
		get {
			return BuffType.kBuffType_SuckBloodPotion;
		}
	}
    public override void onBuffEnd ()
    {
		Owner.isSuckBlood=false;
		IsBuffEnd = true;
		Owner.HideSuckBat();
    }
    public override void onBuffStart ()
    {
		Owner.isSuckBlood=true;
		IsBuffEnd = false;
		Owner.ShowSuckBat();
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
