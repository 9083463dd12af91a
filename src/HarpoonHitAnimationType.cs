/// <summary>
/// How an actor reacts to a harpoon hit.
/// </summary>
public enum HarpoonHitAnimationType
{
    HarpoonHitAnimationType_noAnimation,
}
