/*
 * Base for components that switch a required SpriteRenderer's sprite by index into a sprites
 * array.
 */
using UnityEngine;
[RequireComponent(typeof(SpriteRenderer))]
public class MutiSpriteRenderer : MonoBehaviour
{

	public Sprite[] sprites;

	protected SpriteRenderer render;

	public void Awake ()
	{
		render = GetComponent<SpriteRenderer> ();

		if (render == null)
		{
			DebugUtil.Error ("Object Should be SpriteRenderer");
		}
	}

	public void Show (int index)
	{
		// An out-of-range index logs an error and leaves the sprite unchanged.
		if (index < 0 || index >= sprites.Length) {
			DebugUtil.Error (index + "    index outof range  MutiSpriteRenderer");
			return;
		}
		render.sprite = sprites [index];
	}
}
