/*
 * Slowing debuff that writes SpeedRatio into both owner speed fields and shows an icon on start.
 * It restores both to 1 and hides the icon once the frame count passes Maxlifetime.
 */
using UnityEngine;
using TrueSync;

/// <summary>
/// 减速药水、霹雳药水Buff
/// </summary>
class SlowDownBuff:Buff
{
	protected Vector2 showsize=new Vector2(200,200);
	public FP SpeedRatio=1;
	
	public SlowDownBuff (FP durationTime,FP ratio)
	{
		Maxlifetime = durationTime * 60;
		SpeedRatio = ratio;
	}
	
	
	
	/// <summary>
	/// buffType is not overridden, so this buff reports the base kBuffType_NoBuff.
	/// </summary>
	public override bool IsDebuff {
		get {
			return true;
		}
	}
    public override void onBuffEnd ()
    {
		Owner.speedReductionRatio = 1;
		Owner.speedRatioFormRocket = 1;
		Owner.HideBuffIcon();
		IsBuffEnd = true;
    }
    public override void onBuffStart ()
    {
		Owner.speedReductionRatio = SpeedRatio;
		Owner.speedRatioFormRocket = SpeedRatio;
		Owner.ShowBuffIcon(BuffType.kBuffType_Confusion);
		IsBuffEnd = false;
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
