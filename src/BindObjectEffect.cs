/*
 * Pooled effect that follows an owner object at OffSet and, when the owner is a Player, registers
 * itself with that Player under Name. StartEffect binds and shows it. EndEffect waits 0.5 seconds,
 * then RemoveSelf hides it, returns it to ObjectSpawner and unregisters it from the Player.
 */
using UnityEngine;
using System.Collections;

public class BindObjectEffect : MonoBehaviour, ISelectorProtocol
{
	[HideInInspector]
	public GameObject Owner;

	public GameObject Play;

	public Vector2 OffSet;

	public string Name;

	protected virtual void OnEnable ()
	{
		Singleton<Scheduler>.Instance.Schedule(this);
	}

	protected virtual void OnDisable ()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
	}

	public void RemoveSelf()
	{
		Play.SetActive (false);
		BindObjectEffect tmpBindObjectEffect = this;
		ObjectSpawner.Instance.Return<BindObjectEffect> (ref tmpBindObjectEffect);
		Player P = Owner.GetComponent<Player>();
		if(P!=null){
			P.RemoveEffect(Name);

		}
	}

	public void EndEffect()
	{
		IEnumerator delay = ZCUtility.CreateDelayAction(this, true, 0.5f);
		IEnumerator removeSelf = ZCUtility.CreateCallbackAction(this, RemoveSelf);
		IEnumerator sequence = ZCUtility.CreateSequenceAction(this, true, new System.Collections.Generic.List<IEnumerator>() { delay, removeSelf }, AnimationTags.ACTION_TAG_EXPLOSION);
		ZCUtility.StartAction(this, true, sequence);
	}

	public void StartEffect(GameObject obj)
	{
		Owner = obj;
		Play.SetActive (true);
		Player P = Owner.GetComponent<Player>();
		if(P!=null){
			P.AddEffect (Name, this.gameObject);
		}
	}

	/// <summary>
	/// Shows Play again without rebinding the owner or registering with the Player.
	/// </summary>
	public void ReShowEffect()
	{
		Play.SetActive (true);
	}

	public virtual void update(float dt)
	{
		// Runs on each scheduled tick, so the effect tracks the owner's position.
		transform.position = ZCUtility.GetPosition (this.Owner) + OffSet;
	}
}
