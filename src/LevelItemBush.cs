/*
 * Swings a bush sprite by tweening a skew value into its material. The bush registers with the
 * Scheduler while enabled, and Start caches the sprite's material. swingWithSpeed runs a two-step
 * tween whose callbacks reach SetValueByKey, which writes the skew to the shader. SetTranslucent
 * and SetMask set the front bush's opacity to 0.5 and 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelItemBush : MonoBehaviour , ISelectorProtocol
{
    #region Property

    public GameObject frontBush;
    public GameObject backBush;
    private float skew;
    public float skewSpeed;
    public float skewSpeedBack;
    public float speedRatio;
    public float skewTargetPosition;
    public float _swingSoundDelay;
    [SerializeField]
    public Material MaterialBush;

    #endregion

    protected virtual void OnEnable()
    {
        Scheduler.Instance.Schedule(this);
    }

    protected virtual void OnDisable()
    {
        Scheduler.Instance.Unschedule(this);
    }

    /// <summary>
    /// Only the "skew" key is handled; any other key is ignored. MaterialBush must be set, which
    /// Start does, before a tween calls this.
    /// </summary>
    protected void SetValueByKey(string key, float value)
    {
        switch (key)
        {
            case "skew":
                skew = value;
                MaterialBush.SetFloat("_SkewX", skew);
                break;
        }
    }

	// Use this for initialization
	void Start () {
        SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
        // In Unity, Renderer.material returns a per-renderer instance, so skew written to it
        // affects only this bush.
        MaterialBush = spriteRenderer.material;
      
	}
	
    public void update(float dt)
    {
    }

    public void SetTranslucent()
    {
        ZCUtility.SetOpacity(frontBush.GetComponent<SpriteRenderer>(),0.5f);
    }

    public void SetMask()
    {
        ZCUtility.SetOpacity(frontBush.GetComponent<SpriteRenderer>(),1.0f);
    }

    public void swingWithSpeed(float speed)
    {
        // Skew rises from 0 to speed over 0.2 s and falls back over another 0.2 s. For example,
        // speed 10 peaks at 10 after 0.2 s and returns to 0 at 0.4 s.
        var increaseSkew = ZCUtility.CreateTweenFloat(this, true, "skew", 0, speed, 0.2f, SetValueByKey, EaseType.SineIn);
        var decreaseSkew = ZCUtility.CreateTweenFloat(this, true, "skew", speed, 0, 0.2f, SetValueByKey, EaseType.SineOut);
        var sequence = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>() { increaseSkew, decreaseSkew },
            AnimationTags.ACTION_TAG_NO_ANIMATION);

        ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_NO_ANIMATION, sequence, null);
    }
}
