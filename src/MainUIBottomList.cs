/*
 * Animates the bottom button list open and closed. It tweens a mask's width and an arrow's
 * rotation over 0.2 s, using the full mask size captured at Start as the reference.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class MainUIBottomList : MonoBehaviour {
    public UIParticleSystem _Ring;//底部光圈
    public GameObject _Normal;

    public Image _Mask;
    public Vector2 _MaskSize;

    public Image Arrow;//底部收起动画时的箭头
	// Use this for initialization
	void Start () {
        _MaskSize = _Mask.rectTransform.sizeDelta;
        // Starts with _Normal hidden and the ring visible, the same state Show ends in.
        _Normal.gameObject.SetActive(false);
        _Ring.gameObject.SetActive(true);
	}
	
	public void UnShow()
    {
        IEnumerator Co = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
        {
            ZCUtility.CreateCallbackAction(this, ()=>{_Normal.gameObject.SetActive(true);}),
            ZCUtility.CreateTweenFloat(this, false, string.Empty, 0, 1, 0.2f, (key, value) => {
                // At tween value 0.5 the mask is half its full width and the arrow is at 90
                // degrees; UnShow runs width from full to 0 and rotation from 180 to 0.
                _Mask.rectTransform.sizeDelta = new Vector2((1 - value) * _MaskSize.x, _MaskSize.y);
                ZCUtility.SetRotation(Arrow, (1 - value) * 180);
            }, EaseType.normal),
            ZCUtility.CreateCallbackAction(this, ()=>{
                _Mask.rectTransform.sizeDelta = new Vector2(0, _MaskSize.y);
                ZCUtility.SetScaleX(_Mask, 1);
                ZCUtility.SetRotation(Arrow, 0);
            })
        }, AnimationTags.ACTION_TAG_NO_ANIMATION);
        StartCoroutine(Co);
    }

    public void Show()
    {
        // Runs the reverse: _Normal is hidden first, then the width grows from 0 to full and the
        // arrow turns from 0 to 180.
        IEnumerator Co = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
        {
            ZCUtility.CreateCallbackAction(this, () => { _Normal.gameObject.SetActive(false); }),
            ZCUtility.CreateTweenFloat(this, false, string.Empty, 0, 1, 0.2f, (key, value) =>{ _Mask.rectTransform.sizeDelta = new Vector2(value * _MaskSize.x, _MaskSize.y); 
                ZCUtility.SetRotation(Arrow, value * 180);}, EaseType.normal),
            ZCUtility.CreateCallbackAction(this, () => {
                _Mask.rectTransform.sizeDelta = _MaskSize;
                ZCUtility.SetRotation(Arrow, 180);
            })
        }, AnimationTags.ACTION_TAG_NO_ANIMATION);
        StartCoroutine(Co);
    }
}
