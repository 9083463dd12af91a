/*
 * Confusion debuff that sets the owner's Control.IsbyConfused on start and attaches a pooled
 * confusion effect to the owner. Update counts frames and, past Maxlifetime, clears the flag,
 * marks the buff ended and removes the effect.
 */
using UnityEngine;
using TrueSync;

/// <summary>
/// 混乱Buff 
/// </summary>
public class ConfusionBuff:Buff
{
	public BindObjectEffect Effect;
	public ConfusionBuff(FP durationtime)
	{
		// Seconds to frames at 60 per second: 2 seconds gives 120.
		Maxlifetime = durationtime * 60;    	//帧率  FrameRate
	}
	
	public override bool IsDebuff {
		get {
			return true;
		}
	}
	
	public override BuffType buffType {
		get {
			return BuffType.kBuffType_Confusion;
		}
	}
	
	public override void onBuffEnd ()
	{
		Owner.Control.IsbyConfused=false;
		IsBuffEnd = true;
		Effect.RemoveSelf();
	}
	
	public override void onBuffStart ()
	{
		Owner.Control.IsbyConfused=true;
		IsBuffEnd = false;
		
		Effect = ObjectSpawner.Instance.GetObjectByType<BindObjectEffect>(ObjectType.ConfusionEffect);
		Effect.StartEffect(Owner.gameObject);
		FrontGraphicsHolder.sharedHolder().addBatchNodeItem(Effect.gameObject,10);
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
