/*
 * Pooled effect that moves to its owner's position on each scheduler tick. Enabling adds it to the
 * scheduler and disabling removes it, and RemoveSelf returns it to the pool.
 */
using UnityEngine;

public class FirePotionEffect : MonoBehaviour, ISelectorProtocol
{
	public Player Owner;

	protected virtual void OnEnable()
	{
		Singleton<Scheduler>.Instance.Schedule(this);
	}

	protected virtual void OnDisable()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
	}

	public void RemoveSelf()
	{
		FirePotionEffect obj = this;
		ObjectSpawner.Instance.Return<FirePotionEffect>(ref obj, true);
	}

	/// <summary>
	/// Call this before the first tick so update has an owner to follow.
	/// </summary>
	public void StartEffect(Player ply)
	{
		this.Owner = ply;
	}

	public virtual void update(float dt)
	{
		base.transform.position = ZCUtility.GetPosition(this.Owner);
	}
}
