/*
 * Float tween asset: target parameter, start and end values, duration, easing, and a flag to start
 * from the current value.
 */
using UnityEngine;

public class ZCAnimationTweenFloat : ZCAnimation
{
    public ControlableParameter parameter;
    public float startValue;
    public float toValue;
    public float duration;
    public EaseType easeType;
    public bool startFromCurrentValue = true;
    public override AnimationType animationType { get{return AnimationType.TweenFloat;} }
}
