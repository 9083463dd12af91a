/*
 * Weapon with its own equipment id whose shot reports success without spawning any bullet.
 */
using UnityEngine;
using TrueSync;

public 	 class ResidentEvilLauncher : Weapon
{

	public override EquipmentIds currentWeaponId {
		get {
			return EquipmentIds.kEquipmentId_ResidentEvil;
		}
	}

	public override bool GunShot(TSVector2 point, FP angleInRads, FP chargeRatio) {
			
			return true;
	}
}
