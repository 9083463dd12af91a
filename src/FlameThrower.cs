/*
 * A flame weapon whose bullet is attached to the gun's flame part, so the flame moves with the
 * gun. The bullet is kept until GunShotOver removes it. No shot sound is played by the override
 * below.
 */
using TrueSync;
using UnityEngine;

/// <summary>
/// 火焰枪
/// </summary>
public class FlameThrower : Weapon {
    public override EquipmentIds currentWeaponId {
        get {
            return EquipmentIds.kEquipmentId_FlameGun;
        }
    }

    public override ObjectType currentBulletType {
        get {
            return ObjectType.FlameBullet;
        }
    }

    public Transform flameHolder; // 枪里面能发射出火焰来的部分。

    private Bullet Bbullet;   
    public override bool GunShot(TSVector2 point, FP angleInRads, FP chargeRatio) {
        var target = MiddleGraphicsHolder.sharedHolder();
        Bullet bullet = ObjectSpawner.Instance.GetObjectByType<Bullet>(currentBulletType);
        target.addBatchNodeItem(bullet.gameObject, 6);
        // After Init, the bullet is reparented under flameHolder and reset to zero local position,
        // zero rotation and unit scale, so it sits exactly at the nozzle.
        bullet.Init(point, angleInRads, chargeRatio, gunHolder);
        bullet.transform.SetParent(flameHolder);
        ZCUtility.SetPosition(bullet, Vector2.zero);
        ZCUtility.SetRotation(bullet, 0);
        ZCUtility.SetScale(bullet, 1);
        // Kept so that GunShotOver can remove this same bullet when firing ends.
        Bbullet = bullet;
        return true;
    }

    public override void GunShotOver()
    {
        base.GunShotOver();
        if (Bbullet)
        {
            Bbullet.RemoveBullet();
        }
    }

    protected override void playGunSound()
    {

    }
}
