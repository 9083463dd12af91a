using UnityEngine;
using TrueSync;

/********************************************
 * 
 * 游戏内战试试的效果类
 * 
 * *********************************************/
public abstract class Buff
{
	/// <summary>
	/// 效果持续时间
	/// </summary>
	public FP Maxlifetime = 0;
	
	/// <summary>
	/// 效果拥有者
	/// </summary>
	public Player Owner;
	
	/// <summary>
	/// 效果已持续的时间
	/// </summary>
	public int lifttime = 0;
	
	/// <summary>
	/// 效果开始时调用
	/// </summary>
	public abstract void onBuffStart();
	
	/// <summary>
	/// 效果结束时调用
	/// </summary>
	public abstract void onBuffEnd();
	
	public virtual void Update(FP dt)
	{
		// Counts frames, advanced by the FPS ratio. Subclasses end once it exceeds Maxlifetime,
		// which their constructors set as seconds × 60.
		lifttime += FPSManager.sharedManager.LFPSRatioTS;
	}
	
	/// <summary>
	/// 类型相同的效果叠加时，重置持续时间
	/// </summary>
	public virtual void onBuffReset(Buff buff)
	{
		// Takes the new duration and restarts the count, so the full new duration runs again from
		// now.
		Maxlifetime = buff.Maxlifetime;
		lifttime = 0;
	}
	
	public virtual void restoreBuff ()
	{
	}
	
	/// <summary>
	/// 效果类型
	/// </summary>
	public virtual BuffType buffType 	 
	{
		get { return BuffType.kBuffType_NoBuff; }
	}
         
	
	/// <summary>
	/// 是否是debuff
	/// </summary>
	public virtual bool IsDebuff
	{
		get { return false; }
	}
	
	public virtual bool IsBuffEnd {
	    get;
	    set;
	}
} 
