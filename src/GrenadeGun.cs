/*
 * A grenade weapon with fixed ids. After base setup, InitWeapon tunes the trajectory line values:
 * gravity taken from the physics world, a step of 0.16, and no speed decrease on either axis.
 */
using UnityEngine;

/// <summary>
/// 双管手雷炮
/// </summary>
public class GrenadeGun : Weapon {
    public override EquipmentIds currentWeaponId {
        get {
            return EquipmentIds.kEquipmentId_weaponGrenadeGun;
        }
    }

    public override ObjectType currentBulletType {
        get {
            return ObjectType.GrenadeBullet;
        }
    }

    public override void InitWeapon(HumanoidWithGun holder) {
        base.InitWeapon(holder);
        // Negating world gravity Y gives a positive value when gravity points down; for example, a
        // gravity Y of -10 gives 10.
        lineGravity = -SceneSingletonRequireExisting<PhysicWorld>.Instance.World.Gravity.Y.AsFloat();
        lineSpeedStep = 0.16f;
        lineSpeedDecreaseRatioX = 1;
        lineSpeedDecreaseRatioY = 1;
    }
}
