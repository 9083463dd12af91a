/*
 * A laser weapon that adds a charge sound and two charge lights on top of the base Weapon.
 * CharingWeapon starts the looping sound once the charge rises above a near-zero threshold, and
 * stops it with fade-out when the charge drops or a shot begins. The charge effect hooks choose
 * which light shows, and InitWeapon, HideChargeProcessEfect and GunShotOver turn both lights off.
 */
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using TrueSync;

// 激光枪
public class LaserGun : Weapon {
    public GameObject LaserGunLight;
    public GameObject LaserLightLoop;

    public override EquipmentIds currentWeaponId {
        get {
            return EquipmentIds.kEquipmentId_LaserGun; 
        }
    }

    public override ObjectType currentBulletType {
        get {
            return ObjectType.LaserBullet; 
        }
    }

    [SerializeField]
    [EventRef]
    string chargeSoundPath;
    EventInstance chargeSoundInstance;

    /// <summary>
    /// Tracks whether start has been called, so the sound is started or stopped once per change and
    /// not on every charge update.
    /// </summary>
    bool playingChargeSound = false;

    public override void InitWeapon(HumanoidWithGun holder) {
        LaserGunLight.SetActive(false);
        LaserLightLoop.SetActive(false);

        // The sound instance is created once and reused; each init stops it immediately, so a
        // re-initialised weapon never carries an old charge sound.
        if (null == chargeSoundInstance) {
            chargeSoundInstance = SoundManager<GameSoundManager>.Instance.CreateInstance(chargeSoundPath);
        }
        playingChargeSound = false;
        chargeSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        base.InitWeapon(holder);
    }

    public override void CharingWeapon(bool Isself, bool touch, FP chargeRatio) {
        base.CharingWeapon(Isself, touch, chargeRatio);

        // A charge below FP.EN5, or a shot in progress, counts as not charging.
        if (chargeRatio < FP.EN5 || shootingInProgress) {
            if (playingChargeSound) {
                chargeSoundInstance.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                playingChargeSound = false;
            }
        } else {
            if (!playingChargeSound) {
                playingChargeSound = true;
                chargeSoundInstance.start();

                // Attaching the instance to this transform makes the sound follow the gun.
                RuntimeManager.AttachInstanceToGameObject(chargeSoundInstance, transform);
            }
        }
    }

    protected override void ShowChargeProcessEffect(float chargeRatio) {
        // At full charge only the loop light shows; below full, only the plain gun light shows.
        if (chargeRatio >= 1f) {
            LaserGunLight.SetActive(false);
            LaserLightLoop.SetActive(true);
        } else {
            LaserLightLoop.SetActive(false);
            LaserGunLight.SetActive(true);
        }
    }

    protected override void HideChargeProcessEfect() {
        LaserGunLight.SetActive(false);
        LaserLightLoop.SetActive(false);
    }

    public override void GunShotOver()
    {
        base.GunShotOver();

        LaserGunLight.SetActive(false);
        LaserLightLoop.SetActive(false);
    }
}
