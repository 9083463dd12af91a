/*
 * Base for effects that register with the scheduler while enabled and show their Play object on
 * StartEffect.
 */
using UnityEngine;

public class BaseEffect : MonoBehaviour, ISelectorProtocol
{
	public GameObject Play;

	protected virtual void OnEnable ()
	{
		Singleton<Scheduler>.Instance.Schedule(this);
	}

	protected virtual void OnDisable ()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
	}

	public virtual void update(float dt)
	{
	}

	public virtual void StartEffect()
	{
		Play.SetActive (true);
	}
}
