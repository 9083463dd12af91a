/*
 * Places a pooled explosion effect 10 units above a given point. A tagged sequence then runs a 2.5
 * second delay followed by a callback, which hands the effect back to the ObjectSpawner pool to be
 * kept for reuse.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoomExplosion : MonoBehaviour
{

	public void RemoveSelf()
	{
        BoomExplosion self = this;
        ObjectSpawner.Instance.Return<BoomExplosion>(ref self, true);
    }

	public void StartExplosion(Vector2 position)
	{
		Vector2 touchPosition = new Vector2(position.x , position.y + 10);
		ZCUtility.SetPosition(this,touchPosition);

		// Zeroes the local z after placement, keeping the effect on its parent's plane.
		transform.localPosition = new Vector3(transform.localPosition.x,transform.localPosition.y,0);

        var delayAction = ZCUtility.CreateDelayAction(this, true, 2.5f);
       
        var callbackAction = ZCUtility.CreateCallbackAction(this, RemoveSelf);

        var sequenceAction = ZCUtility.CreateSequenceAction(
            this,
            true,
            new System.Collections.Generic.List<System.Collections.IEnumerator>
        {
                delayAction,
                callbackAction
        },
            AnimationTags.ACTION_TAG_EXPLOSION
        );
        ZCUtility.StartAction(this, true, sequenceAction);
    }
}
