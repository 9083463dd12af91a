/// <summary>
/// Easing curve of a tween.
/// </summary>
public enum EaseType
{
    normal,
    SineIn,
    SineOut,
    SineInOut,
}
