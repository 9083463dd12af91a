using System.Collections.Generic;

/// <summary>
/// One weapon's saved progress: its proficiency and, per zero-based proficiency level, the level
/// of each ability there.
/// </summary>
public class SaveDataWeaponData
{
    public EquipmentIds id;
    public short weaponProficiency;
    public Dictionary<short, List<short>> abilitiesLevel;

    public SaveDataWeaponData(EquipmentIds id, short proficiency, Dictionary<short, List<short>> abilitiesLevel)
    {
        this.id = id;
        this.weaponProficiency = proficiency;
        this.abilitiesLevel = abilitiesLevel;
    }

    public SaveDataWeaponData(EquipmentIds id, short proficiency)
        : this(id, proficiency, new Dictionary<short, List<short>>())
    {
    }

    public void AbilityUpgrade(short proficiencyLevel, int index)
    {
        abilitiesLevel[proficiencyLevel][index]++;
    }
}
