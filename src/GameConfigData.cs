using System;
using System.Collections.Generic;

/// <summary>
/// The game's config tables, read by StaticData.Init from Resources/gameData.bytes with
/// BinaryFormatter.
/// </summary>
[Serializable]
public class GameConfigData
{
    public List<WeaponData> WeaponDataList;
    public List<ItemData> ItemDataList;
    public List<WeaponAbilitySettingData> WeaponAbilitySettingDataList;
    public List<RefreshData> RefreshDataList;
    public List<RefreshInfo> RefreshInfoList;
    public List<equipData> equipDataList;
    public List<MapData> MapDataList;
    public PlayerData PlayerDataInfo;
    public MatchRuleData MatchRuleDataInfo;
}
