/*
 * Weapon that only supplies its equipment id and bullet type; firing behaviour comes from the base
 * Weapon.
 */
using UnityEngine;

/// <summary>
/// 捕鲸枪
/// </summary>
public class HarpoonGun : Weapon {
    public override EquipmentIds currentWeaponId {
        get {
            return EquipmentIds.kEquipmentId_weaponHarpoonGunV1;
        }
    }

    public override ObjectType currentBulletType {
        get {
            return ObjectType.HarpoonBullet;
        }
    }
}
