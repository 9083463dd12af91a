/// <summary>
/// The kinds of thrown weapon.
/// </summary>
public enum ThrownWeaponTypes
{
    kThrownWeaponTypeBubble,
    kThrownWeaponTypeCloud,
    kThrownWeaponTypeDynamite,
    kThrownWeaponTypeJellyFish,
    kThrownWeaponTypeMines,
    kThrownWeaponTypeSilverware,
    kThrownWeaponTypeSnowball,
}
