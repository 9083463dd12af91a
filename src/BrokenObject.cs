/*
 * Swaps the sprite to its broken frame, then after 3 seconds fades the pieces in pieceList and
 * releases them. Fading lowers alpha from 1 by the frame time on each frame, so it takes about one
 * second. Each piece then loses its physics body, its sprite object is destroyed and the item goes
 * back to ObjectSpawner. Reset restores frame 0 and empties the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BrokenObject : MonoBehaviour
{
	
	public MutiSpriteRenderer sprite;

	public Sprite [] brokenSprites;
	public int brokenNum;

	private List<GraphicItem> pieceList = new List<GraphicItem>();
	
public void Bronken()
	{
		sprite.Show (1);
		IEnumerator delay = ZCUtility.CreateDelayAction (this, false, 3);
		IEnumerator run = ZCUtility.CreateSequenceAction (this, false, new System.Collections.Generic.List<IEnumerator>() { delay, startHidePiece() }, AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this, false, run);
	}

	private IEnumerator startHidePiece ()
	{

		float opaticy = 1;
		while (opaticy > 0) {
			opaticy -= Time.deltaTime;
			for (int i = 0; i < pieceList.Count; i++) {
				Color c = pieceList [i].sprite.GetComponent<SpriteRenderer> ().material.color;
				pieceList [i].sprite.GetComponent<SpriteRenderer> ().material.color = new Color (c.r, c.g, c.b, opaticy);
			}
			yield return null;
		}
		foreach (GraphicItem item in pieceList) {
			item.body.UserData = null;
			SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody (item.body);
			item.body = null;
			Destroy (item.sprite.gameObject);
			item.gameObject.SetActive (false);
			GraphicItem i = item;
			ObjectSpawner.Instance.Return<GraphicItem> (ref i);
		}

	}

	public void Reset ()
	{
		sprite.Show (0);
		pieceList.Clear ();
	}
}
