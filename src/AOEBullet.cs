/*
 * Bullet whose damage hits each actor once while that actor is tracked in actorAttacked, with
 * repeated contacts counted per actor. DamageOver lowers the count and drops the actor at zero, so
 * a later contact damages it again. Hazards queued in needDamageHazards are damaged on every pass.
 */
using System.Collections.Generic;
using TrueSync;

/**
 * 相比普通的Bullet，增加了：
 * 1. 在缓存攻击目标的时候，照成持续伤害；数据类型从数组变为二元组，int代表持续伤害的帧数
 */ 
public class AOEBullet : Bullet
{
	/// <summary>
	/// Counts overlapping contacts per actor; having a key means the actor has already been
	/// damaged.
	/// </summary>
	private Dictionary<Actor, int> actorAttacked = new Dictionary<Actor, int>();
	
	// 暂时默认为普通攻击类型
	// weapon (magma, frost, charged, missle)，子类可能覆盖这个值
	protected virtual GetHitType bulletHitType
	{
		get { return GetHitType.Normal; }
	}

	public override void Init(TSVector2 point, FP angleInRads, FP chargeRatio, HumanoidWithGun shooter)
	{
		base.Init(point, angleInRads, chargeRatio, shooter);
		
		// Cleared so a re-initialized bullet remembers no earlier targets.
		actorAttacked.Clear();
	}
	

	// override DamageActorsAndHazards Function
	protected override void DamageActorsAndHazards()
	{
		// apply damage to all actors in the array
		for (int i=0; i<needDamageActors.Count; i++)
		{
			Actor actor = needDamageActors[i];
			if (!actorAttacked.ContainsKey(actor))
			{
				actor.DamageDone(shooter, damageLeft, bulletBody.Position.X > needDamageActors[i].Body.Position.X, bulletHitType);
				actorAttacked.Add(actor, 1);
			}
			else
			{
				actorAttacked[actor]++;
			}
			
		}
		needDamageActors.Clear();
		
		
		// apply damage to all hazards in the array
		for (int i=0; i<needDamageHazards.Count; i++)
		{
			needDamageHazards[i].DamageDone(shooter, damageLeft);
		}
		needDamageHazards.Clear();
	}
	
	/// <summary>
	/// Example: a count of 2 becomes 1 and the actor stays tracked; a count of 1 becomes 0 and the
	/// actor is removed.
	/// </summary>
	protected virtual void DamageOver(Actor actor) {
		if (actorAttacked.ContainsKey(actor)) {
			actorAttacked[actor]--;
			if (actorAttacked[actor] <= 0)
				actorAttacked.Remove(actor);
		}
	}
}
