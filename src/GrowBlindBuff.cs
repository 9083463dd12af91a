/*
 * Blinding debuff. For the local player it shows a screen mask around the owner, shrinks it over
 * the first 60 frames, then holds it at showsize while following the owner. Every owner also gets
 * a buff icon.
 */
using UnityEngine;
using TrueSync;

/// <summary>
/// 噢噢药水
/// </summary>
class GrowBlindBuff:Buff
{
	protected Vector2 showsize=new Vector2(200,200);
	
	public GrowBlindBuff (FP durationTime)
	{
		Maxlifetime = durationTime * 60;
	}
	
	public override bool IsDebuff {
		get {
			return true;
		}}
	
	public override BuffType buffType {
		get {
			return BuffType.kBuffType_GrowBline;
		}
	}
    public override void onBuffEnd ()
    {
		if (Owner.IsMyself)
		{
			Vector2 ScreenPointPosition=(Vector2)Camera.main.WorldToScreenPoint(Owner.transform.position);
			SceneSingletonRequireExisting<GameController>.Instance.gameUI.HideMask();
		}
		Owner.HideBuffIcon();
		IsBuffEnd = true;
    }
    public override void onBuffStart ()
    {
		if (Owner.IsMyself)
		{
			Vector2 ScreenPointPosition=(Vector2)Camera.main.WorldToScreenPoint(Owner.transform.position);
			SceneSingletonRequireExisting<GameController>.Instance.gameUI.ShowMask(ScreenPointPosition,showsize);
		}
		Owner.ShowBuffIcon(BuffType.kBuffType_GrowBline);
		IsBuffEnd = false;
    }
    public override void onBuffReset (Buff buff)
    {
        GrowBlindBuff thisBuff=buff as GrowBlindBuff;
        // Extends instead of restarting: with lifttime 100 and a new duration of 300, Maxlifetime
        // becomes 400, leaving 300 frames, and the opening shrink is not replayed.
        Maxlifetime = thisBuff.Maxlifetime+lifttime;
    }
	
	public override void Update (FP dt)
	{
		base.Update(dt);
		if (lifttime > Maxlifetime)
	    {
	        onBuffEnd();
	    }
	    else if( Owner.IsMyself)
		{
			Vector2 ScreenPointPosition=(Vector2)Camera.main.WorldToScreenPoint(Owner.transform.position);
			if (lifttime<60)
			{
				// Size is showsize × (60 − lifttime) × 9 + showsize: 108200 per side at frame 0,
				// 2000 at frame 59, then 200 from frame 60.
				SceneSingletonRequireExisting<GameController>.Instance.gameUI.UpdateMask(ScreenPointPosition,(showsize*(60-lifttime)*9f)+showsize);
			}
			
			else
			{
				
				SceneSingletonRequireExisting<GameController>.Instance.gameUI.UpdateMask(ScreenPointPosition,showsize);
			}
		}
	}
}
