/*
 * Weapon that fires ManeuverDart objects, resetting its own local position to zero before each
 * shot.
 */
using UnityEngine;
using TrueSync;

public 	 class ManeuverDartLauncher : Weapon
{

	public override EquipmentIds currentWeaponId {
		get {
			return EquipmentIds.kEquipmentId_ManeuverDart;
		}
	}
	
	public override ObjectType currentBulletType {
		get {
			return ObjectType.ManeuverDart;
		}
	}

	public override bool GunShot(TSVector2 point, FP angleInRads, FP chargeRatio) {
        // The reset happens before base.GunShot, so the shot starts from the gun's reset position.
        ZCUtility.SetPosition(this, Vector2.zero);
        return base.GunShot(point, angleInRads, chargeRatio);
    }
}
