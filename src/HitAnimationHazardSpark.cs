/*
 * Plays the same grow-and-fade spark as HitAnimationSpark, but eases the growth with SineOut. It
 * does not register with the scheduler, so its inherited update, which follows a linked actor, is
 * not started here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HitAnimationHazardSpark : HitAnimationSpark
{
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
		// Starts at scale 0 and full opacity before activating, so a reused instance begins from a
		// fresh state.
		ZCUtility.SetScale(this.sparkTransform, 0f);
		ZCUtility.SetOpacity(this.sparkSprite, 1f);
		this.sparkObject.SetActive(true);
		float scale = 1.4f;
		float time = 0.25f;
		float time2 = 0.15f;
		float time3 = 0.1f;
		System.Collections.IEnumerator iEnumerator = ZCUtility.CreateScaleToAction(this, true, this.sparkTransform, scale, time, EaseType.SineOut);
		System.Collections.IEnumerator iEnumerator2 = ZCUtility.CreateDelayAction(this, true, time2);
		System.Collections.IEnumerator iEnumerator3 = ZCUtility.CreateFadeToAction(this, true, this.sparkSprite, 0, time3, EaseType.normal);
		System.Collections.IEnumerator item = ZCUtility.CreateSequenceAction(this, true, new List<System.Collections.IEnumerator>
		{
			iEnumerator2,
			iEnumerator3,
			ZCUtility.CreateCallbackAction(this, new System.Action(this.RemoveSelf))
		}, AnimationTags.ACTION_TAG_NO_ANIMATION);
		// The 0.25 s growth runs alongside a 0.15 s wait and a 0.1 s fade. Removal therefore comes
		// as the growth finishes at 0.25 s.
		System.Collections.IEnumerator action = ZCUtility.CreateSpawnAction(this, true, new List<System.Collections.IEnumerator>
		{
			item,
			iEnumerator
		}, AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this, true, action, null);
	}
}
