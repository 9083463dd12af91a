/*
 * UI popup that names the selected item. Show picks the icon frame and name for an index, then
 * runs an animation: icon and text pop to 1.2 scale while fading in, hold, and fade out. Every
 * action carries ACTION_TAG_ITEMCHANGE, so stopping that tag cancels the whole popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemChangeIndicator : UIAccessory
{
	public MutiSpriteRenderer icon;

	public TextMesh text;

	/// <summary>
	/// Indexed in step with the icon's frames. Show accepts only 0 to Length-1, so 3 names allow 0,
	/// 1 and 2.
	/// </summary>
	public string[] ItemNames;

	public int type;

	public void Show(int index)
	{
		// Any running popup is stopped first, even when the index is then rejected. A bad index
		// therefore also halts the previous popup partway through.
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_ITEMCHANGE);
		if (index < 0 || index >= ItemNames.Length)
		{
			DebugUtil.Error(index + "    index outof range  ItemChangeIndicator");
			return;
		}
		this.icon.Show(index);
		this.text.text = this.ItemNames[index];
		// The icon starts fully transparent so the fade-in below begins from zero.
		ZCUtility.SetOpacity(this.icon.GetComponent<SpriteRenderer>(), 0);
		System.Collections.IEnumerator iEnumerator = ZCUtility.CreateScaleToAction(this, false, this.icon.transform, 1.2f, 0.1f, EaseType.SineInOut);
		IEnumerator iEnumerator2 = ZCUtility.CreateScaleToAction(this, false, this.icon.transform, 1f, 0.1f, EaseType.SineInOut);
		IEnumerator item = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>
		{
			iEnumerator,
			iEnumerator2
		}, AnimationTags.ACTION_TAG_ITEMCHANGE);
		IEnumerator item2 = ZCUtility.CreateFadeToAction(this, false, this.icon.GetComponent<SpriteRenderer>(), 255, 0.1f, EaseType.normal);
		IEnumerator iEnumerator3 = ZCUtility.CreateScaleToAction(this, false, this.text.transform, 1.2f, 0.1f, EaseType.SineInOut);
		IEnumerator iEnumerator4 = ZCUtility.CreateScaleToAction(this, false, this.text.transform, 1f, 0.1f, EaseType.SineInOut);
		IEnumerator item3 = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>
		{
			iEnumerator3,
			iEnumerator4
		}, AnimationTags.ACTION_TAG_ITEMCHANGE);
		IEnumerator item4 = ZCUtility.CreateTweenFloat(this, false, "text", 0f, 255f, 0.1f, delegate(string key, float value)
		{
			this.text.color = new Color(this.text.color.r, this.text.color.g, this.text.color.b, value);
		}, EaseType.normal);
		// These four run together: the icon and text each scale to 1.2 and back to 1 (0.2 s in
		// total) while the icon and text fade in over 0.1 s.
		IEnumerator item5 = ZCUtility.CreateSpawnAction(this, false, new List<IEnumerator>
		{
			item,
			item2,
			item3,
			item4
		}, AnimationTags.ACTION_TAG_ITEMCHANGE);
		// After the appear group, the popup holds for 0.4 s and then fades icon and text out
		// together over 0.2 s.
		IEnumerator item6 = ZCUtility.CreateDelayAction(this, false, 0.4f);
		IEnumerator item7 = ZCUtility.CreateFadeToAction(this, false, this.icon.GetComponent<SpriteRenderer>(), 0, 0.2f, EaseType.SineIn);
		IEnumerator item8 = ZCUtility.CreateTweenFloat(this, false, "text", 255f, 0f, 0.2f, delegate(string key, float value)
		{
			this.text.color = new Color(this.text.color.r, this.text.color.g, this.text.color.b, value);
		}, EaseType.SineIn);
		IEnumerator item9 = ZCUtility.CreateSpawnAction(this, false, new List<IEnumerator>
		{
			item7,
			item8
		}, AnimationTags.ACTION_TAG_ITEMCHANGE);
		// The three phases run one after another, and the whole chain is started under the same
		// tag that the next Show stops.
		IEnumerator action = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>
		{
			item5,
			item6,
			item9
		}, AnimationTags.ACTION_TAG_ITEMCHANGE);
		ZCUtility.StartAction(this, false, AnimationTags.ACTION_TAG_ITEMCHANGE, action, null);
	}

	protected void OnDestroy()
	{
		// Stops the tagged actions so none keep running on a destroyed indicator.
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_ITEMCHANGE);
	}
}
