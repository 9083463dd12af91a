/*
 * Keeps per-level explosion range additions, flat and percentage, as fixed-point lists built from
 * the first two float parameter lists or given directly, with setters to replace either or both.
 */
using System.Collections.Generic;
using TrueSync;
public class AddExplosionRangeAbility : WeaponAbility
{
    protected List<FP> rangeAdditions = new List<FP>();

    protected List<FP> rangeAdditionPercents = new List<FP>();

    public AddExplosionRangeAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) : base(maxLevel, parameters1, parameters2, parameters3)
    {
        // A list made of one -1 leaves rangeAdditions empty; any other list is read for maxLevel
        // entries and must be at least that long.
        if (parameters1.Count > 1 || parameters1[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                rangeAdditions.Add((FP)parameters1[i]);
            }
        }
        // The percent list follows the same rule on its own.
        if (parameters2.Count > 1 || parameters2[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                rangeAdditionPercents.Add((FP)parameters2[i]);
            }
        }
    }

    /// <summary>
    /// Stores the caller's list references as they are.
    /// </summary>
    public AddExplosionRangeAbility(short maxLevel, List<FP> rangeAdditions, List<FP> rangeAdditionPercents):base(maxLevel) 
    {
        this.rangeAdditions = rangeAdditions;
        this.rangeAdditionPercents = rangeAdditionPercents;
    }

    public void SetRangeAdditions(List<FP> rangeAdditions)
    {
        this.rangeAdditions = rangeAdditions;
    }

    public void SetRangeAdditionPercents(List<FP> rangeAdditionPercents)
    {
        this.rangeAdditionPercents = rangeAdditionPercents;
    }

    public void SetRangeAdditionsAndPercents(List<FP> rangeAdditions, List<FP> rangeAdditionPercents)
    {
        this.rangeAdditions = rangeAdditions;
        this.rangeAdditionPercents = rangeAdditionPercents;
    }
}
