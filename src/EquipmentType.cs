/// <summary>
/// What a pickup holds: a weapon (index into WeaponDataList) or an item (index into ItemDataList).
/// </summary>
public enum EquipmentType
{
    Weapon,
    Item,
}
