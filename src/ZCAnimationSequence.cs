/*
 * Sequence animation asset that holds an ordered array of child animations.
 */
using UnityEngine;

public class ZCAnimationSequence : ZCAnimation
{
    public ZCAnimation[] animations;
    public override AnimationType animationType { get{return AnimationType.Sequence;} }
}
