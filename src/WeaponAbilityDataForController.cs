/// <summary>
/// One ability slot of a weapon's proficiency controller: whether it is unlocked, and its level.
/// </summary>
public class WeaponAbilityDataForController
{
    public bool available;
    public short abilityLevel;
}
