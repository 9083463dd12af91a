/*
 * Runs one controllable player character on top of HumanoidWithGun: movement, the jetpack, weapon
 * charging and firing, face expressions, death and revive, zombie and snake transformations, and
 * visibility inside haystacks. PreUpdate reads PlayerControl to set facing, fire, use items, jump
 * and apply movement force, and calls CheckJetpack to manage fuel and lift. The update override
 * runs the base update and then PlayerTick, which handles deferred death, the stun countdown, gun
 * angle, charge time, the aim preview, buffs, the jetpack flame and UI accessories. HumanoidDie
 * only flags needToDie, so Dead runs on the next PlayerTick, and Revice runs after five seconds.
 * rocketFlyTime is fuel already used; the rocket, the charging steps, the jetpack bar and the
 * flame scale all read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TrueSync;

/// <summary>
/// Awake fetches PlayerControl with GetComponent and never checks the result, so this attribute
/// keeps that component present on the same GameObject.
/// </summary>
[RequireComponent(typeof(PlayerControl))]
public class Player : HumanoidWithGun
{
    #region delegate
    /// <summary>
    /// Dead raises _onPlayerDie with PlayerID as the player's final step of dying, after input has
    /// been disabled.
    /// </summary>
    public delegate void onPlayerDie(int playerid);
    public static event onPlayerDie _onPlayerDie;
    public delegate void onPlayerRevive(int playerid);
    #endregion

    #region fields
    /// <summary>
    /// HumanoidDie sets this, and the next PlayerTick calls Dead and clears it. Death is therefore
    /// finished one tick later, at the start of the following tick. Init also clears it.
    /// </summary>
    private bool needToDie = false;
    private PlayerControl control;
    public PlayerControl Control
    {
        get { return control; }
    }

    /// <summary>
    /// This splits each tick's move force: this share, times ratioForApplyForce, goes through
    /// ApplyForce, and the rest, times ratioForMoveRatioToForce, goes straight into the velocity
    /// through AddSpeed.
    /// </summary>
    protected FP ratioForSpeedMixture = (FP)0.85f;
    protected float ratioForMoveRatioToForce = 6;
    protected float ratioForApplyForce = 32;

    /// <summary>
    /// Multiplies the raw stick ratio before any other scaling in PreUpdate. At 1 the move force
    /// equals the input.
    /// </summary>
    protected float timeStepDifferenceRatio = 1f;
    /// <summary>
    /// PreUpdate reloads this from StaticData.PlayerDataInfo.Speed every tick, so the value set
    /// here is only a default. It scales the force when the input points against the current
    /// horizontal velocity.
    /// </summary>
    protected float ratioRunningOtherDirection = 1f;
    /// <summary>
    /// Blends how far the stick affects the speed cap. At 1 the cap is MaxSpeed times |moveRatio|;
    /// at 0 the cap is MaxSpeed whatever the input.
    /// </summary>
    protected FP moveRatioFromControls = FP.One;
    /// <summary>
    /// Both air multipliers can apply in the same tick. A jumped player who is also in the air gets
    /// 0.4 * 0.7 = 0.28 of the ground force.
    /// </summary>
    protected FP accelerationRatioWhenJumpping = (FP)0.4f;
    protected FP accelerationRatioWhenOnAir = (FP)0.7f;

    public string Name
    {
        get;
        set;
    }

    public PlayerKillData playKillData
    {
        get;
        set;
    }
    #endregion

    #region jetpack
    /// <summary>
    /// A jump is accepted only while this is 0 or below. Each PreUpdate lowers it by LFPSRatio
    /// while it is positive.
    /// </summary>
    protected float delayForJumping = 0f;
    protected int delayPowerAfterJetpackUse = 0;

    /// <summary>
    /// Ramp counter for the jetpack start. CheckJetpack raises it by LFPSRatioTS while jump is held
    /// in the air, caps it at 6, and starts the rocket once it passes 5. Otherwise it drains at
    /// twice the rate, and StopRocket is called when it would go below 0. With a step of 1, holding
    /// jump takes 6 ticks to light the rocket.
    /// </summary>
    protected int rocketStartDelay = 0;
    /// <summary>
    /// Feeds rocketSpeedRatio = 1 + rocketSpeedDelay / rocketSpeedDelayMax *
    /// speedIncreaseFromRocket. At 0 the ratio is 1, and at 20 it is 1 + 1 * 0.5 = 1.5. It decays
    /// by LFPSRatioTS each tick the rocket is off, floored at 0.
    /// </summary>
    protected int rocketSpeedDelay = 0;
    protected int rocketSpeedDelayMax = 20;
    /// <summary>
    /// When true, a stunned player is pushed up, has velocity damped by 0.9 per tick, and shows a
    /// growing jetpack flame in PlayerTick.
    /// </summary>
    protected bool useRoofTopJetpack = false;

    protected FP speedIncreaseFromRocket = (FP)0.5f;
    /// <summary>
    /// Multiplies PlayerDataInfo.PackMaxSpeed to give the rocket's cap on upward velocity in
    /// CheckJetpack.
    /// </summary>
    public FP speedRatioFormRocket = (FP)1f;

    /// <summary>
    /// Cleared when rocketFlyTime reaches PackageTime, which makes CheckJetpack drain the start
    /// delay and stop the rocket. JetpackCharging sets it again once more than 5 units of fuel are
    /// back.
    /// </summary>
    protected bool rocketHasFuel = true;
    /// <summary>
    /// Used only to scale the flame: scale factor = 0.5 + (1 - rocketFlyTime / jetpackFuel) * 0.5.
    /// At rocketFlyTime 0 that is 1, and at 60 it is 0.5. The jetpack bar divides by
    /// PlayerDataInfo.PackageTime instead.
    /// </summary>
    public float jetpackFuel = 60f;
    /// <summary>
    /// Fuel already used, not fuel left. It grows by LFPSRatioTS per rocket tick, shrinks by
    /// jetpackChargingAddition per charging tick, and is floored at 0.
    /// </summary>
    protected FP rocketFlyTime = (FP)0;

    /// <summary>
    /// False from the moment the fuel runs out until charging brings rocketFlyTime back to zero.
    /// Partial use alone does not clear it.
    /// </summary>
    public bool RocketFillUp { get { return rocketFillUp; } }
    protected bool rocketFillUp = true;

    /// <summary>
    /// Amount of used fuel removed per charging tick. With a PackageTime of 60, an empty tank needs
    /// 19 ticks to refill, because 18 steps remove only 59.94.
    /// </summary>
    protected FP jetpackChargingAddition = (FP)3.33f;
    
    protected bool isRocketOn = false;
    /// <summary>
    /// The setter fires the Animator triggers and shows the bar only on an actual change of state,
    /// so repeated writes of the same value do nothing but store it. The bar is hidden elsewhere:
    /// on a full recharge, death, or the zombie change.
    /// </summary>
    protected bool IsRocketOn
    {
        get
        {
            return isRocketOn;
        }
        set
        {
            if(isRocketOn != value)
            {
                if(value)
                {
                    jetpackFalemAnimator.SetTrigger("ActiveJetpack");
                    //add bar
                    if (jetpackBarController != null)
                    {
                        jetpackBarController.ShowJetpackBar(value);
                    }
                }
                else
                {
                    jetpackFalemAnimator.SetTrigger("StopJetpack");
                }
            }
            isRocketOn = value;
        }
    }

    /// <summary>
    /// Jetpack recharge runs as a small state machine. Landing after any flight sets
    /// isJetpackChargeCooldown. JetpackChargeCoolDown counts jetpackCoolDownCount up to
    /// PackChargeCoolDownFrame and then switches to isJetpackCharging. JetpackCharging refills
    /// until rocketFlyTime is 0. StartRocket, and every rocket tick, clear both flags.
    /// </summary>
    protected bool isJetpackChargeCooldown = false;
    protected int jetpackCoolDownCount = 0;
    protected bool isJetpackCharging = false;
    protected int jetpackChargeCount = 0;
    #endregion

    /// <summary>
    /// Read and write it through currentBuff, which handles ending, resetting and starting.
    /// BuffUpdete and the death and zombie paths clear it directly after calling onBuffEnd.
    /// </summary>
    private Buff _currentBuff = null;
    [SerializeField]
    protected MutiSpriteRenderer buffIndicator;

    /// <summary>
    /// Created on demand by ShowSuckBat, at most one at a time, and destroyed and nulled by
    /// HideSuckBat.
    /// </summary>
    private AnimationSprite suckbat;

    public bool isDeathLess = false;

    //跟Player图像相关的public变量
    #region Player Property
    public bool insideBush = false;
    /// <summary>
    /// Optional. Every use in this class checks it for null first.
    /// </summary>
    public JetpackBarController jetpackBarController;
    /// <summary>
    /// Taken from jetpackFlame in AddJetPack. The IsRocketOn setter fires its triggers.
    /// </summary>
    protected Animator jetpackFalemAnimator;
    /// <summary>
    /// Flame size factor, kept in 0..1. UpdateRocketAnimation moves it by 0.1 per tick, and the
    /// stunned rooftop case adds 0.2 per tick.
    /// </summary>
    protected float jetpackFlameAnimationScale = 0f;

    [SerializeField]
    public Transform alienAntennaBallRight;
    [SerializeField]
    public Transform alienAntennaBallLeft;
    [SerializeField]
    public Transform alienAntennaLineRight;
    [SerializeField]
    public Transform alienAntennaLineLeft;
    [SerializeField]
    public Transform alienGunBelt;
    [SerializeField]
    public Transform jetpack;
    [SerializeField]
    public Transform jetpackFlame;
    /// <summary>
    /// Spring state for the alien antennas. The speed fields carry velocity between ticks, and the
    /// default positions, read in Init, are the rest points.
    /// </summary>
    protected Vector2 robotAntennaBallDefaultPosition = Vector2.zero;
    protected Vector2 robotAntennaBallSpeed = Vector2.zero;
    protected Vector2 alienAntennaBallLeftSpeed = Vector2.zero;
    protected Vector2 alienAntennaBallLeftDefaultPosition = Vector2.zero;
    protected Vector2 alienAntennaBallRightSpeed = Vector2.zero;
    protected Vector2 alienAntennaBallRightDefaultPosition = Vector2.zero;

    /// <summary>
    /// PlayerTick shifts the current angle into _oldRealWeaponAngle before storing the new one, and
    /// PreUpdate aims with the old value. A value of -1 means no aim, for example while stunned or
    /// reloading.
    /// </summary>
    private float _oldRealWeaponAngle;
    private float _realWeaponAngle;

    #region face gameobject
    /// <summary>
    /// Every body material swap, colour change and dark-sprite change works on exactly these
    /// renderers.
    /// </summary>
    public SpriteRenderer[] bodySprites;

    /// <summary>
    /// Filled only by GetAllBodySpriteMaterials.
    /// </summary>
    protected Material[] bodySpriteMaterials;
    /// <summary>
    /// Init replaces both materials with new copies, so the shader parameters set by
    /// MaterialDisappear change only this player's copy and not the asset other players use.
    /// </summary>
    public Material normalMaterial;
    public Material disapearMaterial;

    /// <summary>
    /// Identifies this player to _onPlayerDie listeners.
    /// </summary>
    public int PlayerID;

    public GameObject playerFaceNormal;
    public GameObject playerFaceRunning;
    public GameObject playerFaceShooting;
    public GameObject playerFaceSmiling;
    public GameObject playerFaceSuccess1;
    public GameObject playerFaceSuccess2;
    public GameObject playerFaceFail1;
    public GameObject playerFaceFail2;
    public GameObject playerFaceStunned;
    public GameObject playerFaceGetWeapon;
    public GameObject playerFaceGetHit;
    public GameObject playerFaceDie;
    /// <summary>
    /// MakeFace ignores a request for the face already showing, and ignores any request while the
    /// stunned face is up. finishedMakingFace sets it back to normal when the timed face ends.
    /// </summary>
    private FaceTypes currentFaceType = FaceTypes.kFaceType_normal;
    #endregion

    #region sound path
    [SerializeField, FMODUnity.EventRef]
    private string jetPackSoundPath;
    [SerializeField, FMODUnity.EventRef]
    private string jetPackStopSoundPath;
    [SerializeField, FMODUnity.EventRef]
    private string playerStunnedSoundPath;
    [SerializeField, FMODUnity.EventRef]
    private string zombieChangeSoundPath;
    [SerializeField, FMODUnity.EventRef]
    private string zombieHitSoundPath;
    /// <summary>
    /// Each footstep array is indexed 0 for the left foot and 1 for the right foot, so each needs
    /// at least two entries.
    /// </summary>
    [SerializeField, FMODUnity.EventRef]
    private string[] moveGroundSoundPath;
    [SerializeField, FMODUnity.EventRef]
    private string[] moveMetalSoundPath;
    [SerializeField, FMODUnity.EventRef]
    private string[] moveRockSoundPath;
    [SerializeField, FMODUnity.EventRef]
    private string[] moveWoodSoundPath;
    #endregion
    /// <summary>
    /// Created lazily on the first StartRocket and reused after that. It is attached to this
    /// transform every time it starts.
    /// </summary>
    private FMOD.Studio.EventInstance jetPackSoundInstance;

    /// <summary>
    /// Stops a second TurnPlayerToDark from saving the dark sprites as the originals.
    /// TurnPlayerFromDarkToNormal clears it.
    /// </summary>
    protected bool isTurnningDark = false;
    #endregion

    #region transformation props
    public bool IStransformation = false;

    /// <summary>
    /// The Deformation added to the snake that transformation spawns. transformationBack destroys
    /// its GameObject.
    /// </summary>
    private Deformation transformationitem;
    #endregion

    #region resident evil props
    public bool ISResidentEvil = false;
    /// <summary>
    /// Health and maximum health saved when the player becomes a zombie, and written back by
    /// ResidentEvilBack if the player is still alive.
    /// </summary>
    public int originPlayerHealthMax = 0;
    public int originPlayerHealth = 0;
    /// <summary>
    /// When true, HumanoidDie still flags needToDie but returns before the death face, the
    /// particles, the material fade and the scheduled revive.
    /// </summary>
    [HideInInspector]
    public bool WaitBoomDead = false;

    public Vector2 _healthBarTargetPosition = Vector2.zero;

    /// <summary>
    /// Non-null only while the player is a zombie. PreUpdate, PostUpdate, shooting, double jump and
    /// stun are forwarded to it.
    /// </summary>
    private Zombie ResidentEvilZombie;
    #endregion

    #region health bar
    /// <summary>
    /// Pixel offsets above the physics body for the health bar and the item indicator.
    /// </summary>
    private float _healthBarOffsetY = 75f;
    private float _itemChangeBarOffsetY = 95f;
    #endregion

    #region visible && vis_detection
    /// <summary>
    /// -1 means not inside a haystack. Otherwise it holds the gid used to find players sharing the
    /// same haystack.
    /// </summary>
    public int HaystackGid = -1;
    [HideInInspector]
    public Dictionary<string, GameObject> EffectObjDic = new Dictionary<string, GameObject>();

    public bool Invisible;
    public PlayerAIControl AIControl;

    private bool showEffect = true;

    /// <summary>
    /// Body position stored at the start of a zombie change in either direction. It is written back
    /// when the 0.3-second transition finishes, so the player appears where the change began.
    /// </summary>
    public TSVector2 ResidentEvilPos = TSVector2.Zero;

    public bool IsRobot = false;
    #endregion

    #region hitted Effect

    /// <summary>
    /// While non-null, LightningPlayer does nothing, so a second laser hit does not stack another
    /// effect.
    /// </summary>
    public LaserAttackedEffect ByLaserAttackedEffect = null;
    #endregion
    #region

    /// <summary>
    /// Init copies this list into PartToSpriteDic, keyed by body part. If a part appears twice, the
    /// first entry wins.
    /// </summary>
    public List<PartToSpritePair> partToSpriteList = new List<PartToSpritePair>();

    /// <summary>
    /// Static, so it is shared by every Player. Only the local player's Enter and LeaveHaystack
    /// write it.
    /// </summary>
    public static int myselfHaystackGid = -1;

    /// <summary>
    /// Each entry names a body part and the dark sprite to put on its renderer. playerToOriginList
    /// stores the sprites that were replaced, so they can be put back.
    /// </summary>
    public List<PartToSprite> playerToDarkList = new List<PartToSprite>();
    protected List<PartToSprite> playerToOriginList = new List<PartToSprite>();

    protected Dictionary<int, SpriteRenderer> PartToSpriteDic = new Dictionary<int, SpriteRenderer>();
    #endregion

    /// <summary>
    /// Does nothing while dead. If a buff of the same buffType is already active, the old object
    /// stays and gets onBuffReset with the new one, so its state carries on. Otherwise the old
    /// buff, if any, gets onBuffEnd, and a non-null new buff gets this player as Owner and then
    /// onBuffStart. Setting null just ends the current buff.
    /// </summary>
    public Buff currentBuff
    {
        get { return _currentBuff; }
        set
        {
            if (IsDead)
            {
                return;
            }
            if (_currentBuff != null)
            {
                if (value != null && _currentBuff.buffType == value.buffType)
                { // overide buff
                    _currentBuff.onBuffReset(value);
                    return;
                }
                else
                {
                    _currentBuff.onBuffEnd();
                }
            }
            _currentBuff = value;
            if (_currentBuff != null)
            {
                _currentBuff.Owner = this;
                _currentBuff.onBuffStart();
            }
        }
    }

    /// <summary>
    /// Other buff types fall through the switch: the indicator is still activated, but its frame is
    /// not changed.
    /// </summary>
    public void ShowBuffIcon(BuffType type)
    {
        buffIndicator.gameObject.SetActive(true);
        switch (type)
        {
            case BuffType.kBuffType_Confusion:
                buffIndicator.Show(0);
                break;
            case BuffType.kBuffType_GrowBline:
                buffIndicator.Show(1);
                break;
            case BuffType.kBuffType_WheelJack:
                buffIndicator.Show(2);
                break;
        }
    }

    public void HideBuffIcon()
    {
        buffIndicator.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the first call creates the bat. Its X scale copies the player's X scale at that moment,
    /// and it sits at (-30, 40) local to the player.
    /// </summary>
    public void ShowSuckBat()
    {

        if (suckbat == null)
        {
            AnimationSprite suckbatprefab = Resources.Load<AnimationSprite>("Player/SuckBat");
            suckbat = Instantiate(suckbatprefab);
            ZCUtility.SetScaleX(suckbat, this.transform.localScale.x);
            suckbat.transform.SetParent(this.transform);
            ZCUtility.SetPosition(suckbat, -30f, 40f);
            suckbat.Replay();

        }
    }

    public void HideSuckBat()
    {
        // Deactivates before Destroy, so the bat vanishes at once even though Destroy takes effect
        // later in the frame.
        if (suckbat != null)
        {
            suckbat.gameObject.SetActive(false);
            Destroy(suckbat.gameObject);
            suckbat = null;
        }
    }

    #region overrides
    override protected void Awake()
    {
        base.Awake();
        control = GetComponent<PlayerControl>();
    }
    public override void Init(bool isSelf = false)
    {
        // Subscribed before base.Init, so a weapon change made during base initialisation already
        // resets the weapon material. OnDestroy removes this handler.
        weaponControl._onWeaponChange += ResetWeaponMaterial;

        base.Init(isSelf);

        if (alienAntennaBallLeft != null)
        {
            alienAntennaBallLeftDefaultPosition = ZCUtility.GetPosition(alienAntennaBallRight);
            alienAntennaBallRightDefaultPosition = ZCUtility.GetPosition(alienAntennaBallLeft);
        }

        actorType = ActorType.ACTOR_TYPE_PLAYER;
        // Rest poses for the torso and shoulder, captured after base.Init has positioned them.
        torsoDefaultPosition = ZCUtility.GetPosition(torso);
        shoulderDefaultPosition = ZCUtility.GetPosition(shoulder1);
        maxSpeedAddedFromWeaponKickback = (FP)(7f);
        visibilityCheckOffsetY = -5f;

        playKillData = new PlayerKillData();

        // AddJetPack returns early once hasJetpack is set. The fuel and charge fields below are
        // still reset, so Init always starts with a full, idle jetpack.
        AddJetPack();
        rocketHasFuel = true;
        rocketFillUp = true;

        isJetpackCharging = false;
        isJetpackChargeCooldown = false;
        rocketFlyTime = FP.Zero;

        // Cleared first, so a second Init rebuilds the lookup from the current list instead of
        // keeping old renderers.
        PartToSpriteDic.Clear();
        for (int i = 0; i < partToSpriteList.Count; i++)
        {
            int key = (int)partToSpriteList[i].bodyPart;
            if (!PartToSpriteDic.ContainsKey(key))
            {
                PartToSpriteDic.Add(key, partToSpriteList[i].sprite);
            }
        }

        // Copied before ResetMaterial so the renderers get this instance's own material.
        normalMaterial = new Material(normalMaterial);
        disapearMaterial = new Material(disapearMaterial);
        ResetMaterial();

        // Puts back any body sprites still swapped to dark from before, for example by a pending
        // turn-to-dark timer.
        TurnPlayerFromDarkToNormal();
        needToDie = false;
    }

    /// <summary>
    /// Reading SpriteRenderer.material gives each renderer its own material instance, so this array
    /// holds per-renderer materials and not normalMaterial.
    /// </summary>
    public void GetAllBodySpriteMaterials()
    {
        bodySpriteMaterials = new Material[bodySprites.Length];
        for (int i = 0; i < bodySprites.Length; ++i)
        {
            bodySpriteMaterials[i] = bodySprites[i].material;
        }
    }

    public void ResetMaterial()
    {
        // Stops the fresh-disappear coroutine first. Otherwise it would keep writing
        // _StartWorldPositionY into disapearMaterial after the reset.
        this.StopActionWithTag(AnimationTags.ACTION_TAG_PLAYER_DIE_MATERIAL);
        for (int i = 0; i < bodySprites.Length; i++)
        {
            SpriteRenderer sr = bodySprites[i];
            sr.sharedMaterial = normalMaterial;
        }
        // The weapon is not reset here. ResetWeaponMaterial does that, on weapon changes only.
        disapearMaterial.SetInt("_StartDisappear", 0);
    }

    /// <summary>
    /// weaponId is ignored. Every weapon change puts normalMaterial back on the weapon.
    /// </summary>
    public void ResetWeaponMaterial(EquipmentIds weaponId)
    {
        weapon.ResetMaterial(normalMaterial);
    }

    public void MaterialDisappear(float speed)
    {
        // Mode 1 of the shader parameter. The start time is level time, so the shader can work out
        // how long the dissolve has run, at the rate given by speed.
        disapearMaterial.SetInt("_StartDisappear", 1);
        disapearMaterial.SetFloat("_StartTime", Time.timeSinceLevelLoad);
        disapearMaterial.SetFloat("_DisappearSpeed", speed);
        for (int i = 0; i < bodySprites.Length; i++)
        {
            SpriteRenderer sr = bodySprites[i];
            sr.sharedMaterial = disapearMaterial;
        }
        weapon.MaterialDisappear(disapearMaterial);
    }

    public void MaterialDisappearFresh(float speed)
    {
        float initY = this.GetPositionY() - 30f;
        disapearMaterial.SetInt("_StartDisappear", 2);
        disapearMaterial.SetFloat("_StartTime", Time.timeSinceLevelLoad);
        disapearMaterial.SetFloat("_StartWorldPositionY", initY);
        disapearMaterial.SetFloat("_DisappearSpeed", speed);

        for (int i = 0; i < bodySprites.Length; i++)
        {
            SpriteRenderer sr = bodySprites[i];
            sr.sharedMaterial = disapearMaterial;
        }
        weapon.MaterialDisappear(disapearMaterial);

        IEnumerator freshingAction = DisappearFreshSequence();
        // Runs under the die-material tag, so ResetMaterial can stop it.
        this.StartAction(false, AnimationTags.ACTION_TAG_PLAYER_DIE_MATERIAL, freshingAction);
    }

    /// <summary>
    /// Raises the dissolve line by 50 units per second for two seconds, relative to the player's
    /// current Y each frame. At 0.02 s per frame, after 100 frames distance is 100, so the line
    /// sits at Y - 30 + 100 = Y + 70.
    /// </summary>
    protected IEnumerator DisappearFreshSequence()
    {
        float distance = 0;
        float timer = 0;
        while (timer < 2f)
        {
            distance += Time.deltaTime * 50;
            float initY = this.GetPositionY() - 30f + distance;
            disapearMaterial.SetFloat("_StartWorldPositionY", initY);
            timer += Time.deltaTime;
            yield return null;
        }
    }

    public void setMaterial(Material material)
    {
        for (int i = 0; i < bodySprites.Length; i++)
        {
            SpriteRenderer sr = bodySprites[i];
            sr.sharedMaterial = material;
        }
        weapon.setMaterial(material);
    }

    /// <summary>
    /// True when the weapon has no charge phase (weaponChargeTimeMax is 0 or less) or the last
    /// tick's charge ratio is high enough: at least 0.9 for the laser gun and 0.5 for any other
    /// weapon. oldChargeRatio comes from the previous PlayerTick.
    /// </summary>
    public bool RobotChargeRatio()
    {
        if (weapon.weaponChargeTimeMax > 0)
        {
            if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_LaserGun)
            {
                if (this.oldChargeRatio < (FP)0.9)
                {
                    return false;
                }
            }
            else
            {
                if (this.oldChargeRatio < (FP)0.5)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public override void pullGunTriggerOrDoMeleeAttack()
    {
        // The ResidentEvil weapon does not fire. It counts the shot through weaponControl and
        // turns the player into the zombie.
        if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_ResidentEvil)
        {
            weaponControl.chekBulletNumber(IsMyself);
            weaponControl.weaponFired(EquipmentIds.kEquipmentId_ResidentEvil);
            this.ResidentEvil();
            return;
        }
        // A maneuver dart already in flight blocks another trigger pull, and the laser gun only
        // fires at 90% charge or more.
        if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_ManeuverDart && weapon.shootingInProgress)
        {
            return;
        }
        if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_LaserGun)
        {
            if (this.oldChargeRatio < (FP)0.9)
            {
                return;
            }
        }
        base.pullGunTriggerOrDoMeleeAttack();
    }

    #region Update
    public override void PostUpdate()
    {
        base.PostUpdate();
        // While transformed, the zombie gets its own PostUpdate after the player's base one.
        if (ResidentEvilZombie)
        {
            ResidentEvilZombie.PostUpdate();
        }
    }

    /// <summary>
    /// Input and movement step, run before the physics update. The zombie gets its pre-update hook
    /// first.
    /// </summary>
    public void PreUpdate()
    {
        if (ResidentEvilZombie)
        {
            ResidentEvilZombie.PreUpdatePlayer();
        }
        float deltaTimeRatio = FPSManager.sharedManager.FPSRatio();
        bool ifUpdateAction = true;
        if (ifUpdateAction)
        {
            // Positive input faces right and negative faces left. Zero input keeps the current
            // facing.
            FP moveRatio = control.MoveRatio;
            Control.UpdateMovingDirection(0f);

            if (moveRatio > FP.Zero)
            {
                IsGoingRight = true;
            }
            else if (moveRatio < FP.Zero)
            {
                IsGoingRight = false;
            }

            // Aims with the angle PlayerTick stored one tick earlier, so the gun pose lags the
            // control by one tick.
            float realWeaponAngle = _oldRealWeaponAngle;
            GunAngleAndPositionWithAimingAngle(realWeaponAngle);

            // While transformed, a held fire button makes the zombie act instead of pulling the
            // player's trigger.
            if (!IsStunned && Control.IsShooting)
            {
                if (ResidentEvilZombie)
                {
                    ResidentEvilZombie.playerAct();

                }
                else
                {
                    pullGunTriggerOrDoMeleeAttack();

                }
            }

            if (Control.IspressingItem)
            {
                equipControl.UseItem();
            }

            ratioRunningOtherDirection = StaticData.Instance.PlayerDataInfo.Speed;

            TSVector2 moveForce = new TSVector2(moveRatio * (FP)this.timeStepDifferenceRatio, FP.Zero);
            // Extra scaling applies only when input opposes the current horizontal velocity, for
            // example moving right with the stick pushed left.
            if (Body.LinearVelocity.X > 0 && moveRatio < FP.Zero)
            {
                moveForce.X *= (FP)ratioRunningOtherDirection;
            }
            if (Body.LinearVelocity.X < 0 && moveRatio > FP.Zero)
            {
                moveForce.X *= (FP)ratioRunningOtherDirection;
            }


            FP absRatio = TSMath.Abs(moveRatio);

            // WannaMove is true for any non-zero input. UpdateMovementSpeed reads it to decide
            // between the idle and walking poses.
            WannaMove = absRatio > FP.Zero;

            // Example with moveRatioFromControls 1, MaxSpeed 10 and absRatio 0.5: 10 * 0 + 10 *
            // 0.5 * 1 = 5. The clamp matters only if |moveRatio| can exceed 1.
            CurrentMaxSpeed = MaxSpeed * (FP.One - moveRatioFromControls) + MaxSpeed * absRatio * moveRatioFromControls;
            if (CurrentMaxSpeed > MaxSpeed)
            {
                CurrentMaxSpeed = MaxSpeed;
            }

            if (IsJumped)
            {
                moveForce = moveForce * accelerationRatioWhenJumpping;
            }
            if (IsOnAir)
            {
                moveForce *= accelerationRatioWhenOnAir;
            }

            Control.UpdateMovingDirection(0f);

            // CheckJetpack runs before the forces are applied, so the rocket's vertical push and
            // cap come before this tick's horizontal force.
            CheckJetpack();

            // rocketSpeedRatio comes from the base class. Here it ranges from 1 to 1.5 as
            // rocketSpeedDelay goes from 0 to rocketSpeedDelayMax.
            rocketSpeedRatio = FP.One + (FP)rocketSpeedDelay / (FP)rocketSpeedDelayMax * speedIncreaseFromRocket;
            // With moveRatio 1 on the ground: the direct speed part is 1 * 0.15 * 6 = 0.9, and the
            // force part is 1 * 0.85 * 32 = 27.2. The Y components are always zero, because
            // moveForce.Y starts at zero.
            TSVector2 speedApplyForce = new TSVector2(moveForce.X * (FP.One - ratioForSpeedMixture) * (FP)ratioForMoveRatioToForce
                                                 , moveForce.Y * (FP.One - ratioForSpeedMixture) * (FP)ratioForMoveRatioToForce);
            TSVector2 reelForce = new TSVector2(moveForce.X * ratioForSpeedMixture * (FP)ratioForApplyForce
                                           , moveForce.Y * ratioForSpeedMixture * (FP)ratioForApplyForce);
            AddSpeed(speedApplyForce);
            ApplyForce(reelForce);


            // Antenna springs and leg friction are updated after the forces, using this tick's
            // velocity.
            UpdateCharacterPreference((float)FPSManager.sharedManager.LFPSRatio);
            UpdateLegFrictionWithRatio(absRatio);

            bool jumpFlag = false;
            // The first jump needs the jump input, no stun, no jump delay, contact under the legs,
            // not being in the air or already jumping, and JumpDelay above 15.
            if ((Control.IsJumping || jumpFlag) && !IsStunned
                && delayForJumping <= 0f)
            {
                //if we are not jumping or double jumping then start the first jump
                //else if we have already jumped once then begin the second jump
                if (!IsOnAir && !IsJumping
                    && IsGroundUnderLegs()
                    && JumpDelay > 15)
                {
                    IsJumping = true;
                    IsJumped = false;
                    Control.DoubleFirst = true;

                    ApplyJumpForce(false);
                    ShowJumpingAnimation();
                }
            }
            else if (ISResidentEvil && !IsStunned && Control.IsTryingToJump && !IsTouchingGround && !doubleJump && Control.IsDoubleClick)
            {
                doubleJump = true;
                TSVector2 resultSpeed = new TSVector2(Body.LinearVelocity.X, (FP)(JumpSpeed * (FP)1.3));
                ResidentEvilZombie.ShowJumpingAnimation();
                SetSpeed(resultSpeed);
            }

            if (delayForJumping > 0)
            {
                delayForJumping -= (float)FPSManager.sharedManager.LFPSRatio;
            }
        }
    }
    #endregion


    #region Rocket
    /// <summary>
    /// Returns early if the rocket is already on. Lighting it cancels any cooldown or recharge in
    /// progress and tweens the legs to their rest pose for the flight pose.
    /// </summary>
    protected void StartRocket()
    {
        if (IsRocketOn)
        {
            return;
        }

        IsRocketOn = true;

        isJetpackCharging = false;
        isJetpackChargeCooldown = false;
        TweenLegsToDefaultPosition();

        if (null == jetPackSoundInstance)
        {
            jetPackSoundInstance = SoundManager<GameSoundManager>.Instance.CreateInstance(jetPackSoundPath);
        }
        jetPackSoundInstance.start();
        // Attaching to this transform makes the looping jetpack sound follow the player in 3D.
        FMODUnity.RuntimeManager.AttachInstanceToGameObject(jetPackSoundInstance, this.transform, (Rigidbody)null);
    }

    /// <summary>
    /// Returns early if already off. The loop is cut immediately and a one-shot stop sound plays at
    /// the player's current position.
    /// </summary>
    protected void StopRocket()
    {
        if (!IsRocketOn)
        {
            return;
        }

        IsRocketOn = false;

        if (null != jetPackSoundInstance)
        {
            jetPackSoundInstance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
        SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(jetPackStopSoundPath, this.transform.position);
    }

    /// <summary>
    /// Runs once per hasJetpack lifetime. The on-screen jetpack bar is added only for the local
    /// player.
    /// </summary>
    protected void AddJetPack()
    {
        if (hasJetpack)
        {
            return;
        }

        hasJetpack = true;
        jetpackFalemAnimator = jetpackFlame.GetComponent<Animator>();

        if (IsMyself)
        {
            FrontGraphicsHolder.sharedHolder().AddJetpackBar(this);
        }
    }

    /// <summary>
    /// Clears only the flag. The animator reference and bar are left as they are.
    /// </summary>
    protected void RemoveJetPack()
    {
        if (!hasJetpack)
        {
            return;
        }

        hasJetpack = false;
    }
    #endregion

    #region player jetpack action

    /// <summary>
    /// Per-tick logic after the base update. Order matters: the deferred death runs first, then
    /// stun, aim, charge, buffs, flame and UI.
    /// </summary>
    private void PlayerTick(float dt)
    {
        if (needToDie)
        {
            Dead();
            needToDie = false;
        }

        // stunTimeRemaining counts down by LFPSRatioTS. StunEnded is called once it reaches 0, and
        // updateStunned still runs that same tick.
        if (IsStunned)
        {
            stunTimeRemaining -= (float)FPSManager.sharedManager.LFPSRatioTS;
            if (stunTimeRemaining <= 0)
            {
                StunEnded();
            }
            updateStunned();
            if (useRoofTopJetpack)
            {
                AddSpeed(new TSVector2(0, 0.5f));
                SetSpeed(new TSVector2(this.Body.LinearVelocity.X * (FP)0.9f, this.Body.LinearVelocity.Y * (FP)0.9f));

                jetpackFlameAnimationScale += 0.2f;
                if (jetpackFlameAnimationScale > 1)
                {
                    jetpackFlameAnimationScale = 1;
                }
                float ratio = 0.8f;
                ZCUtility.SetScale(jetpackFlame, jetpackFlameAnimationScale * ratio);
            }
        }

        // The control angle is mirrored when facing left, so 30 becomes -30 + 180 = 150. The -1
        // no-aim value is never mirrored.
        float gunAngle = this.control.GetGunAngle();
        if (!goingRight && gunAngle != -1)
        {
            gunAngle = -gunAngle + 180;
        }
        if (IsStunned)
        {
            gunAngle = -1;
            aimingWeapon = false;
        }
        // Any reload progress above 0 also hides the aim.
        float ratioTime = weapon.ReloadDelayRatio();
        if (ratioTime > 0)
        {
            gunAngle = -1;
        }
        // Shift order matters: the new angle is stored after saving the previous one, which
        // PreUpdate and the grenade preview use.
        _oldRealWeaponAngle = _realWeaponAngle;
        _realWeaponAngle = gunAngle;
        bool charging = false;
        if (!IsDead)
        {
            // Charging needs a weapon that can shoot or reload, the charge input held, and, for
            // the laser only, ground contact. Charge time rises by LFPSRatioTS, capped at
            // weaponChargeTimeMax.
            if (weapon.CanShootOrReload() && this.control.IsCharingWeapon && coverWeaponCanCharing())
            {
                weapon.weaponChargeTime += FPSManager.sharedManager.LFPSRatioTS;
                if (weapon.weaponChargeTime > weapon.weaponChargeTimeMax)
                {
                    weapon.weaponChargeTime = weapon.weaponChargeTimeMax;
                }
                charging = true;

                if (IsMyself)
                {

                    // The grenade gun and the bomb chicken both draw their trajectory from the
                    // grenade gun's WeaponData. Speed is (Speed + round(SpeedAdd * charge)) * 32.
                    // With Speed 10, SpeedAdd 5 and charge 0.6: (10 + 3) * 32 = 416, aimed along
                    // the previous tick's angle.
                    if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_weaponGrenadeGun || weapon.currentWeaponId == EquipmentIds.kEquipmentId_BombChicken)
                    {

                        float degree = _oldRealWeaponAngle * Constants.DEGREES_TO_RADIANS;

                        WeaponData grenadeWeaponStrength = StaticData.GetWeaponData(EquipmentIds.kEquipmentId_weaponGrenadeGun);
                        float speedRatio = (grenadeWeaponStrength.Speed + Mathf.Round(grenadeWeaponStrength.SpeedAdd * this.oldChargeRatio.AsFloat())) * 32;
                        Vector2 velocity = new Vector2(Mathf.Cos(degree) * speedRatio, Mathf.Sin(degree) * speedRatio);

                        Vector2 playerpos = ZCPhysicHelper.toPixels(this.Body.Position);
                        Vector2 gununpos = ZCPhysicHelper.toPixels(weapon.GetBarrelPositionToNode());
                        // The barrel offset is added as-is when facing right. When facing left
                        // only its X is mirrored.
                        Vector2 weaponpos = IsGoingRight ? playerpos + gununpos : new Vector2(playerpos.x - gununpos.x, playerpos.y + gununpos.y);
                        FrontGraphicsHolder.sharedHolder().ShowWeaponShootLineWithSpeed(velocity, weaponpos, weapon.lineGravity, weapon.lineSpeedStep, weapon.lineSpeedDecreaseRatioX, weapon.lineSpeedDecreaseRatioY, weapon.ghostLineOffsetY);
                    }
                    else
                    {
                        FrontGraphicsHolder.sharedHolder().HideWeaponShootLine();
                    }

                }
            }
            else
            {
                // Without charge input the stored charge drains twice as fast as it builds,
                // floored at 0.
                weapon.weaponChargeTime -= 2 * FPSManager.sharedManager.LFPSRatioTS;
                if (weapon.weaponChargeTime < 0)
                {
                    weapon.weaponChargeTime = 0;
                }

                if (IsMyself)
                {
                    if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_weaponGrenadeGun)
                    {
                        FrontGraphicsHolder.sharedHolder().HideWeaponShootLine();
                    }
                    else if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_BombChicken)
                    {
                        // Even when not charging, the bomb chicken keeps a preview at the weapon's
                        // default angle (180 minus it when facing left) whenever it can shoot.
                        if (weapon.CanShootOrReload())
                        {
                            float degree = IsGoingRight ? (weapon.GetWeaponDefauatAngle().AsFloat()) * Constants.DEGREES_TO_RADIANS : (180 - weapon.GetWeaponDefauatAngle().AsFloat()) * Constants.DEGREES_TO_RADIANS;

                            WeaponData grenadeWeaponStrength = StaticData.GetWeaponData(EquipmentIds.kEquipmentId_weaponGrenadeGun);
                            float speedRatio = (grenadeWeaponStrength.Speed + Mathf.Round(grenadeWeaponStrength.SpeedAdd * this.oldChargeRatio.AsFloat())) * 32;
                            Vector2 velocity = new Vector2(Mathf.Cos(degree) * speedRatio, Mathf.Sin(degree) * speedRatio);

                            Vector2 playerpos = ZCPhysicHelper.toPixels(this.Body.Position);
                            Vector2 gununpos = ZCPhysicHelper.toPixels(weapon.GetBarrelPositionToNode());
                            Vector2 weaponpos = IsGoingRight ? playerpos + gununpos : new Vector2(playerpos.x - gununpos.x, playerpos.y + gununpos.y);
                            FrontGraphicsHolder.sharedHolder().ShowWeaponShootLineWithSpeed(velocity, weaponpos, weapon.lineGravity, weapon.lineSpeedStep, weapon.lineSpeedDecreaseRatioX, weapon.lineSpeedDecreaseRatioY, weapon.ghostLineOffsetY);
                        }
                        else
                        {
                            FrontGraphicsHolder.sharedHolder().HideWeaponShootLine();
                        }
                    }
                    else
                    {
                        FrontGraphicsHolder.sharedHolder().HideWeaponShootLine();
                    }
                }
            }
        }
        else
        {
            FrontGraphicsHolder.sharedHolder().HideWeaponShootLine();
        }

        // The linear charge ratio is 0 for weapons without a charge phase. oldChargeRatio keeps it
        // for RobotChargeRatio and pullGunTriggerOrDoMeleeAttack on the next tick.
        FP progressCharge = FP.Zero;
        if (weapon.weaponChargeTimeMax > 0)
        {
            progressCharge = (FP)weapon.weaponChargeTime / (FP)weapon.weaponChargeTimeMax;
        }
        weapon.CharingWeapon(IsMyself, charging, progressCharge);
        oldChargeRatio = progressCharge;
        progressCharge = (-1) * TSMath.Cos(progressCharge * FP.PiOver2) + 1;
        BuffUpdete(dt);
        UpdateRocketAnimation();

        healthBarUpdete();

        // UI accessories such as the item indicator follow the player through this loop.
        // addUIAccessory and removeUIAccessory keep _UIlist current.
        foreach (UIAccessory uia in _UIlist)
        {
            uia.UpdateUI(dt);
        }
    }

    /// <summary>
    /// Once a buff reports IsBuffEnd it gets onBuffEnd and is dropped in the same tick. This
    /// bypasses the currentBuff setter.
    /// </summary>
    public void BuffUpdete(float dt)
    {
        if (_currentBuff != null)
        {
            _currentBuff.Update(dt);
            if (_currentBuff.IsBuffEnd)
            {
                _currentBuff.onBuffEnd();
                _currentBuff = null;
            }
        }
    }

    public void healthBarUpdete()
    {
        if (_healthBar != null)
        {
            // The health bar sits 75 pixels above the physics body, converted with PTM_RATIO, and
            // 6 more while transformed into the zombie.
            _healthBarTargetPosition = new Vector2(this.GetPositionX(), (float)Body.Position.Y * ZCPhysicHelper.PTM_RATIO + _healthBarOffsetY);
            float edy = 0;
            if (ISResidentEvil)
            {
                edy = 6;
            }
            _healthBar.SetPosition(_healthBarTargetPosition.x, _healthBarTargetPosition.y + edy);
        }
    }

    public void itemindicatorUpdate()
    {
        if (_itemchangeIndicator != null)
        {
            // Same placement as the health bar, but 95 pixels above the body.
            _itemchangeIndicator.SetPosition(new Vector2(this.GetPositionX(), (float)Body.Position.Y * ZCPhysicHelper.PTM_RATIO + _itemChangeBarOffsetY));
        }
    }

    private bool coverWeaponCanCharing()
    {
        // Only the laser gun needs ground contact to charge. Every other weapon can charge in the
        // air.
        if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_LaserGun)
        {
            if (!IsTouchingGround)
            {
                return false;
            }
        }
        return true;
    }
    public bool coverWeaponCharingLock()
    {
        // True only while a grounded laser gun is actively charging.
        if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_LaserGun && IsTouchingGround && weapon.CanShootOrReload() && this.control.IsCharingWeapon)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool coverWeaponContinuousLaunch()
    {
        // True while the flame gun is firing.
        if (weapon.currentWeaponId == EquipmentIds.kEquipmentId_FlameGun && weapon.shootingInProgress)
        {
            return true;
        }
        return false;
    }

    //长触角动画表现
    public void UpdateCharacterPreference(float updateRatio)
    {
        // Only for the alien template with a visible right antenna ball. Each ball is a damped
        // spring: new speed = (target - position) * acceleration + old speed * damping, and
        // position += speed. The target comes from body velocity plus the rest position, and the
        // sine of the walk phase times 4π makes the balls bob twice per stride. Raising the
        // constants to the power 1 / updateRatio adjusts for tick rate: with updateRatio 2,
        // acceleration 0.15 becomes about 0.387 and damping 0.88 about 0.938.
        if (this.actorTemplate == ActorTemplates.kActorTemplatePlayerAlien && alienAntennaBallRight.gameObject.activeSelf)
        {
            float antennaAcceleration = 0.15f;
            float antennaAccDamp = 0.88f;
            float lineRotationRatio = 0.5f;
            float lineMoveRatio = 0.45f;

            antennaAcceleration = Mathf.Pow(antennaAcceleration, 1.0f / updateRatio);
            antennaAccDamp = Mathf.Pow(antennaAccDamp, 1.0f / updateRatio);

            // Facing right flips the horizontal target, so the antennas trail against the
            // direction of motion.
            float directionRatio = 1;
            if (goingRight)
            {
                directionRatio = -1;
            }

            Vector2 antennaDesireddDeltaSpeed = new Vector2((float)Body.LinearVelocity.X * (lineRotationRatio * directionRatio),
                                                ((float)Body.LinearVelocity.Y * 0.6f + 
                                                (1.5f * Mathf.Abs((float)Body.LinearVelocity.X) - 
                                                Mathf.Abs((float)Body.LinearVelocity.X) * 
                                                (0.5f * Mathf.Sin(this.legWalkTarget1.phase * Mathf.PI * 4)))) * (-lineRotationRatio));
            antennaDesireddDeltaSpeed = antennaDesireddDeltaSpeed + alienAntennaBallLeftDefaultPosition;

            float deltaSpeedX = (antennaDesireddDeltaSpeed.x - ZCUtility.GetPositionX(alienAntennaBallRight)) * antennaAcceleration
                                + alienAntennaBallLeftSpeed.x * antennaAccDamp;
            float deltaSpeedY = (antennaDesireddDeltaSpeed.y - ZCUtility.GetPositionY(alienAntennaBallRight)) * antennaAcceleration
                + alienAntennaBallLeftSpeed.y * antennaAccDamp;
            alienAntennaBallLeftSpeed = new Vector2(deltaSpeedX, deltaSpeedY);
            ZCUtility.SetPosition(alienAntennaBallRight, ZCUtility.GetPosition(alienAntennaBallRight) + alienAntennaBallLeftSpeed);


            Vector2 antennaDesiredDeltaSpeed2 = new Vector2((float)Body.LinearVelocity.X * (lineMoveRatio * directionRatio),
                                                ((float)Body.LinearVelocity.Y * 0.6f + (1.5f * Mathf.Abs((float)Body.LinearVelocity.X) -
                                                Mathf.Abs((float)Body.LinearVelocity.X) * 
                                                (0.5f * Mathf.Sin(this.legWalkTarget1.phase * Mathf.PI * 4)))) * (-lineMoveRatio));
            antennaDesiredDeltaSpeed2 = antennaDesiredDeltaSpeed2 + alienAntennaBallRightDefaultPosition;

            float deltaSpeedX2 = (antennaDesiredDeltaSpeed2.x - ZCUtility.GetPositionX(alienAntennaBallLeft)) * antennaAcceleration
                                + alienAntennaBallRightSpeed.x * antennaAccDamp;
            float deltaSpeedY2 = (antennaDesiredDeltaSpeed2.y - ZCUtility.GetPositionY(alienAntennaBallLeft)) * antennaAcceleration
                + alienAntennaBallRightSpeed.y * antennaAccDamp;
            alienAntennaBallRightSpeed = new Vector2(deltaSpeedX2, deltaSpeedY2);
            ZCUtility.SetPosition(alienAntennaBallLeft, ZCUtility.GetPosition(alienAntennaBallLeft) + alienAntennaBallRightSpeed);

            // Each antenna line is turned to point from its base at its ball, minus 90 degrees.
            // Its Y scale is the base-to-ball distance divided by 11, so the line stretches to
            // reach the ball.
            ZCUtility.SetRotation(alienAntennaLineRight, -Constants.RADIANS_TO_DEGREES * Mathf.Atan2(ZCUtility.GetPosition(alienAntennaLineRight).y - ZCUtility.GetPosition(alienAntennaBallRight).y,
                ZCUtility.GetPosition(alienAntennaLineRight).x - ZCUtility.GetPosition(alienAntennaBallRight).x) - 90);
            ZCUtility.SetRotation(alienAntennaLineLeft, -Constants.RADIANS_TO_DEGREES * Mathf.Atan2(ZCUtility.GetPosition(alienAntennaLineLeft).y - ZCUtility.GetPosition(alienAntennaBallLeft).y,
                ZCUtility.GetPosition(alienAntennaLineLeft).x - ZCUtility.GetPosition(alienAntennaBallLeft).x) - 90);
            ZCUtility.SetScale(alienAntennaLineRight, new Vector2(alienAntennaLineRight.localScale.x, Vector2.Distance(ZCUtility.GetPosition(alienAntennaLineRight), ZCUtility.GetPosition(alienAntennaBallRight)) / 11));
            ZCUtility.SetScale(alienAntennaLineLeft, new Vector2(alienAntennaLineLeft.localScale.x, Vector2.Distance(ZCUtility.GetPosition(alienAntennaLineLeft), ZCUtility.GetPosition(alienAntennaBallLeft)) / 11));

        }

    }

    public override void UpdateMovementSpeed(float speed)
    {
        float ratio = 1;

        movementSpeed = speed;
        float swapOldMovementSpeed = movementSpeed;

        // Zero counts as a sign change in either direction. Stopping or reversing resets the frame
        // counter, and steady motion adds LFPSRatio per call.
        if (oldMovementSpeed <= 0 && movementSpeed >= 0 || oldMovementSpeed >= 0 && movementSpeed <= 0)
        {
            framesSinceMovementDirectionChange = 0;
        }
        else
        {
            framesSinceMovementDirectionChange += FPSManager.sharedManager.LFPSRatio;
        }

        int framesSinceMovementDirectionChangeThreshold = 4;
        // For players the threshold is 0, so resetting the counter to 0 does not zero the speed.
        // Other actor types ignore the first 4 frames after a reversal.
        if (actorType == ActorType.ACTOR_TYPE_PLAYER)
        {
            framesSinceMovementDirectionChangeThreshold = 0;
        }
        if (framesSinceMovementDirectionChange < framesSinceMovementDirectionChangeThreshold)
        {
            movementSpeed = 0;
        }

        oldMovementSpeed = swapOldMovementSpeed;

        if (unarmed)
        {
        }
        else
        {
            if (!isWeaponKickBackAnimationPlaying && !isSwitchWeaponAnimationPlaying)
            {
                ArmIK1.smoothingRatio = defaultArmIKSmoothingRation;
                ArmIK2.smoothingRatio = defaultArmIKSmoothingRation;
            }
        }
        // Idle branch. The walk lean decays by 30% per call. The one-time settle (tweens, stopped
        // leg cycles, arms back to (3, -5)) is guarded by walkingAnimationReset, so it runs once
        // per stop.
        if (Mathf.Abs(movementSpeed) < 1 && !WannaMove)
        {
            upperBodyRotationFromWalking *= 0.7f;
            if (!walkingAnimationReset)
            {
                CoroutineUtility.StartCoroutine(true, this, ZCUtility.CreateTweenFloat(this, true, "spriteOffsetYFromRunning", spriteOffsetYFromRunning, 0, 0.1f, SetValueByKey, EaseType.normal));
                LegIK1.TweenSmoothingRatio(0.2f, 0.2f);
                LegIK2.TweenSmoothingRatio(0.2f, 0.2f);
                this.legWalkTarget1.StopAnimation();
                this.legWalkTarget2.StopAnimation();
                TweenLegsToDefaultPosition();

                if (unarmed && armWalkTarget1 != null && armWalkTarget2 != null)
                {
                    IEnumerator tweenArmTarget1IK = ZCUtility.CreateMoveToAction(this, true, this.armWalkTarget1.transform, new Vector2(3, -5), 0.2f,
                    EaseType.normal);
                    IEnumerator tweenArmTarget2IK = ZCUtility.CreateMoveToAction(this, true, this.armWalkTarget2.transform, new Vector2(3, -5), 0.2f,
                    EaseType.normal);
                    this.StartAction(true, tweenArmTarget1IK);
                    this.StartAction(true, tweenArmTarget2IK);
                }
                walkingAnimationReset = true;
            }
        }
        else
        {
            // The first moving call after idle restarts the walk cycles at phases 0 and 0.5, so
            // the legs move in alternation.
            if (walkingAnimationReset)
            {
                LegIK1.TweenSmoothingRatio(0.8f, 0.2f);
                LegIK2.TweenSmoothingRatio(0.8f, 0.2f);
                this.legWalkTarget1.KillTweenToPhase();
                this.legWalkTarget2.KillTweenToPhase();
                this.legWalkTarget1.UpdatePhaseTo(0);
                this.legWalkTarget2.UpdatePhaseTo(0.5f);
                walkingAnimationReset = false;
            }

            // The speed used for animation is clamped to ±10, whatever the physics speed.
            float maxWalkingMovementSpeed = 10;
            if (movementSpeed > maxWalkingMovementSpeed)
            {
                movementSpeed = maxWalkingMovementSpeed;
            }
            else if (movementSpeed < -maxWalkingMovementSpeed)
            {
                movementSpeed = -maxWalkingMovementSpeed;
            }

            // Stride amplitude is 0.1 + |speed / MaxSpeed|, capped at 1. With speed 5 and MaxSpeed
            // 10 it is 0.6.
            float legWalkTargetMultiplier = 0.1f + Mathf.Abs(movementSpeed / (float)this.MaxSpeed);
            if (legWalkTargetMultiplier > 1)
            {
                legWalkTargetMultiplier = 1;
            }
            float lmul = legWalkTargetMultiplier;
            if (legOffsetYFromLanding > 0)
            {
                lmul *= 0.5f + 0.5f * ((legOffsetYFromLandingMax - legOffsetYFromLanding) / legOffsetYFromLandingMax);
            }
            legWalkTarget1.valueMultiplier = 1f;
            legWalkTarget2.valueMultiplier = 1f;

            float legAnimationSpeed;
            // Cycle speed divisors differ per template: robot 210, alien 190, others 200. A robot
            // at speed 10 advances 10 / 210, about 0.048.
            if (actorTemplate == ActorTemplates.kActorTemplatePlayerRobot)
            {
                legAnimationSpeed = Mathf.Abs(movementSpeed / 210);
            }
            else if (actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
            {
                legAnimationSpeed = Mathf.Abs(movementSpeed / 190);
            }
            else
            {
                legAnimationSpeed = Mathf.Abs(movementSpeed / 200);
            }
            // Moving against the facing direction runs the leg cycle backwards.
            if (goingRight && movementSpeed < 0)
            {
                legAnimationSpeed = -legAnimationSpeed;
            }
            if (!goingRight && movementSpeed > 0)
            {
                legAnimationSpeed = -legAnimationSpeed;
            }
            legAnimationSpeed *= ratio;

            if (!legWalkTarget1.isPlaying)
            {
                PlayAnimationWithAnimationName("LegWalk1", true);
                PlayAnimationWithAnimationName("LegWalk2", true);
            }
            // Dividing by Time.deltaTime turns the per-frame step into a rate. tranquilizerRatio
            // slows it further.
            legWalkTarget1.SetSpeedRatio(legAnimationSpeed * tranquilizerRatio.AsFloat() / Time.deltaTime);
            legWalkTarget2.SetSpeedRatio(legAnimationSpeed * tranquilizerRatio.AsFloat() / Time.deltaTime);

            // Each leg plays one footstep as its phase passes through 0.45 to 0.55. The flag stops
            // repeats on the other frames inside that window and rearms once the phase leaves it.
            // No sound plays without ground under the legs.
            if (legWalkTarget1.phase > 0.45f && legWalkTarget1.phase < 0.55f)
            {
                if (!leftLegHasMadeSound && IsGroundUnderLegs())
                {
                    PlayFootStepSound(new Vector2(this.GetPositionX(), Body.Position.Y.AsFloat() * ZCPhysicHelper.PTM_RATIO + physicComponent.feetEndingPosition + 3), true);
                }
                leftLegHasMadeSound = true;
            }
            else
            {
                leftLegHasMadeSound = false;
            }

            if (legWalkTarget2.phase > 0.45f && legWalkTarget2.phase < 0.55f)
            {
                if (!rightLegHasMadeSound && IsGroundUnderLegs())
                {
                    PlayFootStepSound(new Vector2(this.GetPositionX(), Body.Position.Y.AsFloat() * ZCPhysicHelper.PTM_RATIO + physicComponent.feetEndingPosition + 3), false);
                }
                rightLegHasMadeSound = true;
            }
            else
            {
                rightLegHasMadeSound = false;
            }

            if (unarmed && armWalkTarget1 != null && armWalkTarget2 != null)
            {
                armWalkTarget1.valueMultiplier = legWalkTargetMultiplier;
                armWalkTarget2.valueMultiplier = legWalkTargetMultiplier;
                armWalkTarget1.UpdateAnimation(legAnimationSpeed);
                armWalkTarget2.UpdateAnimation(legAnimationSpeed);
            }

            if (armSwimTarget1 && armSwimTarget2)
            {
                armSwimTarget1.valueMultiplier = legWalkTargetMultiplier;
                armSwimTarget2.valueMultiplier = legWalkTargetMultiplier;
                armSwimTarget1.UpdateAnimation(legAnimationSpeed);
                armSwimTarget2.UpdateAnimation(legAnimationSpeed);
            }

            // Body bounce and lean differ per template. Bounce follows |sin(2π phase)| and lean
            // follows sin(4π phase), both scaled by stride amplitude. The robot also leans back by
            // its horizontal speed, and zombie templates lean -7 when running and +10 when
            // walking.
            if (actorTemplate == ActorTemplates.kActorTemplatePlayerAlien)
            {
                spriteOffsetYFromRunning = legWalkTargetMultiplier * 5.5f * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
                upperBodyRotationFromWalking = legWalkTargetMultiplier * 4 * Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 4);
            }
            else if (actorTemplate == ActorTemplates.kActorTemplatePlayerRobot)
            {
                spriteOffsetYFromRunning = legWalkTargetMultiplier * 4 * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
                upperBodyRotationFromWalking = legWalkTargetMultiplier * 2 * Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 4) - Mathf.Abs((float)Body.LinearVelocity.X) * 1f;
            }
            else if (actorTemplate == ActorTemplates.kActorTemplate_Zombie_5 || actorTemplate == ActorTemplates.kActorTemplate_Zombie_1)
            {
                if (isActorRunning)
                {
                    spriteOffsetYFromRunning = legWalkTargetMultiplier * 5 * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
                    upperBodyRotationFromWalking = -7f + legWalkTargetMultiplier * 4 * Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 4);
                }
                else
                {
                    spriteOffsetYFromRunning = legWalkTargetMultiplier * 5 * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
                    upperBodyRotationFromWalking = 10f + legWalkTargetMultiplier * 5 * Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 4);
                }
            }
            else
            {
                spriteOffsetYFromRunning = legWalkTargetMultiplier * 5 * Mathf.Abs(Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 2));
                upperBodyRotationFromWalking = legWalkTargetMultiplier * 2 * Mathf.Sin(legWalkTarget1.phase * Mathf.PI * 4);
            }

        }
        // Unarmed, non-jumping actors point their arm IK at the animated arm walk targets every
        // call.
        if (unarmed && !IsJumping && armWalkTarget1 != null && armWalkTarget2 != null)
        {
            armIK1.targetPoint = new Vector2(armWalkTarget1.transform.GetPosition().x, armWalkTarget1.transform.GetPosition().y);
            armIK2.targetPoint = new Vector2(armWalkTarget2.transform.GetPosition().x, armWalkTarget2.transform.GetPosition().y);
        }
    }

    public override void ResetGroundLiftoffTimer()
    {
        base.ResetGroundLiftoffTimer();
        // On landing after any jetpack use, starts the recharge cooldown with the counter at 0.
        // The guard stops later landings from restarting it before it finishes.
        if (!isJetpackChargeCooldown && rocketFlyTime > (FP)0)
        {
            isJetpackChargeCooldown = true;
            jetpackCoolDownCount = 0;
        }
    }

    /// <summary>
    /// Any horizontal input gives a fixed ±8. Airborne with no input gives 0, which freezes the
    /// cycle. Otherwise the base value applies.
    /// </summary>
    protected override float GetAnimationUpdateRatio()
    {
        float xRatio = Control.MoveRatio.AsFloat();
        if (xRatio != 0)
        {
            return 8 * Mathf.Sign(xRatio);
        }
        else if (IsOnAir)
        {
            return 0;
        }
        else
        {
            return base.GetAnimationUpdateRatio();
        }
    }

    /// <summary>
    /// Called every PlayerTick, so the rocket pose eases in and out instead of snapping.
    /// </summary>
    protected void UpdateRocketAnimation()
    {
        if (IsRocketOn)
        {
            //reduce upperBodyRotationFromWalking
            upperBodyRotationFromWalking *= 0.7f;

            //add rotation
            float relateSpeed = Mathf.Abs((float)Body.LinearVelocity.X) / 20f;
            // Upward lean grows by 1 per tick. Once past 20 * min(|vx| / 20, 1) it eases 20% of
            // the gap toward that value per tick. At vx 10 the target is 10 degrees.
            if (relateSpeed < 0)
            {
                relateSpeed = 0;
            }
            else if (relateSpeed > 1)
            {
                relateSpeed = 1;
            }

            upperBodyRotationFromJetpack += 1 * 1;
            float rotationTarget = 20 * relateSpeed;
            if (upperBodyRotationFromJetpack > rotationTarget)
            {
                upperBodyRotationFromJetpack = upperBodyRotationFromJetpack + (rotationTarget - upperBodyRotationFromJetpack) * 0.2f;
            }

            //move aircraft down
            if (legOffsetYFromJetpack < 8)
            {
                legOffsetYFromJetpack += (float)FPSManager.sharedManager.FPSRatio();
            }

            jetpackFlameAnimationScale += 0.1f;
            if (jetpackFlameAnimationScale > 1)
            {
                jetpackFlameAnimationScale = 1;
            }

            // Flame size also shrinks with fuel used: at half of jetpackFuel, the factor is 0.75.
            float ratio2 = 0.5f + (1 - rocketFlyTime.AsFloat() / jetpackFuel) * 0.5f;
            ZCUtility.SetScale(jetpackFlame, jetpackFlameAnimationScale * ratio2);
        }
        else
        {
            // With the rocket off, the lean falls by 0.3 per tick to 0 and the flame shrinks by
            // 0.1 per tick to 0.
            upperBodyRotationFromJetpack -= 0.3f;
            if (upperBodyRotationFromJetpack < 0)
            {
                upperBodyRotationFromJetpack = 0;
            }

            if (legOffsetYFromJetpack > 0)
            {
                legOffsetYFromJetpack -= (float)FPSManager.sharedManager.FPSRatio();
            }
            jetpackFlameAnimationScale -= 0.1f;
            if (jetpackFlameAnimationScale < 0)
            {
                jetpackFlameAnimationScale = 0;
            }

            float ratio2 = 0.5f + (1 - rocketFlyTime.AsFloat() / jetpackFuel) * 0.5f;
            ZCUtility.SetScale(jetpackFlame, jetpackFlameAnimationScale * ratio2);
        }
    }
    #endregion
    #region update
    public override void update(float deltaTime)
    {
        base.update(deltaTime);
        // Base update first, then the player tick, which may run the deferred Dead.
        PlayerTick(deltaTime);
    }
    #endregion

    protected override void CheckIsGroundUnderLegs()
    {
        // The result is discarded. The call is kept only for what IsGroundUnderLegs does as it
        // runs.
        IsGroundUnderLegs();
    }

    public void changeDefaultFace(FaceTypes faceType)
    {
    }

    public void finishedMakingFace(GameObject lastFace)
    {
        // Timed end of MakeFace. It hides the temporary face, shows the normal one, unlocks
        // further faces, sets body colour back to white, and rechecks haystack visibility after
        // OpaqueHaystack.
        lastFace.SetActive(false);
        currentFaceType = FaceTypes.kFaceType_normal;
        playerFaceNormal.SetActive(true);
        RestoreBodyColor();
        RestoreHaystack();
    }

    public override void MakeFace(FaceTypes faceType)
    {
        // A stunned face blocks every other face until its own 2-second timer calls
        // finishedMakingFace.
        if (faceType == currentFaceType)
        {
            return;
        }
        if (currentFaceType == FaceTypes.kFaceType_stunned)
        {
            return;
        }
        currentFaceType = faceType;

        // All faces are hidden before one is picked, so exactly one timed face is visible.
        playerFaceNormal.SetActive(false);
        playerFaceRunning.SetActive(false);
        playerFaceShooting.SetActive(false);
        playerFaceSuccess1.SetActive(false);
        playerFaceSuccess2.SetActive(false);
        playerFaceFail1.SetActive(false);
        playerFaceFail2.SetActive(false);
        playerFaceStunned.SetActive(false);
        playerFaceGetWeapon.SetActive(false);
        playerFaceGetHit.SetActive(false);
        playerFaceDie.SetActive(false);

        GameObject lastFace = null;

        // Hold times: stunned 2, shooting 0.15, happy 2.5, sad 1.5, weapon or item 1.5, hit 0.5,
        // die 4 seconds. Happy and sad pick one of two faces at 50/50.
        float restoreTime = 1f;
        switch (faceType)
        {
            case FaceTypes.kFaceType_stunned:
                {
                    playerFaceStunned.SetActive(true);
                    lastFace = playerFaceStunned;
                    restoreTime = 2f;
                    break;
                }
            case FaceTypes.kFaceType_shooting:
                {
                    playerFaceShooting.SetActive(true);
                    lastFace = playerFaceShooting;
                    restoreTime = 0.15f;
                    break;
                }
            case FaceTypes.kFaceType_happy:
                {
                    restoreTime = 2.5f;
                    if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                    {
                        lastFace = playerFaceSuccess1;
                    }
                    else
                    {
                        lastFace = playerFaceSuccess2;
                    }
                    lastFace.SetActive(true);
                    break;
                }
            case FaceTypes.kFaceType_sad:
                {
                    restoreTime = 1.5f;
                    if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                    {
                        lastFace = playerFaceFail1;
                    }
                    else
                    {
                        lastFace = playerFaceFail2;
                    }
                    lastFace.SetActive(true);
                    break;
                }
            case FaceTypes.kFaceType_GetWeaponOrItem:
                {
                    restoreTime = 1.5f;
                    lastFace = playerFaceGetWeapon;
                    lastFace.SetActive(true);
                    break;
                }
            case FaceTypes.kFaceType_GetHit:
                {
                    restoreTime = 0.5f;
                    lastFace = playerFaceGetHit;
                    lastFace.SetActive(true);
                    break;
                }
            case FaceTypes.kFaceType_Die:
                {
                    lastFace = playerFaceDie;
                    restoreTime = 4f;
                    lastFace.SetActive(true);
                    break;
                }
            default:
                {
                    Debug.LogError("invalid face type");
                    break;
                }
        }
        IEnumerator restoreAction = ZCUtility.CreateDelayAction(this, true, restoreTime);
        // A player inside a haystack becomes fully visible while the face shows.
        // finishedMakingFace restores the haystack state afterwards.
        OpaqueHaystack();
        IEnumerator callback = ZCUtility.CreateCallbackAction(this, delegate ()
        {
            finishedMakingFace(lastFace);
        });

        // Tagged with the make-face tag, so Revice can stop a pending restore before showing the
        // normal face.
        IEnumerator faceRestoreSequence = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator> { restoreAction, callback }, AnimationTags.ACTION_TAG_MAKE_FACE);
        this.StartAction(true, AnimationTags.ACTION_TAG_MAKE_FACE, faceRestoreSequence);

    }

    /// <summary>
    /// Only toggles the face objects. currentFaceType is not changed.
    /// </summary>
    public void ResumeNormalFace()
    {
        playerFaceNormal.SetActive(true);
        playerFaceRunning.SetActive(false);
        playerFaceShooting.SetActive(false);
        playerFaceSuccess1.SetActive(false);
        playerFaceSuccess2.SetActive(false);
        playerFaceFail1.SetActive(false);
        playerFaceFail2.SetActive(false);
        playerFaceStunned.SetActive(false);
        playerFaceGetWeapon.SetActive(false);
        playerFaceGetHit.SetActive(false);
        playerFaceDie.SetActive(false);
    }

    #region Animation

    protected void RemoveLimbIKsplayer()
    {
        // limbIKsRemoved makes this a one-time shutdown. Climb targets are checked only through
        // armClimbTarget1, and walk-arm targets only through armWalkTarget1.
        if (!limbIKsRemoved)
        {
            limbIKsRemoved = true;
            armIK1.StopCalculation();
            armIK2.StopCalculation();
            legIK1.StopCalculation();
            legIK2.StopCalculation();
            armIK1.enabled = false;
            armIK2.enabled = false;
            legIK1.enabled = false;
            legIK2.enabled = false;
            if (armClimbTarget1)
            {
                armClimbTarget1.StopAnimation();
                armClimbTarget2.StopAnimation();
                legClimbTarget1.StopAnimation();
                legClimbTarget2.StopAnimation();
                armClimbTarget1.enabled = false;
                armClimbTarget2.enabled = false;
                legClimbTarget1.enabled = false;
                legClimbTarget2.enabled = false;
            }
            if (armWalkTarget1 != null)
            {
                armWalkTarget1.StopAnimation();
                armWalkTarget2.StopAnimation();
                armWalkTarget1.enabled = false;
                armWalkTarget2.enabled = false;
            }
            legWalkTarget1.StopAnimation();
            legWalkTarget2.StopAnimation();
            legWalkTarget1.enabled = false;
            legWalkTarget2.enabled = false;
            if (armSwimTarget1)
            {
                armSwimTarget1.StopAnimation();
                armSwimTarget2.StopAnimation();
                armSwimTarget1.enabled = false;
                armSwimTarget2.enabled = false;
            }
        }
    }
    #endregion

    #region 死亡，重生
    public void setByAttackedColor()
    {
        this.setBodyColor(new Color(207.0f / 255, 32.0f / 255, 147.0f / 255));//CFFf20793

    }

    public void RestoreBodyColor()
    {
        // White is the neutral tint, so this removes any setBodyColor tint.
        foreach (SpriteRenderer tempsprite in this.bodySprites)
        {
            ZCUtility.SetColor(tempsprite, new Color(1f, 1f, 1f));
        }
    }

    public void setBodyColor(Color color)
    {
        foreach (SpriteRenderer tempsprite in this.bodySprites)
        {
            ZCUtility.SetColor(tempsprite, color);
        }
    }
    #endregion
    #region transformation
    /// <summary>
    /// Returns early if already transformed. Spawns a snake hazard with a Deformation at the
    /// player's pixel position, owned by this player, and hides the player. transformationBack
    /// undoes this.
    /// </summary>
    public void transformation()
    {
        if (IStransformation)
        {
            return;
        }
        IStransformation = true;

        GameObject obj = Resources.Load<GameObject>("levelres/hazard/hazard_swamp_snake");

        GameObject snake = Instantiate(obj);
        transformationitem = snake.AddComponent<Deformation>();
        transformationitem.Init(ZCPhysicHelper.toPixels( this.Body.Position));
        transformationitem.Owner = this;

        this.gameObject.SetActive(false);
    }
    #endregion
    #region 恶灵

    /// <summary>
    /// Returns early if already a zombie. The player is hidden and locked for 0.3 seconds while a
    /// pooled Zombie5 takes over. Jump speed is 1.5 times default, current health is saved, the
    /// buff ends, armour breaks, velocity is reset, and the player is invincible until the callback
    /// shows the zombie and re-enables input.
    /// </summary>
    public void ResidentEvil()
    {
        if (ISResidentEvil)
        {
            return;
        }
        if (jetpackBarController != null)
        {
            jetpackBarController.ShowJetpackBar(false);
        }
        FrontGraphicsHolder.sharedHolder().addSmokeGraphicsWithPosition(this.GetPosition());
        JumpSpeed = (FP)(defaultJumpSpeed * 1.5);
        ResidentEvilZombie = ObjectSpawner.Instance.GetObjectByType<Zombie>(ObjectType.Zombie5);
        originPlayerHealthMax = hitPointsMax;
        originPlayerHealth = hitPoints;

        if (currentBuff != null)
        {
            _currentBuff.onBuffEnd();
            _currentBuff = null;
        }

        if (armor != null && hasArmor && armor.ArmorActive)
        {
            BrokenArmor();
        }

        ResidentEvilZombie.InitPlayer(this);
        this.Invincible = true;
        // Places the torso body below the main body by the torso joint's lower limit, so the
        // ragdoll does not pull apart when position is reset.
        physicComponent.TorsoBody.Position = this.Body.Position - new TSVector2(FP.Zero, physicComponent.TorsoJoint.LowerLimit);
        ResidentEvilPos = this.Body.Position;
        this.ResetDynamics();
        Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item
, false);

        this.gameObject.SetActive(false);

        ISResidentEvil = true;
        SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(zombieChangeSoundPath, this.transform.position);

        // The bar is forced fully opaque even if the player was hiding.
        _healthBar.SetOpacity(1f);
        IEnumerator delay = ZCUtility.CreateDelayAction(this, true, 0.3f);
        IEnumerator callback = ZCUtility.CreateCallbackAction(this, delegate ()
        {
            ResidentEvilZombie.gameObject.SetActive(true);
            this.Invincible = false;
            Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item
    , true);
            this.Body.Position = ResidentEvilPos;
            physicComponent.TorsoBody.Position = this.Body.Position - new TSVector2(FP.Zero, physicComponent.TorsoJoint.LowerLimit);
        });

        IEnumerator cearte = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>
                {
                delay,
                callback
                },AnimationTags.ACTION_TAG_5);
        this.StartAction(true, cearte);
    }

    /// <summary>
    /// Returns early if not a zombie. A living player gets the saved health back. A dead one gets
    /// the saved maximum with 0 health. Example: saved 80 of 100, alive → 80/100; dead → 0/100. The
    /// zombie then scales to 0.3 over 0.3 seconds before being removed and the player shown.
    /// </summary>
    public void ResidentEvilBack()
    {
        if (!ISResidentEvil)
        {
            return;
        }
        JumpSpeed = (FP)defaultJumpSpeed;
        ISResidentEvil = false;

        if (!IsDead && hitPoints > 0)
        {
            UpdateHealthWithPoint(originPlayerHealthMax, originPlayerHealth);
            // Inside a haystack the restored health bar goes half transparent, matching the hidden
            // state.
            if (HaystackGid > -1)
            {
                _healthBar.SetOpacity(0.5f);
            }
        }
        else
        {
            UpdateHealthWithPoint(originPlayerHealthMax, 0);
        }

        FrontGraphicsHolder.sharedHolder().addSmokeGraphicsWithPosition(this.GetPosition());
        physicComponent.UpdateBodyFromSelf();
        this.Invincible = true;
        physicComponent.TorsoBody.Position = this.Body.Position - new TSVector2(FP.Zero, physicComponent.TorsoJoint.LowerLimit);
        ResidentEvilPos = this.Body.Position;
        this.ResetDynamics();

        Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item
, false);

        IEnumerator delay = ZCUtility.CreateScaleToAction(this, true, ResidentEvilZombie.transform, 0.3f, 0.3f, 
            EaseType.normal);
        IEnumerator callback = ZCUtility.CreateCallbackAction(this, delegate ()
        {
            ResidentEvilZombie.gameObject.SetActive(false);
            ResidentEvilZombie.RemoveSelf();
            this.gameObject.SetActive(true);
            ResidentEvilZombie = null;
            this.Invincible = false;

            Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item
                , true);
            this.Body.Position = ResidentEvilPos;
            physicComponent.TorsoBody.Position = this.Body.Position - new TSVector2(FP.Zero, physicComponent.TorsoJoint.LowerLimit);
        });

        IEnumerator cearte = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>
                {
                delay,
                callback
                },AnimationTags.ACTION_TAG_5);
        this.StartAction(true, cearte);

        // Ends any shot in progress and clears held weapon and item buttons, so nothing fires when
        // input comes back.
        weaponControl.shootingFinished();
        control.ResetWeaponAndItemButton();
    }

    public void ResidentEvilKilledSB()
    {
        // Passes the kill on to the zombie while transformed.
        if(ResidentEvilZombie)
        {
            ResidentEvilZombie.playerKill();
        }
    }

    #endregion
    #region transformation
    /// <summary>
    /// Returns early if not transformed. Destroys the snake object and shows the player again.
    /// </summary>
    public void transformationBack()
    {
        if (!IStransformation)
        {
            return;
        }
        IStransformation = false;
        Destroy(transformationitem.gameObject);
        transformationitem = null;
        this.gameObject.SetActive(true);
    }
    #endregion
    public override void DamageDone(Actor attackor, int damage, bool hitFromLeft, GetHitType hitType = GetHitType.Normal)
    {
        // Hits are ignored at 0 health or while invincible, including during the 0.3-second zombie
        // transitions.
        if (hitPoints <= 0 || Invincible)
        {
            return;
        }
        // A robot remembers the last player who hit it, for its AI.
        if (this.IsRobot && attackor is Player)
        {
            AIControl.attackorPlayer = attackor as Player;
        }
        base.DamageDone(attackor, damage, hitFromLeft, hitType);
        _healthBar.updateCurrentHealthWithHealth(hitPoints);
        if (ISResidentEvil)
        {
            SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(zombieHitSoundPath, this.transform.position);
        }
    }

    /// <summary>
    /// Undoes both transformations first, so the player body is active and the zombie health is
    /// restored before dying. Then it records the death and updates the killer's counters. A player
    /// killer's lastKillFrame is the current logic frame, and the multi-kill tip is skipped in
    /// replay mode.
    /// </summary>
    protected override void HumanoidDie(GetHitType hitType, Actor attackor, int damage)
    {
        ResidentEvilBack();
        transformationBack();
        if (jetpackBarController != null)
        {
            jetpackBarController.ShowJetpackBar(false);
        }
        playKillData.numOfDeath++;

        if (attackor != null && attackor is Player)
        {
            Player player = attackor as Player;
            player.playKillData.numOfPlayerKill++;
            player.playKillData.continuousKill++;
            player.playKillData.lastKillFrame = SceneSingletonRequireExisting<GameController>.Instance.logicFrame.CurrentFrameCount;

            if (!SceneSingletonRequireExisting<GameController>.Instance.replayMode)
            {
                SceneSingletonRequireExisting<TipsManager>.Instance.ShowMutiKillMessage(player, this);
            }

            if (player.ISResidentEvil)
            {
                player.ResidentEvilKilledSB();
            }
        }
        base.HumanoidDie(hitType, attackor, damage);
        // Actual death is deferred to Dead on the next PlayerTick.
        needToDie = true;
        if (WaitBoomDead)
        {
            return;
        }
        ParticleSystem deathParticle = null;
        IEnumerator burnCoverAction = null;
        switch (hitType)
        {
            // Any unlisted hit type falls into the ManeuverDart case: ghost particle plus material
            // dissolve at speed 150 after 0.5 seconds.
            default:
            case GetHitType.ManeuverDart:
                MakeFace(FaceTypes.kFaceType_Die);
                //客户端优化 死亡对象池
                deathParticle = ObjectSpawner.Instance.GetObjectByType<ParticleSystem>(ObjectType.ParticlePlayerDeathGhost);
                deathParticle.transform.parent = transform;
                deathParticle.transform.localPosition = new Vector3(0, 0, 0);
                burnCoverAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator> 
				{ 
				ZCUtility.CreateDelayAction(this, false, 0.5f),
				ZCUtility.CreateCallbackAction(this, delegate() {
					MaterialDisappear(150);
					deathParticle.Play();
				})
				}, AnimationTags.ACTION_TAG_NO_ANIMATION);
                break;
            // Fire deaths play the dust particle at once and again at 0.5 seconds, when the upward
            // fresh dissolve starts at speed 50.
            case GetHitType.Flame:
                MakeFace(FaceTypes.kFaceType_Die);
                //客户端优化 死亡对象池
                deathParticle = ObjectSpawner.Instance.GetObjectByType<ParticleSystem>(ObjectType.ParticlePlayerDeathDust);
                deathParticle.transform.parent = transform;
                deathParticle.transform.localPosition = new Vector3(0, 0, 0);
                deathParticle.Play();
                burnCoverAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator> 
				{ 
				ZCUtility.CreateDelayAction(this, false, 0.5f),
				ZCUtility.CreateCallbackAction(this, delegate() {
					MaterialDisappearFresh(50);
					deathParticle.Play();
				})
				}, AnimationTags.ACTION_TAG_NO_ANIMATION);
                break;
            // Laser deaths wait 1 second before the smoke particle and a dissolve at speed 300.
            case GetHitType.Laser:
                MakeFace(FaceTypes.kFaceType_Die);
                deathParticle = ObjectSpawner.Instance.GetObjectByType<ParticleSystem>(ObjectType.ParticlePlayerDeathSmoke);
                deathParticle.transform.parent = transform;
                deathParticle.transform.localPosition = new Vector3(0, 0, 0);
                burnCoverAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator> 
				{ 
				ZCUtility.CreateDelayAction(this, false, 1),
				ZCUtility.CreateCallbackAction(this, delegate() {
					MaterialDisappear(300);
					deathParticle.Play();
				})
				}, AnimationTags.ACTION_TAG_NO_ANIMATION);
                break;
        }

        if(burnCoverAction != null)
            this.StartAction(false, AnimationTags.ACTION_TAG_PLAYER_DIE_ANIMATION, burnCoverAction);

        // Revive comes 5 seconds after death whatever the hit type. It stops the die animation,
        // returns the pooled particle, and calls Revice.
        IEnumerator reliveAction = ZCUtility.CreateDelayAction(this, true, 5);
        IEnumerator reliveCallback = ZCUtility.CreateCallbackAction(this, delegate ()
        {
            this.StopActionWithTag(AnimationTags.ACTION_TAG_PLAYER_DIE_ANIMATION);
            if (deathParticle != null)
            {
                deathParticle.Stop();
                //客户端优化 死亡对象池
                ObjectSpawner.Instance.Return(ref deathParticle);
            }

            Revice();
        });

        IEnumerator reliveSequence = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator> { reliveAction, reliveCallback }, AnimationTags.ACTION_TAG_NO_ANIMATION);

        this.StartAction(true, reliveSequence);
    }

    /// <summary>
    /// Returns early once IsDead is set, so a repeated call does nothing. For the local player it
    /// also marks the game state as died.
    /// </summary>
    public void Dead()
    {

        if (IsDead)
        {
            return;
        }

        IsDead = true;

        if (IsMyself)
        {
            SceneSingletonRequireExisting<GameController>.Instance.gameState.DiedMyself = true;
        }

        if (jetpackBarController != null)
        {
            jetpackBarController.ShowJetpackBar(false);
        }

        //客户端优化 死亡对象池
        weapon.GunShotOver();

        // Cancels the timer that would swap dark sprites back while the body is disabled.
        ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_PLAYER_TURN_TO_DARK);
        if (legWalkTarget1.isPlaying)
        {
            legWalkTarget1.StopAnimation();
            legWalkTarget2.StopAnimation();
        }

        // The buff is ended directly here, because the currentBuff setter ignores writes once
        // IsDead is true.
        if (currentBuff != null)
        {
            _currentBuff.onBuffEnd();
            _currentBuff = null;
        }

        if (armor != null && hasArmor && armor.ArmorActive)
        {
            BrokenArmor();
        }



        // Body off, haystack left, IK removed, health bar hidden and input disabled before
        // listeners are told, so handlers see the player fully dead.
        SetPlayerBodyDisable();
        RestHaystack();
        RemoveLimbIKsplayer();

        setHealthBarVis(false);

        Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item
                    , false);

        if(_onPlayerDie != null)
        {
            _onPlayerDie(PlayerID);
        }       
    }

    public void ReviveLimbIKsplayer()
    {
        // Full health and IsDead cleared before GameController.RevivePlayer, so the controller
        // sees a living player.
        hitPoints = hitPointsMax;
        IsDead = false;


        _healthBar.Resurrection();

        SceneSingletonRequireExisting<GameController>.Instance.RevivePlayer(this);

        base.ReviveLimbIKs();
    }

    /// <summary>
    /// Resets looks before the body is enabled: dark sprites, tint, gravity, material, and any
    /// pending face restore. Then it clears items, re-arms the harpoon gun V1, restores input, and
    /// finally revives health and IK. IsDead stays true until that last step.
    /// </summary>
    public void Revice()
    {
        //客户端优化:死亡对象池
        TurnPlayerFromDarkToNormal(); // make sure that the player is normal


        RestoreBodyColor();
        setGravityScale(1f);
        ResetMaterial();
        this.StopActionWithTag(AnimationTags.ACTION_TAG_MAKE_FACE);
        ResumeNormalFace();

        SetPlayerBodyEnable();

        equipControl.RemoveItem();
        gameObject.SetActive(true);
        weaponControl.SwitchToWeapon(EquipmentIds.kEquipmentId_weaponHarpoonGunV1, 0);
        Control.SwitchToWeapon();

        SwitchToWeapon();

        Control.setEnable(GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item
                    , true);
        ReviveLimbIKsplayer();
    }
    #endregion
    #region health bar
    public void linkHealthBar(HealthBar healthBar)
    {
        // Starting health comes from StaticData, so linking a bar also resets this player to full
        // health.
        hitPointsMax = StaticData.Instance.PlayerDataInfo.initHp;
        hitPoints = hitPointsMax;
        _healthBar = healthBar;
        _healthBar.createHealhBarWithMaxHealth(hitPointsMax, false, false);
        _healthBar.transform.SetScale(new Vector2(0.75f, 0.75f));
        _healthBar.transform.SetPosition( new Vector2( this.GetPositionX(), (float)Body.Position.Y * ZCPhysicHelper.PTM_RATIO + _healthBarOffsetY ));
        // The target position starts where the bar was just placed, 75 pixels above the body.
        _healthBarTargetPosition = _healthBar.transform.GetPosition();
        _healthBar.updateCurrentHealthWithHealth(hitPoints);
    }

    public void setHealthBarVis(bool value)
    {
        if (_healthBar)
        {
            _healthBar.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// type selects the prefab path: 0 weapon change, 1 item change. Any other value is outside the
    /// array. If an indicator of the same type exists it just shows the new index. A different type
    /// is removed and a new prefab is loaded.
    /// </summary>
    public void ShowItemIndicator(int type, int index)
    {
        if (_itemchangeIndicator)
        {
            if (_itemchangeIndicator.type == type)
            {
                _itemchangeIndicator.Show(index);
                return ;
            }
            else
            {
                HideItemIndicator();       
            }
        }
        string[] paths = { "indicator/WeaponChangeIndicator", "indicator/ItemChangeIndicator" };
        GameObject loadObj = Resources.Load(paths[type]) as GameObject;


        _itemchangeIndicator = Instantiate(loadObj).GetComponent< ItemChangeIndicator>();
        _itemchangeIndicator.Show(index);
        _itemchangeIndicator.Owner = this.gameObject;

        // Registered as a UI accessory so PlayerTick moves it each tick. UpdateUI(0) places it at
        // once.
        addUIAccessory(_itemchangeIndicator);
        _itemchangeIndicator.UpdateUI(0);
    }

    public void HideItemIndicator()
    {
        if (_itemchangeIndicator)
        {
            removeUIAccessory(_itemchangeIndicator);
            _itemchangeIndicator = null;
        }
    }

    /// <summary>
    /// Skipped while a zombie. Stopping the earlier sequence first means a new call restarts the
    /// one-second display instead of being hidden by the older timer.
    /// </summary>
    public void ShowItemIndicatorAnimation(int type, int index)
    {
        if (ISResidentEvil)
        {
            return;
        }

        this.StopActionWithTag(AnimationTags.ACTION_TAG_1);
        
        IEnumerator indicatorAction = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>(){
            ActionCoroutines.CallbackAction(delegate ()
             {//tips 
                ShowItemIndicator(type, index);
             }),
            ActionCoroutines.DelayAction(false, 1f),
            ActionCoroutines.CallbackAction(delegate ()
             {//tips 
                HideItemIndicator();
             })
            }, AnimationTags.ACTION_TAG_1);

        this.StartAction(false, AnimationTags.ACTION_TAG_1, indicatorAction);
    }
    #endregion;
    #region jetpack state
    /// <summary>
    /// The rocket needs all of: airborne, jump held, fuel left, not stunned, and not a zombie.
    /// After fuel runs out the else branch drains the start delay and stops the rocket. From 6 at 2
    /// per tick it reads 4, 2, 0, then would reach -2, and StopRocket runs on that fourth tick.
    /// </summary>
    public void CheckJetpack()
    {
        if (!IsTouchingGround && this.Control.IsTryingToJump && rocketHasFuel && !IsStunned)
        {
            rocketStartDelay += FPSManager.sharedManager.LFPSRatioTS;
            if (rocketStartDelay > 6)
            {
                rocketStartDelay = 6;
            }

            if (rocketStartDelay > 5 && !ISResidentEvil)
            {
                StartRocket();
            }
        }
        else
        {
            rocketStartDelay -= 2 * FPSManager.sharedManager.LFPSRatioTS;
            if (rocketStartDelay < 0)
            {
                rocketStartDelay = 0;
                StopRocket();
            }
        }

        if (IsRocketOn)
        {
            isJetpackCharging = false;
            isJetpackChargeCooldown = false;

            rocketFlyTime += FPSManager.sharedManager.LFPSRatioTS;
            // Fuel runs out when the used time reaches PackageTime, truncated to an integer.
            // rocketFillUp is cleared at the same moment.
            if (rocketFlyTime >= (FP)(int)StaticData.Instance.PlayerDataInfo.PackageTime)
            {
                rocketHasFuel = false;
                rocketFillUp = false;
            }

            FP changeSpeed = (FP)12;
            FP mulAdd = (FP)0.5f;
            FP tempMul = FP.Zero;
            tempMul = FP.One;
            // Lift per tick is PackageSpeed, tripled while falling so a descent is stopped faster,
            // then scaled by LFPSRatioTS. Example: PackageSpeed 0.5 while falling gives 1.5 per
            // tick at a step of 1.
            mulAdd = (FP)StaticData.Instance.PlayerDataInfo.PackageSpeed;
            FP reduceSpeed = FP.Zero;
            if (Body.LinearVelocity.Y < FP.Zero)
            {
                mulAdd = mulAdd * 3;
            }

            FP maxSpeed = (FP)StaticData.Instance.PlayerDataInfo.PackMaxSpeed * speedRatioFormRocket;

            mulAdd = mulAdd * FPSManager.sharedManager.LFPSRatioTS;

            AddSpeed(new TSVector2(FP.Zero, mulAdd));
            // Only upward speed is capped, at PackMaxSpeed * speedRatioFormRocket. Horizontal
            // velocity is kept.
            if (Body.LinearVelocity.Y > maxSpeed)
            {
                Body.LinearVelocity = new TSVector2(Body.LinearVelocity.X, maxSpeed);
            }

        }
        else
        {
            bool resetDelay = false;

            rocketSpeedDelay -= FPSManager.sharedManager.LFPSRatioTS;
            if (rocketSpeedDelay < 0)
            {
                rocketSpeedDelay = 0;
            }
        }

        // Cooldown runs before charging, so the tick that ends the cooldown already applies the
        // first refill step.
        JetpackChargeCoolDown();
        JetpackCharging();

        if (jetpackBarController != null)
        {
            // Bar fill is fuel left over PackageTime: 1 when full, 0 when empty.
            jetpackBarController.SetSliceBar(1 - rocketFlyTime.AsFloat() / StaticData.Instance.PlayerDataInfo.PackageTime);
        }
    }
    
    public void JetpackChargeCoolDown()
    {
        if (isJetpackChargeCooldown)
        {

            // Counts up by LFPSRatioTS from the landing. At PackChargeCoolDownFrame, charging
            // takes over.
            jetpackCoolDownCount += FPSManager.sharedManager.LFPSRatioTS;
            if (jetpackCoolDownCount >= StaticData.Instance.PlayerDataInfo.PackChargeCoolDownFrame)
            {
                isJetpackChargeCooldown = false;
                isJetpackCharging = true;
            }
        }
    }

    public void JetpackCharging()
    {
        if (isJetpackCharging)
        {
            // Refills 3.33 per tick. After running dry at a PackageTime of 60, the first step
            // leaves 3.33 back, which is not above 5. The second leaves 6.66, so the rocket can
            // fire again before the tank is full.
            rocketFlyTime -= jetpackChargingAddition;
            if (!rocketHasFuel)
            {
                if ((FP)StaticData.Instance.PlayerDataInfo.PackageTime - rocketFlyTime > (FP)5f)
                {
                    rocketHasFuel = true;
                }
            }
            // A full tank ends charging, sets rocketFillUp, and hides the bar.
            if (rocketFlyTime <= FP.Zero)
            {
                rocketFlyTime = FP.Zero;
                isJetpackCharging = false;
                rocketFillUp = true;

                if (jetpackBarController != null)
                {
                    jetpackBarController.ShowJetpackBar(false);
                }
            }
        }
    }
    #endregion
    #region haystack && visible action
    public void RestHaystack()
    {
        // Leaves only if currently inside a haystack.
        if(HaystackGid > -1)
        {
            LeaveHaystack(HaystackGid);
        }
    }

    /// <summary>
    /// For the local player, records the shared gid, rechecks visibility of every player in the
    /// same haystack, and makes that haystack half transparent. For other players, only this
    /// player's visibility is rechecked.
    /// </summary>
    public void EnterHaystack(int gid)
    {
        HaystackGid = gid;
        if (IsMyself)
        {
            myselfHaystackGid = gid;
			List<Player> _PlayerList = SceneSingletonRequireExisting<ActorManager>.Instance.GetAllPlayers ();
			foreach (Player _player in _PlayerList) 
			{
				if (_player.HaystackGid == HaystackGid) 
				{
					PlayerUnitily.CheckInvisible (_player);
				}
			}
			SceneSingletonRequireExisting<GameLayer>.Instance.Level.HaystackHalfTransparent(gid);
        }
        else
        {
            PlayerUnitily.CheckInvisible(this);
        }
    }

    public void LeaveHaystack(int gid)
    {
        // Cleared before the checks, so this player no longer counts as inside. The local player
        // also rechecks everyone left in that haystack and makes it opaque. Everyone rechecks
        // their own visibility last.
        HaystackGid = -1;
        if (IsMyself)
        {
            myselfHaystackGid = -1;
			List<Player> _PlayerList = SceneSingletonRequireExisting<ActorManager>.Instance.GetAllPlayers ();
			foreach (Player _player in _PlayerList) 
			{
				if (_player.HaystackGid == gid)
				{
					PlayerUnitily.CheckInvisible (_player);
				}
			}
            SceneSingletonRequireExisting<GameLayer>.Instance.Level.HaystackOpaque(gid);
        }
		PlayerUnitily.CheckInvisible (this);
    }

    public override void RestoreHaystack()
    { 
        PlayerUnitily.CheckInvisible(this);
    }

    public override void OpaqueHaystack()
    {
        // Only a player inside a haystack needs forcing visible.
        if(HaystackGid == -1)
        {
            return;
        }
        Opaque(0);
    }

    /// <summary>
    /// time 0 sets opacity 0 at once, and health true leaves the health bar as it is. With a time,
    /// both the bar and sprites tween from 1 to 0 whatever health is.
    /// </summary>
    public void Transparent(float time = 0, bool health = false)
    {
        if(time == 0)
        {
            if(!health)
            {
                _healthBar.SetOpacity(0f);
            }
            SetOpacityChildsprite(transform, 0f);
        }
        else
        {
            IEnumerator temp = ZCUtility.CreateTweenFloat(this, true, "Transparent", 1, 0f, time, delegate(string key, float value)
                {
                    _healthBar.SetOpacity(value);
                    SetOpacityChildsprite(transform, value);
                }, EaseType.normal);
            this.StartAction(true, temp);
        }
    }

    /// <summary>
    /// Same as Transparent, but the target opacity is 0.5.
    /// </summary>
    public void HalfTransparent(float time = 0, bool health =false)
    {
        if(time == 0)
        {
            if(!health)
            {
                _healthBar.SetOpacity(0.5f);
            }
            SetOpacityChildsprite(transform, 0.5f);
        }
        else
        {
            IEnumerator temp = ZCUtility.CreateTweenFloat(this, true, "Transparent", 1, 0.5f, time, delegate(string key, float value)
                {
                    _healthBar.SetOpacity(value);
                    SetOpacityChildsprite(transform, value);
                }, EaseType.normal);
            this.StartAction(true, temp);
        }
    }

    public void Opaque(float time = 0)
    {
        // time 0 sets the bar and all sprites fully opaque at once.
        if(time == 0)
        {
            _healthBar.SetOpacity(1f);
            SetOpacityChildsprite(transform, 1f);
        }
        else
        {
            IEnumerator temp = ZCUtility.CreateTweenFloat(this, true, "Transparent", 1, 0.5f, time, delegate(string key, float value)
                {
                    _healthBar.SetOpacity(value);
                    SetOpacityChildsprite(transform, value);
                }, EaseType.normal);
            this.StartAction(true, temp);
        }
    }

    public void SetOpacity(float Opacity)
    {
        _healthBar.SetOpacity(Opacity); //(ui tween alpha
        SetOpacityChildsprite(transform, Opacity); //(bodysprite spriteRender aplph
    }

    /// <summary>
    /// Walks the whole child hierarchy, so every nested sprite, including the weapon and face
    /// objects under this transform, gets the same opacity.
    /// </summary>
    private void SetOpacityChildsprite(Transform ttransform, float Opacity)
    {
        SetPlayerOpacity(ttransform.gameObject, Opacity);
        foreach (Transform item in ttransform)
        {
            SetOpacityChildsprite(item, Opacity);
        }
    }

    public void SetPlayerOpacity(GameObject obj, float Opacity)
    {
        // Objects without a SpriteRenderer, or with no sprite assigned, are skipped.
        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
        if (spriteRenderer == null)
        {
            return ;
        }
        if (spriteRenderer.sprite == null)
        {
            return ;
        }
        spriteRenderer.SetOpacity(Opacity);
    }
    #endregion
    #region health && Ilifecomponent action
    public override void gunShot()
    {
        base.gunShot();
    }
    #endregion
    #region setmaterial in update
    public void UpdateHealthWithPoint(int newMaxHealth, int newHealth)
    {

        // Sets both values and rebuilds the bar for the new maximum, then sets its current value.
        // Used when changing into and back from the zombie.
        hitPointsMax = newMaxHealth;
        hitPoints = newHealth;

        _healthBar.createHealhBarWithMaxHealth(newMaxHealth, false, true);
        _healthBar.updateCurrentHealthWithHealth(newHealth);
    }
	public override void PlayGetHitAnimation(bool hitFromLeft, GetHitType hitType)
    {
        // Stops any earlier torso-hit tween first, so hits in quick succession do not fight over
        // upperBodyRotationFromHit.
        this.StopActionWithTag(AnimationTags.ACTION_TAG_TORSO_HIT);
        MakeFace(FaceTypes.kFaceType_GetHit);
        switch (hitType)
        {
            case GetHitType.Normal:
                {
                    break;
                }
            case GetHitType.MeleeAttack:
                {
                    break;
                }
            // The maneuver dart swings the torso to 50 degrees in 0.2 seconds and back in 0.4. It
            // knocks the player away from the hit side: right if hit from the left, otherwise
            // left. It ends on the stunned face, which replaces the get-hit face because that one
            // is not the stunned lock.
            case GetHitType.ManeuverDart:
                {
                    IEnumerator transitionAction = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>{
				ZCUtility.CreateTweenFloat(this, true, "upperBodyRotationFromHit", upperBodyRotationFromHit, 50f, 0.2f, SetValueByKey, EaseType.normal),
				ZCUtility.CreateTweenFloat(this, true, "upperBodyRotationFromHit", upperBodyRotationFromHit, 0, 0.4f, SetValueByKey, EaseType.normal)}, AnimationTags.ACTION_TAG_TORSO_HIT);
                    this.StartAction(true, AnimationTags.ACTION_TAG_TORSO_HIT, transitionAction);
                    TSVector2 moveSpeed = new TSVector2(-FP.One, FP.EN1);
                    if (hitFromLeft)
                    {
                        moveSpeed = new TSVector2(FP.One, FP.EN1);
                    }
                    // Scales the knockback direction by 10 before it is added to velocity.
                    moveSpeed *= (FP)10;
                    AddSpeed(moveSpeed);
                    MakeFace(FaceTypes.kFaceType_stunned);
                    break;
                }
        }
    }
    public void ByLaserAttackedColor()
    {
    }
    public void LightningPlayer()
    {
        if(ByLaserAttackedEffect != null)
        {
            return;
        }

        ByLaserAttackedColor();

        // Takes the effect from the pool, starts it on this player, and adds it to the front
        // graphics batch with the value 10.
        ByLaserAttackedEffect = ObjectSpawner.Instance.GetObjectByType<LaserAttackedEffect>(ObjectType.LaserAttackedEffect);
        ByLaserAttackedEffect.StartEffect(this);
        FrontGraphicsHolder.sharedHolder().addBatchNodeItem(ByLaserAttackedEffect.gameObject, 10);
    }

    /// <summary>
    /// The first call saves each listed part's current sprite and puts the dark one in its place.
    /// Parts missing from PartToSpriteDic are skipped. Later calls while dark only restart the
    /// 2-second timer, so the saved originals are never overwritten by dark sprites.
    /// </summary>
    public void TurnPlayerToDark()
    {
        if (!isTurnningDark)
        {
            playerToOriginList.Clear();
            for (int i = 0; i < playerToDarkList.Count; i++)
            {
                PartToSprite partToSprite = playerToDarkList[i];
                int value = (int)partToSprite.bodyPart;
                if (PartToSpriteDic.ContainsKey(value))
                {                 
                    PartToSprite originPartToSprite;
                    originPartToSprite = new PartToSprite();
                    SpriteRenderer originSpriteRenderer = PartToSpriteDic[value];
                    originPartToSprite.bodyPart = partToSprite.bodyPart;
                    originPartToSprite.sprite = originSpriteRenderer.sprite;

                    playerToOriginList.Add(originPartToSprite);

                    originSpriteRenderer.sprite = partToSprite.sprite;
                }
            }
            isTurnningDark = true;
        }

        this.StopActionWithTag(AnimationTags.ACTION_TAG_PLAYER_TURN_TO_DARK);

        IEnumerator delay = ZCUtility.CreateDelayAction(this, false, 2);
        IEnumerator callback = ZCUtility.CreateCallbackAction(this, this.TurnPlayerFromDarkToNormal); //action回收
        IEnumerator sequence = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator> { delay, callback}, AnimationTags.ACTION_TAG_PLAYER_TURN_TO_DARK);

        this.StartAction(false, AnimationTags.ACTION_TAG_PLAYER_TURN_TO_DARK, sequence);
    }

    /// <summary>
    /// Puts back every saved original. The list is kept until the next TurnPlayerToDark clears it,
    /// so calling this again just writes the same originals again.
    /// </summary>
    public void TurnPlayerFromDarkToNormal()
    {
        for (int i = 0; i < playerToOriginList.Count; i++)
        {
            PartToSprite originPartToSprite = playerToOriginList[i];
            int value = (int)originPartToSprite.bodyPart;
            if (PartToSpriteDic.ContainsKey(value))
            {
                SpriteRenderer originSpriteRenderer = PartToSpriteDic[value];
                originSpriteRenderer.sprite = originPartToSprite.sprite;
            }
        }
        isTurnningDark = false;
    }
    #endregion

    
    #region 眩晕
    public override void stunActor(StunReasons stunReason)
    {
        // Ignored while dead, already stunned, or with stun time left. While transformed, the
        // zombie is stunned too, before the base stun is applied.
        if(IsDead || IsStunned || stunTimeRemaining>0f)
        {
            return ;
        }
        SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(playerStunnedSoundPath, this.transform.position);
        if(ISResidentEvil)
        {
            ResidentEvilZombie.stunActor(stunReason);
        }
        base.stunActor(stunReason);
    }
    #endregion

    protected void OnDestroy()
    {
        // Removes the handler Init added, so the weapon control no longer calls into a destroyed
        // player.
        weaponControl._onWeaponChange -= ResetWeaponMaterial;
    }

    //脚步声加上材质判断
    public override void PlayFootStepSound(Vector3 position, bool isLeftFoot)
    {
        // The sound depends on the level material last touched. Any other material type plays no
        // footstep.
        switch(physicComponent.GetLastTouchedLevelMaterialType())
        {
            case LevelMaterialTypes.Ground:
            SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(moveGroundSoundPath[isLeftFoot ? 0 : 1], position);
            break;
            case LevelMaterialTypes.Metal:
            SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(moveMetalSoundPath[isLeftFoot ? 0 : 1], position);
            break;
            case LevelMaterialTypes.Rock:
            SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(moveRockSoundPath[isLeftFoot ? 0 : 1], position);
            break;
            case LevelMaterialTypes.Wood:
            SoundManager<GameSoundManager>.Instance.PlaySoundOnce3D(moveWoodSoundPath[isLeftFoot ? 0 : 1], position);
            break;
        }
    }

    public void AddEffect(string key, GameObject obj)
    {
        // Keeps the first object for a key. A second add with the same key does nothing.
        if(!EffectObjDic.ContainsKey(key))
        {
            EffectObjDic.Add(key, obj);
        }
    }

    public void RemoveEffect(string key)
    {
        EffectObjDic.Remove(key);
    }

    public void ShowEffect()
    {
        // Reactivates each effect and replays it through BindObjectEffect when present. An entry
        // keyed "IronDrumEffect" without one replays through its IronDrumEffect component.
        foreach (var item in EffectObjDic)
        {
            item.Value.SetActive(true);
            BindObjectEffect rep = item.Value.GetComponent<BindObjectEffect>();
            if (rep != null)
            {
                rep.ReShowEffect();
            }
            else if(item.Key == "IronDrumEffect")
            {
                item.Value.GetComponent<IronDrumEffect>().ReShowEffect();
            }
        }
    }

    public void HideEffect()
    {
        foreach (var item in EffectObjDic)
        {
            // Only deactivates. The entries stay registered for ShowEffect.
            item.Value.SetActive(false);
        }
    }
}
