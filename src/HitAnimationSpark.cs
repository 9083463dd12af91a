/*
 * Pooled spark sprite that pops in and fades out, and can follow an actor. PlayHitAnimation resets
 * the sprite, starts a parallel grow and delayed fade, and registers with the scheduler. On each
 * tick update copies the linked actor's position. RemoveSelf runs at the end of the fade,
 * unregisters, hides the sprite and returns the component to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HitAnimationSpark : HitAnimation, ISelectorProtocol
{
	public SpriteRenderer sparkSprite;

	/// <summary>
	/// Cached from sparkSprite on the first play so that later plays skip the lookups.
	/// </summary>
	protected GameObject sparkObject;

	protected Transform sparkTransform;

	/// <summary>
	/// RemoveSelf does not clear this, so a reused spark follows the last actor set until
	/// SetLinkedActor is called again. With null, the spark stays where it was placed.
	/// </summary>
	protected Humanoid linkedActor;

	public override void PlayHitAnimation()
	{
		if (this.sparkObject == null)
		{
			this.sparkObject = this.sparkSprite.gameObject;
		}
		if (this.sparkTransform == null)
		{
			this.sparkTransform = this.sparkSprite.transform;
		}
		// Alpha is restored to 1 because the previous play faded it to 0.
		this.sparkSprite.color = new Color(this.sparkSprite.color.r, this.sparkSprite.color.g, this.sparkSprite.color.b, 1f);
		ZCUtility.SetScale(this.sparkTransform, Vector2.zero);
		this.sparkObject.SetActive(true);
		// Timeline: scale goes from 0 to 1.4 over 0.25 s. In parallel the spark waits 0.15 s,
		// fades over 0.1 s and then runs RemoveSelf, so both branches end at 0.25 s.
		System.Collections.IEnumerator iEnumerator = ZCUtility.CreateScaleToAction(this, true, this.sparkTransform, 1.4f, 0.25f, EaseType.SineIn);
		System.Collections.IEnumerator iEnumerator2 = ZCUtility.CreateDelayAction(this, true, 0.15f);
		System.Collections.IEnumerator iEnumerator3 = ZCUtility.CreateFadeToAction(this, true, this.sparkSprite, 0, 0.1f, EaseType.normal);
		System.Collections.IEnumerator item = ZCUtility.CreateSequenceAction(this, true, new List<System.Collections.IEnumerator>
		{
			iEnumerator2,
			iEnumerator3,
			ZCUtility.CreateCallbackAction(this, new System.Action(this.RemoveSelf))
		}, AnimationTags.ACTION_TAG_NO_ANIMATION);
		System.Collections.IEnumerator action = ZCUtility.CreateSpawnAction(this, true, new List<System.Collections.IEnumerator>
		{
			item,
			iEnumerator
		}, AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this, true, action, null);
		Singleton<Scheduler>.Instance.Schedule(this);
	}

	public void update(float dt)
	{
		if (this.linkedActor != null)
		{
			ZCUtility.SetPosition(this, ZCUtility.GetPosition(this.linkedActor));
		}
	}

	protected void RemoveSelf()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
		this.sparkObject.SetActive(false);
		HitAnimation obj = this;
		ObjectSpawner.Instance.Return<HitAnimation>(ref obj, true);
	}

	public void SetLinkedActor(Humanoid humanoid)
	{
		this.linkedActor = humanoid;
	}
}
