/// <summary>
/// How the camera fits the design resolution to the screen; the values follow the cocos2d-x order,
/// which starts with an exact fit at 0.
/// </summary>
public enum ResolutionPolicy
{
    NO_BORDER = 1,
    SHOW_ALL,
    FIXED_HEIGHT,
    FIXED_WIDTH,
}
