/// <summary>
/// The kind of buff a player carries.
/// </summary>
public enum BuffType
{
    kBuffType_NoBuff,
    kBuffType_Confusion,
    kBuffType_FirePotion,
    kBuffType_GrowBline,
    kBuffType_InvisibleBuff,
    kBuffType_IronDrumBuff,
    kBuffType_SuckBloodPotion,
    kBuffType_WheelJack,
}
