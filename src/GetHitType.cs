/// <summary>
/// How an actor was hit; Normal is the default.
/// </summary>
public enum GetHitType
{
    Normal,
    MeleeAttack,
    Flame,
    Laser,
    ManeuverDart,
}
