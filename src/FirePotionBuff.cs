/*
 * Speed buff that writes SpeedRatio into both owner speed fields on start and in restoreBuff. It
 * resets both to 1 once the frame count passes Maxlifetime.
 */
using UnityEngine;
using TrueSync;

/// <summary>
/// 火药水Buff
/// </summary>
class FirePotionBuff : Buff
{
	protected Vector2 showsize=new Vector2(200,200);
	public FP SpeedRatio=1;
	
	public FirePotionBuff (FP durationTime,FP ratio)
	{
		Maxlifetime = durationTime * 60;
		SpeedRatio = ratio;
	}
	
	public override bool IsDebuff {
		get {
			return false;
		}}
	
	public override BuffType buffType {
		get {
			return BuffType.kBuffType_FirePotion;
		}
	}
	
	
	
	
	/// <summary>
	/// Assigned from outside; onBuffEnd calls RemoveSelf on it, so it must be set before the buff
	/// expires.
	/// </summary>
	public BindObjectEffect Effect {
	    get;set;
	}        
	
    public override void onBuffEnd ()
    {
        Owner.speedReductionRatio = 1;
		Owner.speedRatioFormRocket = 1;
		IsBuffEnd = true;
		
		Effect.RemoveSelf();
    }
    
    /// <summary>
    /// Reapplies the ratios only; lifttime and IsBuffEnd are left untouched.
    /// </summary>
    public override void restoreBuff ()
	{
		Owner.speedReductionRatio = SpeedRatio;
		Owner.speedRatioFormRocket = SpeedRatio;
	}
	
	public override void onBuffStart ()
	{
		Owner.speedReductionRatio = SpeedRatio;
		Owner.speedRatioFormRocket = SpeedRatio;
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
