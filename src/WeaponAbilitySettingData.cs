using System;
using System.Collections.Generic;

/// <summary>
/// One ability that a weapon unlocks at a proficiency level (1-based). Each parameter list holds a
/// value per ability level, or a lone -1 when the ability does not use it.
/// </summary>
[Serializable]
public class WeaponAbilitySettingData
{
    public EquipmentIds weaponId;
    public short proficiencyLevel;
    public WeaponAbilityType type;
    public short maxLevel;
    public List<float> parameters1;
    public List<float> parameters2;
    public List<float> parameters3;
}
