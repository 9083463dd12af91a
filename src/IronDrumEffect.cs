/*
 * Pooled armor visual with three child objects shown in turn. StartEffect shows PlayStart,
 * switches to PlayLoop after 0.5 s and registers the object with the owner under its name.
 * EndEffect swaps to PlayEnd, plays the broken sound and calls RemoveSelf 0.5 s later. While
 * enabled the object is scheduled, so update keeps it on the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IronDrumEffect : MonoBehaviour, ISelectorProtocol
{
	private const string brokenSoundPath = "event:/GAME_SFX/item/ironDrumBroken";

	public Player Owner;

	public GameObject PlayEnd;

	public GameObject PlayStart;

	public GameObject PlayLoop;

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
		this.PlayEnd.SetActive(false);
		IronDrumEffect obj = this;
		ObjectSpawner.Instance.Return<IronDrumEffect>(ref obj, true);
		// Owner is read after the pool return, so it must still be set. The effect is unregistered
		// under the same name that StartEffect used.
		this.Owner.RemoveEffect(base.name);
	}

	public void EndEffect()
	{
		this.PlayLoop.SetActive(false);
		this.PlayEnd.SetActive(true);
		SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D("event:/GAME_SFX/item/ironDrumBroken", this.Owner.transform.position);
		// The 0.5 s wait lets PlayEnd show before the object leaves the scene.
		System.Collections.IEnumerator iEnumerator = ZCUtility.CreateDelayAction(this, true, 0.5f);
		System.Collections.IEnumerator iEnumerator2 = ZCUtility.CreateCallbackAction(this, new System.Action(this.RemoveSelf));
		System.Collections.IEnumerator action = ZCUtility.CreateSequenceAction(this, true, new List<System.Collections.IEnumerator>
		{
			iEnumerator,
			iEnumerator2
		}, AnimationTags.ACTION_TAG_EXPLOSION);
		ZCUtility.StartAction(this, true, action, null);
	}

	public void StartEffect(Player ply)
	{
		this.Owner = ply;
		// All three children are reset first, so a reused instance that ended on PlayEnd starts
		// clean.
		this.PlayEnd.SetActive(false);
		this.PlayLoop.SetActive(false);
		this.PlayStart.SetActive(true);
		System.Collections.IEnumerator iEnumerator = ZCUtility.CreateDelayAction(this, true, 0.5f);
		System.Collections.IEnumerator iEnumerator2 = ZCUtility.CreateCallbackAction(this, delegate
		{
			this.PlayLoop.SetActive(true);
			this.PlayStart.SetActive(false);
		});
		System.Collections.IEnumerator action = ZCUtility.CreateSequenceAction(this, true, new List<System.Collections.IEnumerator>
		{
			iEnumerator,
			iEnumerator2
		}, AnimationTags.ACTION_TAG_EXPLOSION);
		ZCUtility.StartAction(this, true, action, null);
		this.Owner.AddEffect(base.name, base.gameObject);
	}

	/// <summary>
	/// Only turns PlayLoop back on; PlayStart and PlayEnd keep their current state.
	/// </summary>
	public void ReShowEffect()
	{
		this.PlayLoop.SetActive(true);
	}

	public virtual void update(float dt)
	{
		base.transform.position = ZCUtility.GetPosition(this.Owner);
	}
}
