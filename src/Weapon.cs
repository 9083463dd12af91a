/*
 * Base Unity component for a held gun: InitWeapon binds it to a HumanoidWithGun, resets its
 * transform, and derives charge and reload times from static weapon data keyed by currentWeaponId.
 * PullTrigger admits a shot only when canShoot is true and shootingInProgress,
 * shootingDelayRunning and shootingPauseRunning are false; it then sets those flags, plays the
 * shot effects, raises weaponFiredListener and schedules shootingDelayFinished by name. GunShot
 * spawns and initialises a bullet and, when a reload time is set, starts a tagged reload coroutine
 * that ends by calling back into the holder. HideWeapon undoes the visual state, stops that
 * coroutine, removes the holder's fired handler and hands the instance back to ObjectSpawner.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using TrueSync;

public class Weapon : MonoBehaviour
{
    /// <summary>
    /// Set in InitWeapon; HideWeapon, GunShot and ReloadingSequence use it, so they need InitWeapon
    /// to have run first.
    /// </summary>
    protected HumanoidWithGun gunHolder = null;
    public delegate void WeaponFiredEvent(EquipmentIds weaponId);
    /// <summary>
    /// Raised by WeaponFired with currentWeaponId on each successful trigger pull; HideWeapon
    /// removes the holder's handler from it.
    /// </summary>
    public event WeaponFiredEvent weaponFiredListener;
    public delegate void WeaponLoadedEvent(Weapon weapon);
    public event WeaponLoadedEvent weaponLoadedListener;

    [HeaderAttribute("GunSprite")]
    [TooltipAttribute("Set Null If Don't Have Bullet")]
    public GameObject gunObject;
    [TooltipAttribute("Set Null If Don't Have Bullet")]
    public GameObject bulletOnGunObject;
    public Transform gunFlame;

    public bool isChargingWeapon = false;
    public bool hasAutoaim = false;
    [HideInInspector]
    public float torsoKickBackTime = 0;
    [SerializeField]
    protected float defaultAimingAngle;
    public float maxTorsoKickBack;
    [HideInInspector]
    public float weaponKickBackAmount = 0f;
    [HideInInspector]
    public float weaponKickBackTime = 0f;
    [HideInInspector]
    public float shoulderKickBackAmount;

    [HideInInspector]
    public bool isWeaponPistolType = false;
    [HideInInspector]
    public bool hasGhostLine = false;
    [HideInInspector]
    public float ghostLineOffsetY = 0f;
    [HideInInspector]
    public float lineGravity;

    [HideInInspector]
    public float lineSpeedStep;
    [HideInInspector]
    public float lineSpeedDecreaseRatioX;
    [HideInInspector]
    public float lineSpeedDecreaseRatioY;
    [HideInInspector]
    public float lineSpeed;
    [HideInInspector]
    public bool canShoot;
    [HideInInspector]
    public bool loadingWeapon = false;

    [SerializeField]
    protected Transform ProcessImagePoint;
    //processImage show while charging
    protected Image chargeProcessImage;

    [HideInInspector]
    public bool shootingInProgress = false;
    [HideInInspector]
    public int totalWeaponAmmo = 0;
    [HideInInspector]
    public float turboRatio;
    [HideInInspector]
    public bool infiniteAmmo = false;
    [HideInInspector]
    public bool infiniteAmmoForEveryWeapon = false;
    [HideInInspector]
    public int bulletCountFromOneShot = 0;
    [HideInInspector]
    public int bulletCountFromCurrentShot = 0;

    [HideInInspector]
    public FP weaponKickBackForceRatio = FP.One;

    [HideInInspector]
    public int weaponChargeTime = 0;
    [HideInInspector]
    public int weaponChargeTimeMax = 0;
    /// <summary>
    /// Subtracted from the charge time in InitWeapon along with weaponChargeReducePercent; both
    /// must be set before InitWeapon to take effect.
    /// </summary>
    protected int weaponChargeReduce = 0;

    /// <summary>
    /// Reload time in the same units as the static data's Finished value, set by InitWeapon; a
    /// value of zero or below turns reload off in GunShot.
    /// </summary>
    protected int weaponReloadTime = 0;
    protected int weaponReloadTimeReduce = 0;
    protected FP weaponChargeReducePercent = FP.Zero;
    protected FP weaponReloadTimeReducePercent = FP.Zero;

    [SerializeField]
    [FMODUnity.EventRef]
    protected string shotSound = null;
    
    protected int bulletCountInOneShot;
    protected int bulletCountInOneShotAddition = 0;
    
    protected Vector2 leftHandPositionWithOneHandedWeapon = Vector2.zero;

    /// <summary>
    /// Delay before canShoot can return after a trigger pull, scaled by turboRatio in PullTrigger.
    /// </summary>
    protected FP weaponShootDelay = FP.Zero;
    protected FP weaponSingleBulletShootDelay = FP.Zero;

    public List<SpriteRenderer> gunSprites = new List<SpriteRenderer>();

    protected float _loadingAnimationWeaponPositionX;
    protected float _loadingAnimationWeaponPositionY;
    protected float _loadingAnimationLeftHandPositionX;
    protected float _loadingAnimationLeftHandPositionY;
    protected float _loadingAnimationRightHandPositionX;
    protected float _loadingAnimationRightHandPositionY;

    [HideInInspector]
    public Vector2 rightHandPosition = Vector2.zero;
    [HideInInspector]
    public Vector2 leftHandPosition = Vector2.zero;
    public Vector2 aimPosition = Vector2.zero;
    public Vector2 aimRightHandPosition = Vector2.zero;
    public Vector2 aimLeftHandPosition = Vector2.zero;
    public Vector2 BarrelPoint = Vector2.zero;
    /// <summary>
    /// Fixed-point copy of BarrelPoint taken in InitWeapon; later edits to BarrelPoint reach
    /// GetBarrelPositionToNode only after the next InitWeapon.
    /// </summary>
    TSVector2 barrelPoint = TSVector2.Zero;

    /// <summary>
    /// PullTrigger needs all three of these false, together with canShoot true and
    /// shootingInProgress false.
    /// </summary>
    protected bool shootingDelayRunning = false;
    protected bool shootingPauseRunning = false;
    protected bool turboShot = false;

    /// <summary>
    /// Base getters return the serialized defaults below; subclasses can override them, and the
    /// hand-position helpers read them through these properties.
    /// </summary>
    public virtual Vector2 DefaultPosition 
    {
        get
        {
            return defaultPosition;
        }
    }

    public virtual float DefaultRotation
    {
        get 
        {
            return defaultRotation;
        }
    }

    public virtual Vector2 DefaultRightHandPosition 
    {
        get
        {
            return defaultRightHandPosition;
        }
    }

    public virtual Vector2 DefaultLeftHandPosition
    {
        get
        {
            return defaultLeftHandPosition;
        }
    }

    #region Weapon parameters loaded in editor

    [SerializeField]
    protected Vector2 defaultPosition = Vector2.zero;

    [SerializeField]
    protected float defaultRotation = -15f;

    [SerializeField]
    protected Vector2 defaultRightHandPosition = Vector2.zero;

    [SerializeField]
    protected Vector2 defaultLeftHandPosition = Vector2.zero;

    #endregion

    //sub weapon class have their own data
    [HideInInspector]
    public virtual EquipmentIds currentWeaponId 
    {
        // InitWeapon and GetAttackDamage look up static weapon data by this id, so the base class
        // looks up the noWeapon entry.
        get
        {
            return EquipmentIds.kEquipmentId_noWeapon;
        }
    }

    [HideInInspector]
    public virtual ObjectType currentBulletType 
    {
        get
        {
            return ObjectType.HarpoonBullet;
        }
    }

    protected virtual void ResetTransform()
    {
        ZCUtility.SetScale(this, 1);
        ZCUtility.SetRotation(this, 0);
        ZCUtility.SetPosition(this, Vector2.zero);
    }

    public virtual void InitWeapon(HumanoidWithGun holder)
    {
        gunHolder = holder;

        ResetTransform();

        if (gunObject != null)
            gunObject.SetActive(true);
        if (bulletOnGunObject != null)
            bulletOnGunObject.SetActive(true);
        barrelPoint = new TSVector2(BarrelPoint.x, BarrelPoint.y);

        shootingInProgress = false;

        weaponChargeTime = 0;
        // Only charging weapons fetch the shared progress image, and every use of it below checks
        // isChargingWeapon first.
        if (isChargingWeapon)
        {
            chargeProcessImage = GameLayer.Instance._controls.ProcessImage;
        }

        WeaponData wd = StaticData.GetWeaponData(currentWeaponId);
        // Example: CastTime 100, reduce percent 0.2 and flat reduce 5 give 100 * 0.8 = 80, minus
        // 5, so 75.
        weaponChargeTimeMax = ((FP)wd.CastTime * (FP.One - weaponChargeReducePercent)).AsInt() - weaponChargeReduce;
        // Charge reductions are zeroed after weaponChargeTimeMax is computed. Reload reductions
        // are kept.
        weaponChargeReduce = 0;
        weaponChargeReducePercent = FP.Zero;

        // Same formula for reload: Finished 60 with percent 0.5 and flat 10 gives 30 - 10 = 20.
        weaponReloadTime = ((FP)wd.Finished * (FP.One - weaponReloadTimeReducePercent)).AsInt() - weaponReloadTimeReduce;
        
        canShoot = true;
    }

    public void setMaterial(Material material)
    {
        for (int i = 0; i < gunSprites.Count; i++)
        {
            SpriteRenderer sprite = gunSprites[i];
            sprite.sharedMaterial = material;
        }
    }

    public void ResetMaterial(Material normalMaterial)
    {
        for (int i = 0; i < gunSprites.Count; i++)
        {
            SpriteRenderer sprite = gunSprites[i];
            sprite.sharedMaterial = normalMaterial;
        }
    }

    public void MaterialDisappear(Material disppearMaterial)
    {
        for (int i = 0; i < gunSprites.Count; i++)
        {
            SpriteRenderer sprite = gunSprites[i];
            sprite.sharedMaterial = disppearMaterial;
        }
    }

    public virtual Vector2 getCurrentLoadingAnimationPosition()
    {
        return Vector2.zero;
    }

    public virtual float getCurrentLoadingAnimationRotation()
    {
        return 0f;
    }

    protected virtual void playGunSound()
    {
        SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(shotSound, transform.position);
    }

    /// <summary>
    /// Called by WeaponFired on every successful trigger pull; it turns on the muzzle flame and
    /// hides the loaded-bullet object, which shootingFinished shows again.
    /// </summary>
    protected virtual void weaponSpecificShootAnimationAndSounds()
    {
        if (gunFlame != null)
            gunFlame.gameObject.SetActive(true);
        playGunSound();
        if (bulletOnGunObject != null)
            bulletOnGunObject.SetActive(false);
    }

    protected void SendWeaponLoadedEvent()
    {
        if (null != weaponLoadedListener)
        {
            weaponLoadedListener(this);
        }
    }

    protected void shootingPauseEnded()
    {

    }

    /// <summary>
    /// PullTrigger names this method in a string passed to CoroutineUtility.Invoke, so that string
    /// and this name must match; canShoot stays false while a shooting pause is running.
    /// </summary>
    protected void shootingDelayFinished()
    {
        shootingDelayRunning = false;
        if (!shootingPauseRunning)
        {
            canShoot = true;
        }
    }

    public Vector2 CurrentRightHandPositionToNode(Transform node)
    {
        // The right hand always includes the loading animation offset, while the left hand below
        // adds it only while loadingWeapon is true.
        Vector2 point = ZCUtility.ConvertToWorldSpace(transform, DefaultRightHandPosition + new Vector2(_loadingAnimationRightHandPositionX, _loadingAnimationRightHandPositionY));
        point = ZCUtility.ConvertToNodeSpace(node, point);
        return point;
    }

    public Vector2 CurrentLeftHandPositionToNode(Transform node)
    {
        Vector2 point;
        if (!loadingWeapon)
        {
            point = ZCUtility.ConvertToWorldSpace(transform, DefaultLeftHandPosition);
        }
        else
        {
            point = ZCUtility.ConvertToWorldSpace(transform, DefaultLeftHandPosition + new Vector2(_loadingAnimationLeftHandPositionX, _loadingAnimationLeftHandPositionY));
        }
        point = ZCUtility.ConvertToNodeSpace(node, point);
        return point;
    }

    public virtual void HideWeapon()
    {
        if (gunObject != null)
            gunObject.SetActive(false);

        if (bulletOnGunObject != null)
            bulletOnGunObject.SetActive(false);
        if (isChargingWeapon)
            chargeProcessImage.gameObject.SetActive(false);
        // Stopping the tagged reload action keeps ReloadingSequence from calling
        // enableShootingAndChangingWeapon after the weapon is hidden.
        ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_RELOAD_SEQUENCE);
        weaponFiredListener -= gunHolder.GunFiredEventHandler;
        Weapon thisInstance = this;
        ObjectSpawner.Instance.Return<Weapon>(ref thisInstance, true);
    }

    protected virtual void ShowChargeProcessImage(float chargeRatio)
    {
        if (!isChargingWeapon)
            return;

        chargeProcessImage.gameObject.SetActive(true);
        chargeProcessImage.fillAmount = chargeRatio;
        // The image lives in screen space, so the world position of ProcessImagePoint is projected
        // through Camera.main each time it is shown.
        chargeProcessImage.transform.position = Camera.main.WorldToScreenPoint(ProcessImagePoint.position);
    }

    protected virtual void HideChargeProcessEfect()
    {
        
    }

    protected virtual void ShowChargeProcessEffect(float chargeRatio)
    {
        
    }

    protected virtual void HideChargeProcessImage()
    {
        if (!isChargingWeapon)
            return;

        chargeProcessImage.gameObject.SetActive(false);
    }

    public virtual void CharingWeapon(bool Isself, bool touch, FP chargeRatio)
    {
        // FP.EN5 is a tiny threshold: ratios below it, or any charge while a shot is in progress,
        // hide the visuals; Isself only gates the screen image, while the effect hooks run either
        // way.
        if(chargeRatio < FP.EN5 || shootingInProgress)
        {
            if (Isself)
                HideChargeProcessImage();
            HideChargeProcessEfect();
        }
        else
        {
            ShowChargeProcessEffect(chargeRatio.AsFloat());
            if (Isself)
                ShowChargeProcessImage(chargeRatio.AsFloat());
        }
    }

    public bool CanShootOrReload()
    {
        // Adds the reload check to PullTrigger's own conditions; the base ReloadDelayRatio is
        // always 0, so only subclasses can make reload block here.
        return (canShoot && !shootingPauseRunning && !shootingInProgress && !shootingDelayRunning && ReloadDelayRatio() == 0);
    }

    public virtual float ReloadDelayRatio()
    {
        return 0;
    }

    /// <summary>
    /// Clears shootingInProgress, one of the conditions PullTrigger waits on after a shot; the
    /// delay flag and canShoot are restored in shootingDelayFinished.
    /// </summary>
    public virtual void shootingFinished()
    {
        shootingInProgress = false;

        if (bulletOnGunObject != null)
            bulletOnGunObject.SetActive(true);
    }

    public virtual void GunShotOver()
    {
        weaponChargeTime = 0;
    }

    public virtual bool GunShot(TSVector2 point, FP angleInRads, FP chargeRatio)
    {        
        MiddleGraphicsHolder mgh = MiddleGraphicsHolder.sharedHolder();
        Bullet bullet = ObjectSpawner.Instance.GetObjectByType<Bullet>(currentBulletType);
        mgh.addBatchNodeItem(bullet.gameObject, 6);
        bullet.Init(point, angleInRads, chargeRatio, gunHolder);

        // Starts the countdown from weaponReloadTime under the reload tag, which HideWeapon uses
        // to stop it.
        if(UseReloadTime())
        {
            System.Collections.IEnumerator reloadAction = ReloadingSequence(weaponReloadTime);
            ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_RELOAD_SEQUENCE, reloadAction, null);
        }
        return true;
    }

    public WeaponState PullTrigger(bool turboMode = false)
    {
        if (canShoot && !shootingInProgress && !shootingDelayRunning && !shootingPauseRunning)
        {
            // Reports an empty clip only when infiniteAmmo is set, infiniteAmmoForEveryWeapon is
            // not, and totalWeaponAmmo is 0 or less; no flags change in that case.
            if(infiniteAmmo && (!infiniteAmmoForEveryWeapon) && (totalWeaponAmmo <= 0))
            {
                return WeaponState.WEAPON_STATUS_EMPTY_CLIP;
            }

            turboShot = turboMode;
            // turboRatio shortens the shot delay: with weaponShootDelay 1, turbo schedules
            // shootingDelayFinished after 0.6 instead of 1.
            if(turboShot)
                turboRatio = 0.6f;
            else
                turboRatio = 1f;

            // The flags are set before WeaponFired runs, so any listener that checks
            // CanShootOrReload during the event sees the weapon as busy.
            shootingDelayRunning = true;
            shootingInProgress = true;
            canShoot = false;
            bulletCountFromCurrentShot = 0;
            WeaponFired();
            CoroutineUtility.Invoke(true, this, "shootingDelayFinished", (weaponShootDelay * turboRatio).AsFloat());
            return WeaponState.WEAPON_STATUS_SHOOTING_SUCCESSFUL;
        }
        else
        {
            return WeaponState.WEAPON_STATUS_SHOOTING_NOT_FINISHED;
        }
    }

    public void WeaponFired()
    {
        weaponSpecificShootAnimationAndSounds();

        if(null != weaponFiredListener)
        {
            weaponFiredListener(currentWeaponId);
        }
    }

    public virtual TSVector2 GetBarrelPositionToNode()
    {
        return barrelPoint;
    }

    public virtual FP GetWeaponDefauatAngle()
    {
        return defaultAimingAngle;
    }

    protected IEnumerator ReloadingSequence(int reloadTime)
    {
        // Each frame subtracts FPSManager.sharedManager.LFPSRatioTS; for example, reloadTime 60
        // with a ratio of 2 ends after 30 yields, and only then is gunHolder called back.
        while (reloadTime > 0)
        {
            reloadTime -= FPSManager.sharedManager.LFPSRatioTS;
            yield return null;
        }
        gunHolder.enableShootingAndChangingWeapon();
    }

    public virtual FP GetAttackRange()
    {
        return 14;
    }
    public virtual int GetAttackDamage()
    {
        var weaponData = StaticData.GetWeaponData(currentWeaponId);
        // Half of AttackAdd is rounded and added: Attack 10 with AttackAdd 6 gives 10 + 3 = 13.
        int add = TSMath.Round((FP)(weaponData.AttackAdd * 0.5)).AsInt();
        int damage = weaponData.Attack + add;
        return damage;
    }

    public bool UseReloadTime()
    {
        // False when the reductions in InitWeapon bring the reload time to 0 or below, so GunShot
        // then starts no reload sequence.
        return (weaponReloadTime > 0);
    }
}
