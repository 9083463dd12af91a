/*
 * Keeps, for each ability level, a flat integer damage addition and a fixed-point percentage
 * addition, read from the first two float parameter lists or passed in directly; the setters swap
 * either list or both at once.
 */
using System.Collections.Generic;
using TrueSync;
public class AddBulletDamageAbility : WeaponAbility
{
    private List<int> damageAdditions = new List<int>();

    private List<FP> damageAdditionPercents = new List<FP>();

    public AddBulletDamageAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) : base(maxLevel, parameters1, parameters2, parameters3)
    {
        if (parameters1.Count > 1 || parameters1[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                damageAdditions.Add((int)parameters1[i]);
            }
        }

        // The percent list is filled by its own check, so one list can stay empty while the other
        // has maxLevel entries.
        if (parameters2.Count > 1 || parameters2[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                damageAdditionPercents.Add((FP)parameters2[i]);
            }
        }
    }

    /// <summary>
    /// The given lists are stored by reference, not copied.
    /// </summary>
    public AddBulletDamageAbility(short maxLevel, List<int> additions, List<FP> additionPercents) :base(maxLevel) 
    {
        damageAdditions = additions;
        damageAdditionPercents = additionPercents;
    }

    public void SetDamageAddition(List<int> additions)
    {
        damageAdditions = additions;
    }

    public void SetDamageAdditionPercents(List<FP> additionPercents)
    {
        damageAdditionPercents = additionPercents;
    }

    public void SetDamageAddition(List<int> additions, List<FP> additionPercents)
    {
        damageAdditions = additions;
        damageAdditionPercents = additionPercents;
    }
}
