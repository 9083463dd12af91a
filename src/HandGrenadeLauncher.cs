/*
 * A weapon that launches BombChicken objects. Its trajectory line setup matches the grenade gun
 * except that the gravity is 6 stronger.
 */
using UnityEngine;

public 	 class HandGrenadeLauncher : Weapon
{
	
	public override EquipmentIds currentWeaponId {
		get {
			return EquipmentIds.kEquipmentId_BombChicken;
		}
	}
	
	public override ObjectType currentBulletType {
		get {
			return ObjectType.BombChicken;
		}
	}

	public override void InitWeapon(HumanoidWithGun holder) {
		base.InitWeapon(holder);
		
		// With a world gravity Y of -10, lineGravity becomes 10 + 6 = 16.
		lineGravity = -SceneSingletonRequireExisting<PhysicWorld>.Instance.World.Gravity.Y.AsFloat() + 6;
		lineSpeedStep = 0.16f;
		lineSpeedDecreaseRatioX = 1;
		lineSpeedDecreaseRatioY = 1;
	}
}
