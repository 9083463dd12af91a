/*
 * Keeps one integer bullet addition per ability level, built from float parameters or taken from a
 * given list.
 */
using System.Collections.Generic;
using TrueSync;
public class AddBulletAbility : WeaponAbility
{
    private List<int> bulletAdditions = new List<int>();

    public AddBulletAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) : base(maxLevel, parameters1, parameters2, parameters3)
    {
        // A lone -1 in parameters1 means no values; otherwise it needs at least maxLevel entries,
        // each truncated to int.
        if (parameters1.Count >1 || parameters1[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                bulletAdditions.Add((int)parameters1[i]);
            }
        }
    }

    public AddBulletAbility(short maxLevel, List<int> bulletAdditions) :base(maxLevel) 
    {
        this.bulletAdditions = bulletAdditions;
    }
    public void SetBulletAddition(List<int> bulletAdditions)
    {
        this.bulletAdditions = bulletAdditions;
    }
}
