/*
 * Turns a per-frame button byte into held-button flags and derived move, jump, shoot and item
 * signals for the Player on the same object. ApplyButtons decodes the bits, masked by
 * ControlStates; setEnable changes that mask and reports it through _onEnableSet.
 * UpdateMovingDirection turns the arrow flags into a ramped lastMoveRatio that MoveRatio reads.
 * Several getters change state when read (IsJumping, IsShooting, IspressingItem), so how often and
 * in what order they are read matters. OnEnable and OnDisable add and remove the component from
 * the Scheduler, and update refreshes the angle that GetGunAngle returns.
 */
using UnityEngine;
using TrueSync;
using System.Xml.Serialization;

public class PlayerControl : MonoBehaviour,ISelectorProtocol {
    public GameInput.GameButton ControlStates { get; set; }

    public delegate void OnControlEnableSet(GameInput.GameButton state);
    public event OnControlEnableSet _onEnableSet;

    public FP SpeedRatio { get; set; }

    /// <summary>
    /// Zero while locked, stunned or dead; a nonzero automaticMoveRatio overrides player input, and
    /// both are scaled by SpeedRatio.
    /// </summary>
    public FP MoveRatio {
        get {
            if (owner.coverWeaponCharingLock() || owner.IsStunned || owner.IsDead) {
                return FP.Zero;
            }
            if (automaticMoveRatio != FP.Zero) {
                return automaticMoveRatio * SpeedRatio;
            }
            return lastMoveRatio * SpeedRatio;
        }
    }

    public bool IsTryingToJump {
        get {
            return pressingJumpButton;
        }
    }

    public bool IsbyConfused { get; set; }
    
    /// <summary>
    /// Reading this is not free: a true result clears canJump and schedules FinishJumpDelay by name
    /// after 0.1 s, so a held jump reads true at most once per 0.1 s window.
    /// </summary>
    public bool IsJumping {
        get {
            if (owner.coverWeaponCharingLock() || owner.IStransformation || owner.IsStunned || owner.IsDead) { return false; }
            if (!canJump) { return false; }
            if (IsTryingToJump) {
                canJump = false;
                CoroutineUtility.Invoke(true, this, "FinishJumpDelay", 0.1f);
            }
            return IsTryingToJump;
        }
    }

    /// <summary>
    /// Clearing shootingEnabled while the weapon is held makes the next release in IsShooting
    /// return false instead of firing.
    /// </summary>
    public void SwitchToWeapon() {
        if (lastPressWeaponButton) {
            shootingEnabled = false;
        }
    }

    bool _aimingWithSimpleWeaponButton {
        get {
            return pressingWeaponButton;
        }
    }
    
    /// <summary>
    /// True after DoubleFirst is cleared, which ApplyButtons does on each jump release.
    /// </summary>
    public bool IsDoubleClick {
        get {
            return !DoubleFirst;
        }
    }
    
    /// <summary>
    /// Fires on the release edge: a read while held records the press, and the first read after
    /// release returns true, unless SwitchToWeapon cleared shootingEnabled, in which case it
    /// re-enables shooting and returns false. A press that starts and ends between two reads is
    /// never seen.
    /// </summary>
    public bool IsShooting {//切换武器时获取是否射击
        get {
            if (owner.IStransformation || owner.IsStunned || owner.IsDead || owner.WaitBoomDead) { return false; }
            if (pressingWeaponButton) {
                lastPressWeaponButton = true;
            }
            else if (lastPressWeaponButton) {
                lastPressWeaponButton = false;
                if (!shootingEnabled) {
                    shootingEnabled = true;
                    return false;
                }
                return true;
            }
            return false;
        }
    }
    
    /// <summary>
    /// Same release-edge logic as IsShooting, without the switch suppression.
    /// </summary>
    public bool IspressingItem {
        get {
            if (owner.IStransformation) { return false; }
            if (owner.coverWeaponCharingLock() || owner.IsStunned || owner.ISResidentEvil || owner.IsDead || owner.WaitBoomDead) { return false; }
            if (pressingItemButton) {
                lastPressTiemButton = true;
            }
            else if (lastPressTiemButton) {
                lastPressTiemButton = false;
                return true;
            }
            return false;
        }
    }
    
    public void OnEnable() {
        Singleton<Scheduler>.Instance.Schedule(this);
    }
    
    public void OnDisable() {
        Singleton<Scheduler>.Instance.Unschedule(this);
    }
    
    /// <summary>
    /// Binary: 1 while the weapon is held, else 0, compared in update against _shootRatio (0.3).
    /// </summary>
    float aimingRatio() {
        if(_aimingWithSimpleWeaponButton) {
            return 1f;
        }
        return 0f;
    }
    
    public bool IsCharingWeapon {
        get {
            if (owner.IStransformation || owner.IsDead) { return false; }
            return pressingWeaponButton && shootingEnabled;
        }
    }
    
    /// <summary>
    /// owner is fetched before Reset.
    /// </summary>
    void Awake() {
        owner = GetComponent<Player>();
        Reset();
    }
    
    void FinishJumpDelay() {
        canJump = true;
    }
    
    void FinishFireWeaponDelay() {
        canShoot = true;
    }
    
    FP automaticMoveRatio = FP.Zero;

    FP moveDelayRatio = FP.Zero;
    /// <summary>
    /// The step is 0.2 per call, clamped to 0..1, so holding right from rest gives 0.2, 0.4, 0.6,
    /// 0.8 and then 1.0 on the fifth call. With no arrow or both arrows the output drops to zero at
    /// once while the ramp decays; after two idle calls from 1.0, pressing again resumes at 0.8.
    /// </summary>
    public void UpdateMovingDirection(float moveRatio) {
        bool noCross = true;
        if (pressingLeftArrow && pressingRightArrow) {
            lastMoveRatio = FP.Zero;
        }
        else if (pressingLeftArrow) {
            lastMoveRatio = -FP.One;
            noCross = false;
        }
        else if (pressingRightArrow) {
            lastMoveRatio = FP.One;
            noCross = false;
        }
        else {
            lastMoveRatio = FP.Zero;
        }
        if (noCross) {
            moveDelayRatio -= 0.2f;
            if (moveDelayRatio < FP.Zero) {
                moveDelayRatio = FP.Zero;
            }
        }
        else {
            moveDelayRatio += 0.2f;
            if (moveDelayRatio > FP.One) {
                moveDelayRatio = FP.One;
            }
        }
        lastMoveRatio *= moveDelayRatio;
    }
    
    public byte ButtonSave { get; private set; }
    
    /// <summary>
    /// Bit layout: 1 left, 2 right, 4 up/jump, 16 weapon, 32 item; a disabled button reads as
    /// released.
    /// </summary>
    public void ApplyButtons(byte buttons) {
        ButtonSave = buttons;
        if ((buttons & 1) != 0 && isEnable(GameInput.GameButton.Left) ) {
            if (!pressingLeftArrow) {
                pressingLeftArrow = true;
            }
        }
        else {
            if (pressingLeftArrow) {
                pressingLeftArrow = false;
            }
        }

        if ((buttons & 2) != 0 && isEnable(GameInput.GameButton.Right)) {
            if (!pressingRightArrow) {
                pressingRightArrow = true;
            }
        }
        else {
            if (pressingRightArrow) {
               pressingRightArrow = false;
            }
        }
        
        // The swap comes after the enable mask, so the mask acts on the physical button: with Left
        // disabled, pressing right still moves left.
        if(IsbyConfused) {
            bool t = pressingLeftArrow;
            pressingLeftArrow = pressingRightArrow;
            pressingRightArrow = t;
        }
        
        if ((buttons & 4) != 0 && isEnable(GameInput.GameButton.Up)) {
            if (!pressingJumpButton) {
                pressingJumpButton = true;
            }
        }
        else {
            if (pressingJumpButton) {
                pressingJumpButton = false;
                DoubleFirst = false;
            }
        }
        
        if ((buttons & 16) != 0 && isEnable(GameInput.GameButton.Weapon)) {
            if (!pressingWeaponButton) {
                pressingWeaponButton = true;
                // Each new weapon press starts the zone counter at 3; update zeroes it once aiming
                // falls below 0.3.
                _timeInShootZone = _neededTimeInShootZone;
            }
        }
        else {
            if (pressingWeaponButton) {
                pressingWeaponButton = false;
            }
        }
        
        if ((buttons & 32) != 0 && isEnable(GameInput.GameButton.Item)) {
            if (!pressingItemButton) {
                pressingItemButton = true;
            }
        }
        else {
            if (pressingItemButton) {
                pressingItemButton = false;
            }
        }
    }
    
    private Player owner;
    bool pressingLeftArrow;
    bool pressingRightArrow;
    bool pressingJumpButton;
    bool pressingWeaponButton;
    bool pressingItemButton;
    FP lastMoveRatio;
    bool canJump = true;
    bool canShoot = true;
    bool lastPressWeaponButton;
    bool lastPressTiemButton;
    private float _aimingDelay;
    private float _lastAimingAngle;
    float _shootRatio=0.3f;
    int _neededTimeInShootZone = 3;
    int _timeInShootZone;
    bool shootingEnabled = true;
    /// <summary>
    /// Restores all five buttons to enabled without raising _onEnableSet, and leaves the
    /// last-pressed flags, shootingEnabled and the move ramp as they were.
    /// </summary>
    public void Reset(){
        pressingLeftArrow = false;
        pressingRightArrow = false;
        pressingJumpButton = false;
        pressingWeaponButton = false;
        pressingItemButton = false;
        lastMoveRatio = 0;
        canJump = true;
        canShoot = true;
        SpeedRatio = 1f;
        ControlStates = GameInput.GameButton.Left | GameInput.GameButton.Right | GameInput.GameButton.Up | GameInput.GameButton.Weapon | GameInput.GameButton.Item;
    }
    
    /// <summary>
    /// Clearing the last-pressed flags too drops any pending release edge, so the next IsShooting
    /// or IspressingItem read returns false.
    /// </summary>
    public void ResetWeaponAndItemButton() {
        pressingWeaponButton = false;
        pressingItemButton = false;
        lastPressWeaponButton = false;
        lastPressTiemButton = false;
    }
    
    bool fullyManualAiming;
    float lastAimingRatio;
    
    bool weaponButtonDelay;

    public bool DoubleFirst;
    
    public float GetGunAngle() {
        return _lastAimingAngle;
    }
    
    /// <summary>
    /// While _aimingDelay is positive it only counts down by LFPSRatio and the angle stays as it
    /// was.
    /// </summary>
    public void update(float dt) {
        // 瞄准延时
        if(_aimingDelay <= 0) {
            // During continuous launch the default angle is kept and the shoot-zone logic is
            // skipped.
            if (owner.coverWeaponContinuousLaunch()) {
                _lastAimingAngle = owner.weapon.GetWeaponDefauatAngle().AsFloat();
                return;
            }
            if (aimingRatio() < _shootRatio) {
                // -1 is what GetGunAngle returns while the weapon is not held.
                _lastAimingAngle = -1;
                _timeInShootZone = 0;
            }
            else {
                _lastAimingAngle = owner.weapon.GetWeaponDefauatAngle().AsFloat();
            }
        } else {
            _aimingDelay -= FPSManager.sharedManager.LFPSRatio;
        }
    }
    
    /// <summary>
    /// Every bit of state must be enabled: isEnable(Left | Right) is false if either is off.
    /// </summary>
    public bool isEnable(GameInput.GameButton state) {
        return (ControlStates & state) == state;
    }
    /// <summary>
    /// Listeners receive only the mask passed in, not the resulting ControlStates.
    /// </summary>
    public void setEnable(GameInput.GameButton state, bool value) {
        if (value) {
            ControlStates = ControlStates | state;
        }
        else {
            ControlStates = ControlStates & ~state;
        }
        if (_onEnableSet != null) {
            _onEnableSet(state);
        }
    }
}
