/// <summary>
/// Weapon ids. The values are the Int16 keys of the weapon save file and equal WeaponData.EquipId
/// in gameData. kEquipmentId_weaponHarpoonGunV1 must be 0 (the default): only the harpoon's
/// bullets stick and can be picked up, so noWeapon lies below it.
/// </summary>
public enum EquipmentIds
{
    kEquipmentId_noWeapon = -1,
    kEquipmentId_weaponHarpoonGunV1 = 0,
    kEquipmentId_weaponHarpoonGunMysterious,
    kEquipmentId_weaponWaterCannonV1,
    kEquipmentId_weaponMagnumV1,
    kEquipmentId_weaponLmgV1,
    kEquipmentId_weaponArRifleV1,
    kEquipmentId_weaponLauncherV1,
    kEquipmentId_weaponSniperRifleV1,
    kEquipmentId_weaponGrenadeGun,
    kEquipmentId_weaponShotgunsGun,
    kEquipmentId_weaponNetGun,
    kEquipmentId_weaponTeslaGun,
    kEquipmentId_weaponTranquilizerGun,
    kEquipmentId_ManeuverDart,
    kEquipmentId_BombChicken,
    kEquipmentId_LaserGun,
    kEquipmentId_ultrasonicGun,
    kEquipmentId_FlameGun,
    kEquipmentId_AirGun,
    kEquipmentId_ResidentEvil,
}
