/*
 * Keeps, for each ability level, a fixed-point blind probability and a blind duration, read from
 * the first two float parameter lists or passed in, with setters to swap one list or both.
 */
using System.Collections.Generic;
using TrueSync;
public class BlindWhenBulletHitAbility : WeaponAbility
{
    private List<FP> blindProbabilities = new List<FP>();

    private List<FP> blindDurations = new List<FP>();

    public BlindWhenBulletHitAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) : base(maxLevel, parameters1, parameters2, parameters3)
    {
        // A single -1 leaves blindProbabilities empty; any other parameters1 must hold at least
        // maxLevel values, each converted to FP.
        if (parameters1.Count > 1 || parameters1[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                blindProbabilities.Add((FP)parameters1[i]);
            }
        }
        // Durations use the same rule on parameters2, independently of the probabilities.
        if (parameters2.Count > 1 || parameters2[0] != -1)
        {
            for (int i = 0; i < maxLevel; i++)
            {
                blindDurations.Add((FP)parameters2[i]);
            }
        }
    }

    /// <summary>
    /// The lists are kept by reference, not copied.
    /// </summary>
    public BlindWhenBulletHitAbility(short maxLevel, List<FP> blindProbabilities, List<FP> blindDurations) :base(maxLevel) 
    {
        this.blindProbabilities = blindProbabilities;
        this.blindDurations = blindDurations;
    }

    public void SetBlindProbabilities(List<FP> blindProbabilities)
    {
        this.blindProbabilities = blindProbabilities;
    }

    public void SetBlindDurations(List<FP> blindDurations)
    {
        this.blindDurations = blindDurations;
    }

    public void SetBlindProbabilitiesAndDurations(List<FP> blindProbabilities, List<FP> blindDurations)
    {
        this.blindProbabilities = blindProbabilities;
        this.blindDurations = blindDurations;
    }
}
