/// <summary>
/// The kind of a ZCAnimation step.
/// </summary>
public enum AnimationType
{
    NoAnimation,
    Sequence,
    Spawn,
    Delay,
    MoveTo,
    TweenFloat,
    WayPoint,
}
