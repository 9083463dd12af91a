/*
 * Keeps one integer count of extra bullets per shot for each ability level, read from float
 * parameters or taken from a given list.
 */
using System.Collections.Generic;
using TrueSync;
public class AddBulletCountInOneShotAbility : WeaponAbility
{
    private List<int> addBulletCounts = new List<int>();

    public AddBulletCountInOneShotAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) : base(maxLevel, parameters1, parameters2, parameters3)
    {
        // Skipped when parameters1 is a single -1; otherwise entries 0 to maxLevel-1 are cast to
        // int, so a shorter list throws.
        if (parameters1.Count > 1 || parameters1[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                addBulletCounts.Add((int)parameters1[i]);
            }
        }
    }

    public AddBulletCountInOneShotAbility(short maxLevel, List<int> addBulletCounts) : base(maxLevel) 
    {
        this.addBulletCounts = addBulletCounts;
    }
    public void SetAddBulletCounts(List<int> addBulletCounts)
    {
        this.addBulletCounts = addBulletCounts;
    }
}
