/*
 * Animation asset that holds only a duration and reports the Delay type.
 */
using UnityEngine;

public class ZCAnimationDelay : ZCAnimation
{
    public float duration;//持续时间

    public override AnimationType animationType { get{return AnimationType.Delay;} }
}
