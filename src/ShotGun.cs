/*
 * A spread weapon that fires a fan of bullets 8° apart, centred on the aim angle. The pellet count
 * is set in InitWeapon. GunShot spawns each pellet from the pool, then starts the reload sequence
 * if the weapon uses reload time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TrueSync;

/// <summary>
/// 霰弹枪
/// </summary>
public class ShotGun : Weapon
{
	
	public override EquipmentIds currentWeaponId {
		get {
			return EquipmentIds.kEquipmentId_weaponShotgunsGun;
		}
	}
	
	public override ObjectType currentBulletType {
		get {
			return ObjectType.ShotgunsBullet;
		}
	}

	public override void InitWeapon(HumanoidWithGun holder) {
		base.InitWeapon(holder);

		// Set after base init, so it overrides whatever the base set; the count is 5 plus any
		// addition.
		bulletCountInOneShot = 5 + bulletCountInOneShotAddition;
	}

	public override bool GunShot(TSVector2 point, FP angleInRads, FP chargeRatio)
	{
		var target = MiddleGraphicsHolder.sharedHolder();

        bool isGoigRight = gunHolder.IsGoingRight;

		FP parsec = TSMath.Deg2Rad * 8;
		// The fan starts at the outer edge and steps inward. With 5 bullets facing right, maxAngle
		// is aim + 16°, giving +16, +8, 0, -8 and -16. Facing left, it starts at aim - 16° and
		// adds 8° per step.
		FP maxAngle = isGoigRight ? angleInRads + parsec* (FP)(bulletCountInOneShot - 1) / 2 : angleInRads - parsec* (FP)(bulletCountInOneShot - 1) / 2;
		for (int i = 0; i < bulletCountInOneShot; i++) {

			FP angle;
			if (isGoigRight) {
				angle = maxAngle - parsec * (FP)i;
			} else {
				angle = maxAngle + parsec * (FP)i;
			}


			Bullet bullet = ObjectSpawner.Instance.GetObjectByType<Bullet>(currentBulletType);
			target.addBatchNodeItem(bullet.gameObject, 6);
			bullet.Init(point, angle, chargeRatio, gunHolder);
		}

		// The reload starts only after the whole volley has been spawned.
		if (UseReloadTime()) {
			IEnumerator action = ReloadingSequence(weaponReloadTime);
			ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_RELOAD_SEQUENCE, action, null);
		}
		return true;
	}
}
