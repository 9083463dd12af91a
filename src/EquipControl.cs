/*
 * Tracks which consumable item the owner holds and how many uses remain, and runs that item's
 * effect when it is used. UseItem checks the id against the static item table, counts the use
 * through ThrownEquip, fires onItemUse, then builds the matching item object with the owner and
 * item data and applies its effect, and finally rechecks invisibility. switchToWeapon and
 * RemoveItem change the held id and notify listeners. AddThrownDynamiteWithWeapon turns a start
 * point and a target point into a launch velocity and spin, then spawns a time bomb in the front
 * graphics layer.
 */
using TrueSync;
using UnityEngine;

public class EquipControl : MonoBehaviour {
	public delegate void OnItemUse (ItemIds id);
	public delegate void OnItemChange (ItemIds id);

	/// <summary>
	/// Raised on every accepted use and on removal. It is null-checked before each call, so having
	/// no subscriber is allowed.
	/// </summary>
	public event OnItemUse onItemUse;
	public event OnItemChange onItemChange;
    public Player OwnerPlayer;

	/// <summary>
	/// Compared by enum order in HasItem and UseItem, so the relative order of the ItemIds values
	/// matters.
	/// </summary>
	public ItemIds currentEquipCId = ItemIds.kItemId_noItem;
    /// <summary>
    /// Remaining uses. HasItem treats zero or below as holding nothing.
    /// </summary>
    public int ThrownNumber { get; set; }
	// Use this for initialization
	void Start() {
    }

	/// <summary>
	/// Only the held id changes here; ThrownNumber is left as it was, so callers set the count
	/// separately.
	/// </summary>
	public void switchToWeapon(ItemIds weaponId){
		currentEquipCId = weaponId;
		if(onItemChange != null)
			onItemChange(weaponId);
	}

	/// <summary>
	/// 目前发送一个删除物品的事件，这里仅用于播放删除物品的音效。
	/// </summary>
	public void RemoveItem()
	{
		// Because the id is reset before the event fires, onItemUse listeners receive
		// kItemId_noItem on removal, not the removed id.
		ThrownNumber = 0;

		currentEquipCId = ItemIds.kItemId_noItem;
		
		//播放音效
		if(onItemUse != null)
			onItemUse(currentEquipCId);
	}

    public bool HasItem()
    {
        // Both conditions are needed: a valid id with zero uses left still counts as empty.
        return currentEquipCId > ItemIds.kItemId_Null && ThrownNumber > 0;
    }
    public void UseItem() {
        // Ids below kItemId_TimeBomb, or past the end of ItemDataList, are rejected before
        // anything is counted. This keeps the list index below in range.
        if (currentEquipCId < ItemIds.kItemId_TimeBomb || currentEquipCId >= (ItemIds)StaticData.Instance.ItemDataList.Count) {
            DebugUtil.Error("currentItemId outof index : " + currentEquipCId);
            return;
        }

		// A time bomb cannot be used while jumping or airborne; nothing is counted or sent then.
		if (currentEquipCId == ItemIds.kItemId_TimeBomb && (OwnerPlayer.IsJumping || OwnerPlayer.IsOnAir)) return;

		// The use is counted and onItemUse fired before the item's own effect runs.
		ThrownEquip( OwnerPlayer.IsMyself );

        //播放音效
		if(onItemUse != null)
			onItemUse(currentEquipCId);

		// The cast is safe here because the range check above bounds the id to the list.
		ItemData itemData = StaticData.Instance.ItemDataList[(int)currentEquipCId];
		// Each branch creates a fresh item object for a single use and sets its Owner before
		// ItemEffect. An id that is in range but not listed here is still counted and announced,
		// yet gets no effect.
		if (currentEquipCId == ItemIds.kItemId_TimeBomb)
        {
            TimeBombItem item = new TimeBombItem();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if(currentEquipCId == ItemIds.kItemId_ConfusionPotion) {
			ConfusionPotion item = new ConfusionPotion();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
		}
		else if (currentEquipCId == ItemIds.kItemId_GrowBlindPotion)
        {
            GrowBlindPotion item = new GrowBlindPotion();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_Portal)
        {
            Portal item = new Portal();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_WheelJack)
        {
            WheelJack item = new WheelJack();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_IronDrum)
        {
            IronDrum item = new IronDrum();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_SoberPotion)
        {
            SoberPotion item = new SoberPotion();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_FirePotion)
        {
            FirePotion item = new FirePotion();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_AprilFoolGift)
        {
            ApriFoolGift item = new ApriFoolGift();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_SuckBloodPotion)
        {
            SuckBloodPotion item = new SuckBloodPotion();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_GazeOfLaden)
        {
            GazeOfLaden item = new GazeOfLaden();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_Ultrasonic)
        {
            Ultrasonic item = new Ultrasonic();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_EnemyDetector)
        {
            EnemyDetector item = new EnemyDetector();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }
		else if (currentEquipCId == ItemIds.kItemId_InvisibleCloak)
        {
            InvisibleCloak item = new InvisibleCloak();
            item.Owner = OwnerPlayer;
            item.ItemEffect(itemData);
        }

        // Runs after every use that passes the checks, whatever the item was.
        PlayerUnitily.CheckInvisible(OwnerPlayer);
    }

	public void ThrownEquip( bool IsMyself )
	{
	    // No lower bound is applied, and the IsMyself argument does not change the result.
	    ThrownNumber--;
	}

	/// <summary>
	/// 右手拿炸弹的情况。
	/// </summary>
	/// <param name="weaponStartPosition"></param>
	/// <param name="throwTargetPosition"></param>
	public void AddThrownDynamiteWithWeapon(TSVector2 weaponStartPosition, TSVector2 throwTargetPosition)
    {
        bool acceptLongRangeDynamite = false;
        bool acceptMediumRangeDynamite = false;
        bool acceptMiniDynamite = false;
        bool acceptStickyBomb = false;
        bool acceptFireDynamite = false;

        if (acceptStickyBomb || acceptFireDynamite)
        {
            throwTargetPosition = weaponStartPosition + new TSVector2(throwTargetPosition.X < weaponStartPosition.X ? -100 : 100, 200);
        }

        // With every flag false, the height threshold stays 200, the arc ratio 0.2, the speed 10
        // and the spin 10.
        FP targetLength = TSVector2.Distance(throwTargetPosition, weaponStartPosition);
        float heightInCaller = 200;
        if (acceptMediumRangeDynamite) {
            heightInCaller = 100;
        }
        else if(acceptMiniDynamite) {
            heightInCaller = 50;
        }
        else if (acceptStickyBomb) {
            heightInCaller = 0;
        } 
        else if (acceptFireDynamite) {
            heightInCaller = 0;
        }
        else if (acceptLongRangeDynamite) {
            heightInCaller = 0;
        }

        FP angle;
        // Short throws are aimed straight at the target. Longer throws aim above it by ratio ×
        // distance. For example, start (0,0) and target (300,0) give a distance of 300, which is
        // at least 200, so the angle is atan2(0 + 60, 300), about 11.3°.
        if (targetLength < heightInCaller)
        {
            angle = TSMath.Atan2(throwTargetPosition.Y - weaponStartPosition.Y,
                                 throwTargetPosition.X - weaponStartPosition.X);
        }
        else
        {
            float ratio = 0.2f; // 炸弹的抛物线效果，越大抛物线越明显。
            if (acceptMediumRangeDynamite) {
                ratio = 0.17f;
            }
            else if(acceptMiniDynamite) {
                ratio = 3.5f;
            }
            else if (acceptStickyBomb) {
                ratio = 5;
            } 
            else if (acceptFireDynamite) {
                ratio = 5;
            }
            else if (acceptLongRangeDynamite) {
                ratio = 0;
            }

            angle = TSMath.Atan2(throwTargetPosition.Y + targetLength * ratio - weaponStartPosition.Y,
                                 throwTargetPosition.X - weaponStartPosition.X);
        }

        float throwSpeed = 10;//抛物线终点越近越小，反过来
        if (acceptMediumRangeDynamite)
        {
            throwSpeed = 20;
        }
        else if(acceptMiniDynamite) {
            throwSpeed = 10;
        }
        else if (acceptStickyBomb) {
            throwSpeed = 20;
        } 
        else if (acceptFireDynamite) {
            throwSpeed = 16;
        }
        else if (acceptLongRangeDynamite) {
            throwSpeed = 9;
        }

        // The launch direction comes from the angle, scaled to throwSpeed. In the example above
        // this is about (9.8, 1.96).
        TSVector2 velocity = new TSVector2(TSMath.Cos(angle) * throwSpeed, TSMath.Sin(angle) * throwSpeed);

        float rotationSpeed = 10;
        if (acceptMiniDynamite || acceptStickyBomb ||acceptFireDynamite || acceptLongRangeDynamite)
        {
            rotationSpeed = 10;
        }
        // The spin is flipped for rightward throws, so the bomb spins at 10 going left and -10
        // going right.
        if (weaponStartPosition.X < throwTargetPosition.X)
        {
            rotationSpeed *= -1;
        }

        // The bomb starts at the weapon position and is tied to OwnerPlayer before it is added to
        // the front layer.
        TimeBomb bomb = TimeBomb.createWithWorld(weaponStartPosition, 0, velocity, rotationSpeed);
        bomb.Owner = OwnerPlayer;
        FrontGraphicsHolder.sharedHolder().addBatchNodeItem(bomb.gameObject, 10);

    }
}
