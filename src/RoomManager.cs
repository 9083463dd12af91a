/*
 * Holds the current room's players, settings and a per-player weapon ability table rebuilt from a
 * flat array of records. A lookup returns one player's table, keyed by weapon id, then proficiency
 * level, then ability index.
 */
using System;
using System.Collections.Generic;
using static MessageDefinition;
using NetworkMessage;

public class RoomManager : Singleton<RoomManager>
{
    private Dictionary<uint, Dictionary<short, Dictionary<short, List<short>>>> playersWeaponAbilityDatas; // [playerId][weaponId][proficiencyLevel][index]

    public string RoomId { get; set; }
    public int PlayerCount { get; set; }
    public PlayerProfileInfo[] PlayerInfos { get; set; }
    public uint SelfId { get; set; }
    public int GameTime { get; set; }
    public void DeserializePlayersWeaponAbilityData(WeaponAbilitySerializebleData[] datas)
    {
        // Replaces any earlier table entirely, so after each call the table holds only the given
        // records.
        playersWeaponAbilityDatas=new Dictionary<uint,Dictionary<short,Dictionary<short,List<short>>>>();
        for (int i = 0; i < datas.Length; i++)
        {
            var data = datas[i];
            if (!playersWeaponAbilityDatas.ContainsKey(data.playerId))
                playersWeaponAbilityDatas.Add(data.playerId, new Dictionary<short, Dictionary<short, List<short>>>());
            if (!playersWeaponAbilityDatas[data.playerId].ContainsKey(data.weaponId))
                playersWeaponAbilityDatas[data.playerId].Add(data.weaponId, new Dictionary<short, List<short>>());
            if (!playersWeaponAbilityDatas[data.playerId][data.weaponId].ContainsKey(data.proficiencyLevel))
                playersWeaponAbilityDatas[data.playerId][data.weaponId].Add(data.proficiencyLevel, new List<short>());
            // Pads the list with zeros up to the index: abilityIndex 3 on an empty list adds four
            // zeros, then slot 3 gets the level. A repeated record overwrites the earlier one.
            while(playersWeaponAbilityDatas[data.playerId][data.weaponId][data.proficiencyLevel].Count<=data.abilityIndex)
            {
                playersWeaponAbilityDatas[data.playerId][data.weaponId][data.proficiencyLevel].Add(0);
            }
            playersWeaponAbilityDatas[data.playerId][data.weaponId][data.proficiencyLevel][data.abilityIndex] = data.abilityLevel;
        }
    }
    public Dictionary<short, Dictionary<short, List<short>>> GetPlayerWeaponAbilityDataByPlayerId(uint playerId)
    {
        // DeserializePlayersWeaponAbilityData must have run first, because the table is null until
        // then. Returns the stored dictionary itself, or null for an unknown player.
        if (playersWeaponAbilityDatas.ContainsKey(playerId))
            return playersWeaponAbilityDatas[playerId];
        else
            return null;
    }
}
