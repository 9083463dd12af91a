/*
 * Keeps per-weapon progress in memory and in a binary file under the app's persistent data path:
 * an experience value, plus ability levels grouped by proficiency level. The first Instance access
 * reads the file. Reading ends when the stream runs out, and any of the seven default weapons not
 * yet present is then added and the file rewritten. SaveData writes every record back, and
 * GetSerializebleWeaponAbilityData flattens the ability levels into a fixed 35-slot array.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

public class GameSaveData
{
    private static GameSaveData instance = null;
	//save data names 

    private const string weaponDataName = "weaponData";

    //save data
    private Dictionary<Int16, SaveDataWeaponData> weaponDatas = new Dictionary<short, SaveDataWeaponData>();
	public static GameSaveData Instance
    {
        get
        {
            // Lazy creation reads the file right away, so the first caller pays for the disk read.
            if (instance == null)
            {
                instance = new GameSaveData();
				instance.ReadData();
            }
		return instance;
        }
    }

#region inner method

    private void SaveWeaponGameData()
    {
        // FileMode.Create truncates any existing file, so each save replaces the whole file. Each
        // record is written as an Int16 id, the proficiency value and an Int16 level count. Then
        // comes, for each level, an Int16 count followed by that many Int16 ability levels.
        FileStream fs = new FileStream(Application.persistentDataPath + "/" + weaponDataName + ".byte", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(fs);
        foreach (KeyValuePair<Int16, SaveDataWeaponData> d in weaponDatas)
        {
            SaveDataWeaponData data = d.Value;
            //write a weapondata
            writer.Write((Int16)data.id);
            writer.Write(data.weaponProficiency);
            writer.Write((Int16)data.abilitiesLevel.Count);
            // Levels are looked up with the loop index 0 to Count-1, which matches the keys
            // ReadWeaponGameData assigns when it rebuilds them.
            for (Int16 i = 0; i < data.abilitiesLevel.Count; i++)
            {
                List<Int16> abilityData = data.abilitiesLevel[i];
                writer.Write((Int16)abilityData.Count);
                for (int j = 0; j < abilityData.Count; j++)
                {
                    writer.Write(abilityData[j]);
                }
            }
        }
        writer.Close();
        fs.Close();
        fs.Dispose();
    }

    private void ReadWeaponGameData()
    {
        weaponDatas.Clear();
        try
        {
            // OpenOrCreate makes an empty file when none exists. A first run therefore hits
            // EndOfStream on the first ReadInt16 and goes to CheckWeaponSaveData, which fills in
            // the defaults and saves.
            FileStream fs = new FileStream(Application.persistentDataPath + "/" + weaponDataName + ".byte", FileMode.OpenOrCreate);
            BinaryReader reader = new BinaryReader(fs);
            try
            {
                //read a data
                while (true)
                {
                    Int16 weaponID = reader.ReadInt16();
                    // Read as two bytes, so the proficiency value written by SaveWeaponGameData
                    // must also take two bytes for the following fields to line up.
                    Int16 weaponExp = reader.ReadInt16();
                    Dictionary<Int16, List<Int16>> abilitiesRead = new Dictionary<short, List<short>>();
                    Int16 proficiencyLevelCount = reader.ReadInt16();
                    for (Int16 proficiencyIndex = 0; proficiencyIndex < proficiencyLevelCount; proficiencyIndex++)
                    {
                        Int16 abilityCount = reader.ReadInt16();
                        List<Boolean> positionType = new List<Boolean>(); 
                        List<Int16> abilitiesData = new List<Int16>();
                        for (Int16 i = 0; i < abilityCount; i++)
                        {
                            Int16 anAbilityLevel = reader.ReadInt16();
                            abilitiesData.Add(anAbilityLevel);
                        }

                        // The level index becomes the key, so levels come back keyed 0, 1, 2 and
                        // so on in file order.
                        abilitiesRead.Add(proficiencyIndex, abilitiesData);
                    }
                    SaveDataWeaponData weaponData = new SaveDataWeaponData((EquipmentIds)weaponID,weaponExp,abilitiesRead);
                    weaponDatas.Add(weaponID, weaponData);
                }
            }
            catch (EndOfStreamException)
            {
                reader.Close();
                fs.Close();
                CheckWeaponSaveData();
                return;
            }
        }
        catch (FileNotFoundException)
        {
            CreateDefaultWeaponData();
            return;
        }
    }

#endregion

#region public method

    public void ReadData()
    {
        ReadWeaponGameData();
    }

    

    public void SaveData()
    {
        SaveWeaponGameData();
    }

    public void CreateDefaultData()
	{
        // Public reset: replaces all in-memory weapon data with the defaults and writes them to
        // disk.
        CreateDefaultWeaponData();
	}

    private void CreateDefaultWeaponData()
    {
        weaponDatas.Clear();
        // The harpoon gets no ability levels. The water cannon gets four levels holding 1, 1, 2
        // and 1 zeros, and the other five weapons get four levels holding 1, 2, 2 and 1 zeros.
        weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponHarpoonGunV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponHarpoonGunV1, 0, new Dictionary<Int16, List<Int16>>()));//harpoonv1

        weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponWaterCannonV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponWaterCannonV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16>{ 0x0 } }, { 1, new List<Int16> { 0 } }, { 2, new List<Int16> { 0, 0} },{ 3, new List<Int16> { 0 } } }));
        weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponMagnumV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponMagnumV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16> { 0x0 } }, { 1, new List<Int16> { 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponLmgV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponLmgV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16>{ 0x0 } }, { 1, new List<Int16> { 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 }  } }));
        weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponArRifleV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponArRifleV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16>{ 0x0 } }, { 1, new List<Int16> { 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponLauncherV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponLauncherV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16> { 0x0 } }, { 1, new List<Int16>{ 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponSniperRifleV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponSniperRifleV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16>{ 0x0 } }, { 1, new List<Int16> { 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        SaveWeaponGameData();
    }

	/// <summary>
	/// check if a register data is exists 
	/// </summary>
    private void CheckWeaponSaveData()
    {
        // Existing entries are kept and only missing weapon ids are added. The file is rewritten
        // even when nothing was added.
        if (!weaponDatas.ContainsKey((short)EquipmentIds.kEquipmentId_weaponHarpoonGunV1))
            weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponHarpoonGunV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponHarpoonGunV1,0));
        if (!weaponDatas.ContainsKey((short)EquipmentIds.kEquipmentId_weaponWaterCannonV1))
        {
            weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponWaterCannonV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponWaterCannonV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16> { 0x0 } }, { 1, new List<Int16> { 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        }
        if (!weaponDatas.ContainsKey((short)EquipmentIds.kEquipmentId_weaponMagnumV1))
        {
            weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponMagnumV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponMagnumV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16> { 0x0 } }, { 1, new List<Int16> { 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        }
        if (!weaponDatas.ContainsKey((short)EquipmentIds.kEquipmentId_weaponLmgV1))
        {
            weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponLmgV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponLmgV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16>{ 0x0 } }, { 1, new List<Int16> { 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        }
        if (!weaponDatas.ContainsKey((short)EquipmentIds.kEquipmentId_weaponArRifleV1))
        {
            weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponArRifleV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponArRifleV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16> { 0x0 } }, { 1, new List<Int16> { 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        }
        if (!weaponDatas.ContainsKey((short)EquipmentIds.kEquipmentId_weaponLauncherV1))
        {
            weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponLauncherV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponLauncherV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16> { 0x0 } }, { 1, new List<Int16>{ 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        }
        if (!weaponDatas.ContainsKey((short)EquipmentIds.kEquipmentId_weaponSniperRifleV1))
        {
            weaponDatas.Add((short)EquipmentIds.kEquipmentId_weaponSniperRifleV1, new SaveDataWeaponData(EquipmentIds.kEquipmentId_weaponSniperRifleV1, 0, new Dictionary<Int16, List<Int16>>
            { { 0, new List<Int16>{ 0x0 } }, { 1, new List<Int16> { 0, 0 } }, { 2, new List<Int16> { 0, 0 } }, { 3, new List<Int16> { 0 } } }));
        }
        SaveWeaponGameData();
    }
    /// <summary>
    /// Returns the live dictionary, not a copy, so changes made by callers are written on the next
    /// SaveData.
    /// </summary>
    public Dictionary<Int16, SaveDataWeaponData> GetWeaponDatas()
    {
        return weaponDatas;
    }

    public WeaponAbilitySerializebleData[] GetSerializebleWeaponAbilityData()
    {
		// The size 35 matches the default set: harpoon 0, water cannon 1+1+2+1 = 5, and the five
		// others 6 each, giving 0 + 5 + 30 = 35. Slots after the last ability written stay null.
		WeaponAbilitySerializebleData[] wasdList = new WeaponAbilitySerializebleData[35];
        int index = 0;
        foreach (KeyValuePair<Int16, SaveDataWeaponData> d in weaponDatas)//all equipments
        {
            for (Int16 i = 0; i < d.Value.abilitiesLevel.Count; i++)//all proficiency,equipmentid
            {
                for (Int16 j = 0; j < d.Value.abilitiesLevel[i].Count; j++)//all abilities
                {
					WeaponAbilitySerializebleData wasd;
					wasd = new WeaponAbilitySerializebleData();
					// Each entry carries its weapon key, level index and ability index next to the
					// level value; playerId is always 0 here, and entries follow the dictionary's
					// enumeration order.
					wasd.playerId = 0;
					wasd.weaponId = d.Key;//EquipmentId of weapon
					wasd.proficiencyLevel = i;
					wasd.abilityIndex = j;
					wasd.abilityLevel = d.Value.abilitiesLevel[i][j];
					wasdList [index] = wasd;
                    index++;
                }
            }
        }
		return wasdList;
    }
#endregion
}
