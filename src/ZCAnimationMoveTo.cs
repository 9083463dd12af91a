/*
 * Move animation asset: target position, a start position with a flag to start from the current
 * position instead, body part, duration and easing.
 */
using UnityEngine;

public class ZCAnimationMoveTo : ZCAnimation
{
    public bool StartFromCurrentPosition = true;
    public Vector2 StartPosition = Vector2.zero;
    public Vector2 ToPosition = Vector2.zero;
    public BodyPart currentBodyPart;
    public float duration;
    public EaseType easeType;
    public override AnimationType animationType { get{return AnimationType.MoveTo;} }

}
