/*
 * Turns AI decisions into button input for one player. On each tick, UpdatePlayerAI does one of
 * two things: if the owner is dead it clears the flags and targets; otherwise it resets the
 * per-tick look and move fields and hands this component to PlayerBehavior to set them. In both
 * cases UpdateInput then packs the five pressed flags into one byte of ButtonFlags bits and passes
 * it to PlayerControl.
 */
using UnityEngine;
using TrueSync;

public class PlayerAIControl : MonoBehaviour
{
    public Player OwnerPlayer;
    public PlayerControl control;
    
    //Ai的Move逻辑所需变量
    public bool HasLookLeftLevel = false;
    public LevelCollisionTypes LookLeftLevelType = LevelCollisionTypes.NoCollision;
    public bool LookLeftHazard;
    public bool HasLookRightLevel = false;
    public LevelCollisionTypes LookRightLevelType = LevelCollisionTypes.NoCollision;
    public bool LookRightHazard;
         
    //attack
    public Player EnemyPlayer;
    public Player attackorPlayer;
    public bool wannaPressWeapon;
    public bool wannaPressItem;
    public TSVector2 moveDirection;
    
    //Pickup
    public ItemChassis PickUpItemChassis;

    /// <summary>
    /// Clears every pressed flag, both target players and MoveUnderThePlan, and always returns
    /// true; the wanna flags, moveDirection and look fields keep their values.
    /// </summary>
    public bool DeadTouchLift()
    {
        _isLeftMoveButtonPressed = false;
        _isRightMoveButtonPressed = false;
        _isJumpButtonPressed = false;
        _isBaitButtonPressed = false;
        _isWeaponButtonPressed = false;
        EnemyPlayer = null;
        attackorPlayer = null;
        MoveUnderThePlan = FP.Zero;
        return true;
    }


    /// <summary>
    /// Resets only the two look flags and moveDirection; the look types and hazard flags keep their
    /// last values.
    /// </summary>
    private void beforeUpdateAi()
    {
        HasLookRightLevel = false;
        HasLookLeftLevel = false;
        moveDirection = TSVector2.Zero;
    }

    public void UpdateInput()
    {
        // Rebuilt from zero so a released button drops out; a dead player sends 0.
        ButtonState = 0;
        if (_isLeftMoveButtonPressed)
        {
            ButtonState |= (byte)ButtonFlags.Left;
        }
        if (_isRightMoveButtonPressed)
        {
            ButtonState |= (byte)ButtonFlags.Right;
        }
        if (_isJumpButtonPressed)
        {
            ButtonState |= (byte)ButtonFlags.Jump;
        }
        if (_isWeaponButtonPressed)
        {
            ButtonState |= (byte)ButtonFlags.Attack;
        }
        if (_isBaitButtonPressed)
        {
            ButtonState |= (byte)ButtonFlags.Bait;
        }
        control.ApplyButtons(ButtonState);
    }

    //玩家AI
    public void UpdatePlayerAI()
    {
        //如果死亡，则终止该AI
        if (OwnerPlayer.IsDead)
        {
            DeadTouchLift();
        }
        else
        {
            beforeUpdateAi();
            PlayerBehavior.Instance.UpdatePlayerAI(this, OwnerPlayer);
        }
        UpdateInput();
    }

    /// <summary>
    /// 调试Ai所需变量区
    /// </summary>
    private byte ButtonState;
    //Move输入
    public bool _isLeftMoveButtonPressed = false;
    public bool _isRightMoveButtonPressed = false;
    //Jump输入
    public bool _isJumpButtonPressed = false;
    public bool _isBaitButtonPressed = false;
    public bool _isWeaponButtonPressed = false;

    //随机移动的探针
    public FP MoveUnderThePlan = FP.Zero;
}
