/*
 * Unity component that owns the player's current weapon and its bullet count. SwitchToWeapon
 * fetches a weapon of the matching type from ObjectSpawner, retires the old one, wires the new
 * one's fire event to the gun holder and raises _onWeaponChange. chekBulletNumber counts shots
 * down, and shootingFinished falls back to the harpoon gun once the count is used up; harpoon gun
 * shots do not reduce the count.
 */
using TrueSync;
using UnityEngine;

public class WeaponControl : MonoBehaviour {
  public Weapon weapon;
  public HumanoidWithGun gunHolder;
  protected string weaopnName;

  /// <summary>
  /// HideInInspector keeps these public fields out of the Unity inspector while leaving them
  /// settable from code.
  /// </summary>
  [HideInInspector]
  public Vector2 defaultPosition = Vector2.zero;
  [HideInInspector]
  public float defaultRotation = -15.0f;
  [HideInInspector]
  public bool shootingInProgress;
  [HideInInspector]
  public int totalWeaponAmmo;
  /// <summary>
  /// Set only by SwitchToWeapon and decremented by chekBulletNumber.
  /// </summary>
  public int bulletNumber { get; private set; }
  /// <summary>
  /// Accumulated by AddBulletNumberAddition and cleared at each weapon switch.
  /// </summary>
  protected int bulletNumberAddition;

  public delegate void onWeaponChange(EquipmentIds id);
  public event onWeaponChange _onWeaponChange;

  public delegate void onWeaponFire(int equipid);
  public event onWeaponFire _weaponFire;

#region gunAnimation
  protected Vector2 getCurrentLoadingAnimationPosition() {
    return Vector2.zero;
  }

  protected float getCurrentLoadingAnimationRotation() {
    return 0.0f;
  }

  protected void playGunSound(string fileName) {
  }

  protected void weaponSpecificShootAnimationAndSounds() {
  }

#endregion gunAnimation

  /// <summary>
  /// Raises _weaponFire with the id as an int; the null check skips the call when nobody has
  /// subscribed.
  /// </summary>
  public void weaponFired(EquipmentIds weaponId) {
    if (_weaponFire != null) {
      _weaponFire((int)weaponId);
    }
  }

  protected void sendWeaponLoadedEvent() {
  }

  protected void shootingPauseEnded() {
	}

  protected void shootingDelayFinished() {
  }

  protected void OnEnable() {
  }

  public Vector2 CurrentRightHandPositionToNode(Transform node) {
    return Vector2.zero;
  }

  public Vector2 CurrentLeftHandPositionToNode(Transform node) {
    return weapon.CurrentLeftHandPositionToNode(node);
  }

  public bool canShootOrReload() {
    return false;
  }

  public void shootingFinished() {
    // A count of zero or below triggers the switch, which gives the harpoon gun 0 bullets.
    if (bulletNumber <= 0 && weapon.currentWeaponId != EquipmentIds.kEquipmentId_weaponHarpoonGunV1) {
      SwitchToWeapon(EquipmentIds.kEquipmentId_weaponHarpoonGunV1, 0);
    }
  }

  public void chekBulletNumber(bool ismyself) {
    if (weapon.currentWeaponId != EquipmentIds.kEquipmentId_weaponHarpoonGunV1) {
      bulletNumber--;
    }
  }

  public void SwitchToWeapon(EquipmentIds weaponId, int bulletNumber) {
    Weapon t = null;
    // Any id without its own case, including unknown values, gets a harpoon gun.
    switch (weaponId) {
    case EquipmentIds.kEquipmentId_weaponHarpoonGunV1:
      t = ObjectSpawner.Instance.GetObjectByType<Weapon>(ObjectType.HarpoonGun);
      break;
    case EquipmentIds.kEquipmentId_weaponGrenadeGun:
      t = ObjectSpawner.Instance.GetObjectByType<Weapon>(ObjectType.GrenadeGun);
      break;
    case EquipmentIds.kEquipmentId_weaponShotgunsGun:
      t = ObjectSpawner.Instance.GetObjectByType<Weapon>(ObjectType.ShotGun);
      break;
    case EquipmentIds.kEquipmentId_ManeuverDart:
      t = ObjectSpawner.Instance.GetObjectByType<Weapon>(ObjectType.ManeuverDartLauncher);
      break;
    case EquipmentIds.kEquipmentId_LaserGun:
      t = ObjectSpawner.Instance.GetObjectByType<Weapon>(ObjectType.LaserGun);
      break;
    case EquipmentIds.kEquipmentId_FlameGun:
      t = ObjectSpawner.Instance.GetObjectByType<Weapon>(ObjectType.FlameThrower);
      break;
    case EquipmentIds.kEquipmentId_ResidentEvil:
      t = ObjectSpawner.Instance.GetObjectByType<Weapon>(ObjectType.ResidentEvilLauncher);
      break;
    case EquipmentIds.kEquipmentId_BombChicken:
      t = ObjectSpawner.Instance.GetObjectByType<Weapon>(ObjectType.HandGrenadeLauncher);
      break;
    default:
      t = ObjectSpawner.Instance.GetObjectByType<Weapon>(ObjectType.HarpoonGun);
      break;
    }

    // Cleared before the new weapon is set up and read again below, so only additions made through
    // AddBulletNumberAddition between these two points count: SwitchToWeapon(id, 10) with +2 added
    // in between sets 12.
    bulletNumberAddition = 0;

    // The old weapon is stopped and hidden before the field is overwritten, since this method can
    // no longer reach it afterwards.
    if (weapon != null) {
      gunHolder.PlaySwitchWeaponAnimation();
      weapon.GunShotOver();
      weapon.HideWeapon();
    }
    weapon = t;
    weapon.transform.parent = transform;
    weapon.InitWeapon(gunHolder);
    weapon.weaponFiredListener += gunHolder.GunFiredEventHandler;
    this.bulletNumber = bulletNumber + bulletNumberAddition;
    if (_onWeaponChange != null) {
      // Receives the requested id, even when the default case supplied a harpoon gun.
      _onWeaponChange(weaponId);  
    }
  }

  public float reloadDelayRatio() {
    return 0;
  }

  public void AddBulletNumberAddition(int numberAddition) {
    bulletNumberAddition += numberAddition;
  }
}
