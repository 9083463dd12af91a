/// <summary>
/// Result of pulling the trigger: success is zero or above, failures are below zero.
/// </summary>
public enum WeaponState
{
    WEAPON_STATUS_SHOOTING_SUCCESSFUL = 0,
    WEAPON_STATUS_EMPTY_CLIP = -1,
    WEAPON_STATUS_SHOOTING_NOT_FINISHED = -2,
}
