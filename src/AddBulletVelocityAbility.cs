/*
 * Keeps per-level bullet velocity additions, both flat and percentage, as fixed-point lists; they
 * come from the first two float parameter lists or are handed in, and the setters replace one or
 * both lists.
 */
using System.Collections.Generic;
using TrueSync;
public class AddBulletVelocityAbility : WeaponAbility
{
    protected List<FP> bulletVelocityAdditions = new List<FP>();

    protected List<FP> bulletVelocityAdditionPercents = new List<FP>();

    public AddBulletVelocityAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) : base(maxLevel, parameters1, parameters2, parameters3)
    {
        // A single -1 in parameters1 means no flat additions; otherwise maxLevel entries are read,
        // so a shorter list throws.
        if (parameters1.Count > 1 || parameters1[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                bulletVelocityAdditions.Add((FP)parameters1[i]);
            }
        }
        // parameters2 is checked separately, so percentages can exist without flat additions and
        // the reverse.
        if (parameters2.Count > 1 || parameters2[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                bulletVelocityAdditionPercents.Add((FP)parameters2[i]);
            }
        }
    }

    /// <summary>
    /// Takes the caller's lists themselves, not copies.
    /// </summary>
    public AddBulletVelocityAbility(short maxLevel, List<FP> bulletVelocityAdditions, List<FP> bulletVelocityAdditionPercents) :base(maxLevel)
    {
        this.bulletVelocityAdditions = bulletVelocityAdditions;
        this.bulletVelocityAdditionPercents = bulletVelocityAdditionPercents;
    }

    public void SetBulletVelocityAdditions(List<FP> bulletVelocityAdditions)
    {
        this.bulletVelocityAdditions = bulletVelocityAdditions;
    }

    public void SetBulletVelocityAdditionPercents(List<FP> bulletVelocityAdditionPercents)
    {
        this.bulletVelocityAdditionPercents = bulletVelocityAdditionPercents;
    }

    public void SetBulletVelocityAdditionsAndPercents(List<FP> bulletVelocityAdditions, List<FP> bulletVelocityAdditionPercents)
    {
        this.bulletVelocityAdditions = bulletVelocityAdditions;
        this.bulletVelocityAdditionPercents = bulletVelocityAdditionPercents;
    }
}
