/*
 * Stores per-level percentage additions to bullet width and height as fixed-point lists, filled
 * from the first two float parameter lists or given directly, and kept protected so subclasses can
 * read them.
 */
using System.Collections.Generic;
using TrueSync;
public class AddBulletShapeSizeAbility : WeaponAbility
{
    protected List<FP> sizeWidthAdditionPercents = new List<FP>();

    protected List<FP> sizeHeightAdditionPercents = new List<FP>();

    public AddBulletShapeSizeAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) : base(maxLevel, parameters1, parameters2, parameters3)
    {
        // Only a list that is a single -1 is treated as empty; any other must hold at least
        // maxLevel floats, each converted to FP.
        if (parameters1.Count > 1 || parameters1[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                sizeWidthAdditionPercents.Add((FP)parameters1[i]);
            }

        }
        // Height percents are loaded under the same rule, independent of the width list.
        if (parameters2.Count > 1 || parameters2[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                sizeHeightAdditionPercents.Add((FP)parameters2[i]);
            }
        }
    }

    public AddBulletShapeSizeAbility(short maxLevel, List<FP> widthAdditionPercents, List<FP> heightAdditionPercents) :base(maxLevel) 
    {
        sizeWidthAdditionPercents = widthAdditionPercents;
        sizeHeightAdditionPercents = heightAdditionPercents;
    }

    /// <summary>
    /// Replaces only the width list; the height list is left as it is.
    /// </summary>
    public void SetWidthAddtion(List<FP> widthAdditions)
    {
        sizeWidthAdditionPercents = widthAdditions;
    }

    public void SetHeightAddition(List<FP> heightAdditions)
    {
        sizeHeightAdditionPercents = heightAdditions;
    }

    public void SetSizeAddition(List<FP> widthAdditions, List<FP> heightAdditions)
    {
        sizeWidthAdditionPercents = widthAdditions;
        sizeHeightAdditionPercents = heightAdditions;
    }
}
