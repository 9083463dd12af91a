using System;

/// <summary>
/// One ability level of one player's weapon, as a flat record: RoomManager rebuilds the per-player
/// map from an array of these.
/// </summary>
[Serializable]
public class WeaponAbilitySerializebleData
{
    public uint playerId;
    public short weaponId;
    public short proficiencyLevel;
    public short abilityIndex;
    public short abilityLevel;
}
