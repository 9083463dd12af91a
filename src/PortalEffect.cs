/*
 * Pooled BaseEffect whose RemoveSelf hides Play and returns the instance to ObjectSpawner.
 */
using UnityEngine;

public class PortalEffect : BaseEffect
{
	public RectTransform MaskRect;
	public Material PlayerMask;

	private GameObject EffectObj;

	public void RemoveSelf()
	{
		Play.SetActive (false);
		PortalEffect tmpEffect = this;
		ObjectSpawner.Instance.Return<PortalEffect> (ref tmpEffect);
	}
}
