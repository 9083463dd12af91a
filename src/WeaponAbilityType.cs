/// <summary>
/// The abilities a weapon's proficiency levels unlock (WeaponAbilitySettingData.type).
/// </summary>
public enum WeaponAbilityType
{
    /// <summary>
    /// NoAbility is 0, the default value of an unset WeaponAbilitySettingData.type.
    /// </summary>
    NoAbility,
    AddBullet,
    AddBulletCountInOnShot,
    AddBulletDamage,
    AddBulletLifeTime,
    AddBulletShapeSize,
    AddBulletVelocity,
    AddExplosionRange,
    BackShootWhenBulletSpawned,
    BlindWhenBulletHit,
    ChangeBulletCategory,
    DoubleShot,
    GetBarrelWhenGunShot,
    ReduceChargeTime,
    ReduceWeaponReloadTime,
    ResidentEvilAddDamage,
    ResidentEvilAddHealthWhenHitPlayer,
    ResidentEvilAddHitPoint,
    ResidentEvilAddLifeTime,
    ResidentEvilAddVelocity,
    ResidentEvilIncreaseStateWhenKillPlayer,
    /// <summary>
    /// The values are implicit and count up in declaration order, so a member inserted in the
    /// middle shifts the number of every later one.
    /// </summary>
    SlowDownWhenBulletHit,
}
