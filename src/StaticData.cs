/*
 * Loads the game's configuration table once with BinaryFormatter and serves lookups from it. Init
 * must run before any getter, since each getter reads the static instance directly. It prefers a
 * file at a fixed external storage path and otherwise uses the bundled gameData resource.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class StaticData
{

    private static GameConfigData _instance = null;

    public static void Init()
    {
        try
        {
            BinaryFormatter bf = new BinaryFormatter();
            string gameConfigDataPath = Path.Combine("/storage/emulated/0/$MuMu共享文件夹", "gameData.bytes");
            
            // The external file, when present, takes precedence over the bundled copy.
            if (File.Exists(gameConfigDataPath))
            {
                FileStream fs = File.OpenRead(gameConfigDataPath);
                _instance = (GameConfigData)bf.Deserialize(fs);
            }
            else
            {
                byte[] data = (Resources.Load("gameData") as TextAsset).bytes;
                MemoryStream ms = new MemoryStream(data);
                _instance = (GameConfigData)bf.Deserialize(ms);
            }

        }
        catch (IndexOutOfRangeException e)
        {
            Debug.LogError(e.StackTrace);
        }

    }

    public static GameConfigData Instance
    {
        get
        {
            return _instance;
        }
    }

    public static WeaponData GetWeaponData(EquipmentIds eid)
    {
        // List.Find returns null when no entry has this id.
        WeaponData data = _instance.WeaponDataList.Find(x => x.EquipId == eid);
        return data;
    }

    public static ItemData GetItemData(ItemIds eid)
    {
        ItemData data = _instance.ItemDataList.Find(x => x.ItemId == eid);
        return data;
    }

    private static Dictionary<Int16, List<WeaponAbilitySettingData>> settingDic = new Dictionary<short, List<WeaponAbilitySettingData>>();

    public static List<WeaponAbilitySettingData> GetWeaponAbilitySettings()
    {
        return _instance.WeaponAbilitySettingDataList;
    }


    public static byte GetMatchLevel(int rankLevel)
    {
        // Returns how many leading levelTops entries are at or below rankLevel, stopping at the
        // first larger one. With levelTops 10, 20, 30, a rankLevel of 15 gives 1, and 30 or more
        // gives 3.
        List<int> levels = _instance.MatchRuleDataInfo.levelTops;

        int ret = 0;
        for (; ret < levels.Count; ret++)
        {
            if (rankLevel < levels[ret])
            {
                break;
            }
        }

        return (byte)ret;
    }


}
