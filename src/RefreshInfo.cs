using System;

/// <summary>
/// One possible chest roll: itIndex indexes WeaponDataList or ItemDataList by EquipType, Number is
/// the ammo or uses given, and Roll is the weight of the pick.
/// </summary>
[Serializable]
public class RefreshInfo
{
    public EquipmentType EquipType;
    public int itIndex;
    public int Number;
    public int Roll;
}
