/*
 * Particle hit effect that activates and plays its particle system and waits for the system's main
 * duration. It then stops the system, hides it and returns this component to the object pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HitAnimationParticle : HitAnimation
{
	public ParticleSystem particle;

	public override void PlayHitAnimation()
	{
		this.particle.gameObject.SetActive(true);
		this.particle.Play();
		// Removal follows the configured length of the system, so a duration of 0.5 s removes it
		// about 0.5 s after play.
		System.Collections.IEnumerator iEnumerator = ZCUtility.CreateDelayAction(this, false, this.particle.main.duration);
		System.Collections.IEnumerator iEnumerator2 = ZCUtility.CreateCallbackAction(this, new System.Action(this.RemoveSelf));
		System.Collections.IEnumerator item = ZCUtility.CreateSequenceAction(this, false, new List<System.Collections.IEnumerator>
		{
			iEnumerator,
			iEnumerator2
		}, AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this, false, item, null);
	}

	/// <summary>
	/// Virtual so that subclasses can add cleanup; an override that drops the Return call leaves
	/// the instance out of the pool.
	/// </summary>
	public virtual void RemoveSelf()
	{
		this.particle.Stop();
		this.particle.gameObject.SetActive(false);
		HitAnimationParticle obj = this;
		ObjectSpawner.Instance.Return<HitAnimationParticle>(ref obj, true);
	}
}
