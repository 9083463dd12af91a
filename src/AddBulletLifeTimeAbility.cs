/*
 * Holds per-level bullet lifetime additions as integers and as fixed-point percentages, both
 * filled from float parameter lists or supplied whole, and reachable as public fields as well as
 * through setters.
 */
using System.Collections.Generic;
using TrueSync;
public class AddBulletLifeTimeAbility : WeaponAbility
{
    public List<int> lifeTimeAdditions = new List<int>();

    public List<FP> lifeTimeAdditionPercents = new List<FP>();

    public AddBulletLifeTimeAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) : base(maxLevel, parameters1, parameters2, parameters3)
    {
        // A single -1 marks parameters1 as unused and leaves lifeTimeAdditions empty; any other
        // list must cover maxLevel entries.
        if (parameters1.Count > 1 || parameters1[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                lifeTimeAdditions.Add((int)parameters1[i]);   
            }
        }
        // parameters2 follows the same -1 rule, independently of parameters1.
        if (parameters2.Count > 1 || parameters2[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                lifeTimeAdditionPercents.Add((FP)parameters2[i]);
            }
        }
    }

    /// <summary>
    /// The caller's lists are kept by reference, so later edits to them change this ability's
    /// values.
    /// </summary>
    public AddBulletLifeTimeAbility(short maxLevel, List<int> additions, List<FP> additionPercents) :base(maxLevel) 
    {
        lifeTimeAdditions = additions;
        lifeTimeAdditionPercents = additionPercents;
    }

    public void SetLifeTimeAddition(List<int> lifeTimeAdditions)
    {
        this.lifeTimeAdditions = lifeTimeAdditions;
    }

    public void SetLifeTimeAdditionPercent(List<FP> lifeTimeAdditionPercents)
    {
        this.lifeTimeAdditionPercents = lifeTimeAdditionPercents;
    }

    public void SetLifeTimeAdditionAndPercent(List<int> lifeTimeAdditions, List<FP> lifeTimeAdditionPercents)
    {
        this.lifeTimeAdditions = lifeTimeAdditions;
        this.lifeTimeAdditionPercents = lifeTimeAdditionPercents;
    }
}
