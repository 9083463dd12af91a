/*
 * Shows a bar that follows a player sideways-mirrored, fills by a clamped fraction, and hides
 * after a delay. SetPlayer must run before Update, which reads the stored transform every frame.
 * Showing is immediate through the Animator's isShow flag. Hiding waits in a coroutine that any
 * later ShowJetpackBar call cancels.
 */
using UnityEngine;
using System.Collections;

public class JetpackBarController : MonoBehaviour
{
    protected Player targetPlayer;
    protected Transform targetTransform;
    public Vector2 positionOffset;

    public Transform topEdge, bottomEdge, sliceContainer;
    public SpriteRenderer sliceSprite;

    public Animator jetpackAnimator;

    private CustomCoroutine jetpackBarHideCoroutine;
    private int jetpackBarHideDelay = 15;
    private float sliceFullLength;

    void OnEnable()
    {
        sliceContainer.localScale = Vector3.one;
        // Full bar length is the sprite width times its local x scale; SetSliceBar multiplies it
        // by the fill fraction.
        sliceFullLength = sliceSprite.sprite.bounds.size.x * sliceSprite.transform.localScale.x;
        topEdge.localPosition = bottomEdge.localPosition + new Vector3(sliceFullLength, 0, 0);
        jetpackBarHideCoroutine = null;
    }

    public void SetPlayer(Player player)
    {
        targetPlayer = player;
        targetTransform = player.transform;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 targetPos = targetTransform.GetPosition();
        // Facing left mirrors only the x offset; the y offset is unchanged.
        Vector2 newPos = targetPlayer.IsGoingRight ? targetPos + positionOffset : new Vector2(targetPos.x - positionOffset.x, targetPos.y + positionOffset.y);

        this.SetPosition(newPos);
    }

    public void SetSliceBar(float percent)
    {
        // Clamps to the range 0 to 1, e.g. 1.4 gives 1 and 0.5 gives half, then moves the top edge
        // up by that fraction of the full length.
        sliceContainer.localScale = new Vector3(1, Mathf.Min(1, Mathf.Max(0, percent)), 1);
        topEdge.localPosition = bottomEdge.localPosition + new Vector3(0, sliceFullLength * sliceContainer.localScale.y, 0);
    }

    public void ShowJetpackBar(bool show)
    {
        // Cancelling the pending hide keeps a show that follows a hide from being undone.
        if (jetpackBarHideCoroutine != null)
        {
            Singleton<CustomCoroutineManager>.Instance.StopCoroutine(jetpackBarHideCoroutine);
            jetpackBarHideCoroutine = null;
        }

        if (show)
            jetpackAnimator.SetBool("isShow", true);
        else
            jetpackBarHideCoroutine = Singleton<CustomCoroutineManager>.Instance.StartCoroutine(HideJetpackBarSequence());

    }

    IEnumerator HideJetpackBarSequence()
    {
        int counter = 0;

        // Waits jetpackBarHideDelay (15) resumes, one per yield, before hiding.
        while (counter < jetpackBarHideDelay)
        {
            counter++;

            yield return null;
        }

        jetpackAnimator.SetBool("isShow", false);
    }
}
