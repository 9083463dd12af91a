/// <summary>
/// The kind of melee attack.
/// </summary>
public enum MeleeAttackType
{
    MELEE_ATTACK_TYPE_NORMAL,
}
