/// <summary>
/// Item ids. Each real item's value is its index in ItemDataList, from kItemId_TimeBomb (0) to
/// kItemId_InvisibleCloak (13); kItemId_Null lies below every real id and kItemId_noItem means no
/// item held.
/// </summary>
public enum ItemIds
{
    kItemId_Null = -2,
    kItemId_noItem = -1,
    kItemId_TimeBomb = 0,
    kItemId_ConfusionPotion,
    kItemId_GrowBlindPotion,
    kItemId_Portal,
    kItemId_WheelJack,
    kItemId_IronDrum,
    kItemId_SoberPotion,
    kItemId_FirePotion,
    kItemId_AprilFoolGift,
    kItemId_SuckBloodPotion,
    kItemId_GazeOfLaden,
    kItemId_Ultrasonic,
    kItemId_EnemyDetector,
    kItemId_InvisibleCloak,
}
