/*
 * Holds the parts of a droid graphic and plays a radar wave. In the wave, each effect sprite fades
 * in, then grows, fades out and slides 58 units along its own rotation. RemoveSelf stops the
 * tagged actions before destroying the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Droid: MonoBehaviour
{
	public GameObject _shadow;

	public GameObject _baseMoving;

	public GameObject _baseLanded;

	public GameObject _baseContainer;

	public GameObject _hole;

	public GameObject _motor;

	public GameObject _pole;

	public GameObject _poleExtension;

	public GameObject _radar;

	public GameObject _radarEye;

	public GameObject _motorFlame;


	public GameObject[] effectSprite;

	static System.Action fx;



	void Awake()
	{
		
	}
	public void radarWaveAnimation ()
	{
		for (int i = 0; i < effectSprite.Length; i ++){
			GameObject gameObj = effectSprite [i];
			SpriteRenderer sprite = gameObj.GetComponent<SpriteRenderer> ();
			ZCUtility.SetOpacity (sprite, 0);
			gameObj.SetActive (true);
			ZCUtility.SetScale (gameObj, 0.1f);
			ZCUtility.SetPosition (gameObj, gameObj.transform.localPosition.x, gameObj.transform.localPosition.y);
			// The target lies 58 units along the sprite's rotation. Since -sin(-a) equals sin(a),
			// a rotation of 90 degrees moves the sprite straight up by 58.
			Vector2 moveTo = new Vector2 (gameObj.transform.localPosition.x + Mathf.Cos (Mathf.Deg2Rad * ZCUtility.GetRotation (gameObj)) * 58f, gameObj.transform.localPosition.y - Mathf.Sin (-Mathf.Deg2Rad * ZCUtility.GetRotation (gameObj)) * 58f);

			// Waves are staggered: sprite 0 starts after 0.25 seconds and sprite 2 after 0.75.
			IEnumerator delay = ZCUtility.CreateDelayAction (this, true, i * 0.25f + 0.25f);
			IEnumerator appear = ZCUtility.CreateFadeToAction (this, true, sprite, 255, 0.5f, EaseType.normal);
			IEnumerator fadeAway = ZCUtility.CreateScaleToAction (this, true, gameObj.transform, 1.0f, 0.8f, EaseType.SineInOut);
			IEnumerator scale = ZCUtility.CreateFadeToAction (this, true, sprite, 0, 0.8f, EaseType.SineInOut);
			IEnumerator move = ZCUtility.CreateMoveToAction (this, true, gameObj.transform, moveTo, 0.8f, EaseType.SineInOut);
			// Here fadeAway scales and scale fades. Both run with move in one spawn step, each
			// lasting 0.8 seconds.
			IEnumerator spawn = ZCUtility.CreateSpawnAction (this, true, new List<IEnumerator> () {fadeAway, scale, move}, AnimationTags.ACTION_TAG_1);
			IEnumerator callback = ZCUtility.CreateCallbackAction (this, () => {
				return;
			});
			IEnumerator sequence = ZCUtility.CreateSequenceAction (this, true, new List<IEnumerator> () {delay, appear, spawn, callback}, AnimationTags.ACTION_TAG_1);
			ZCUtility.StartAction (this, true, AnimationTags.ACTION_TAG_1, sequence);
		}
	}

	public void RemoveSelf()
	{
		// Stopping ACTION_TAG_1 first halts any wave still running on this object.
		ZCUtility.StopActionWithTag (this, AnimationTags.ACTION_TAG_1);
		this.gameObject.SetActive (false);
		Destroy (this.gameObject);
	}
}
