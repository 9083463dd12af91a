/*
 * Weapon ability storing, for each level, a flat integer life time addition and an FP percentage,
 * from config floats or from ready lists.
 */
using System.Collections.Generic;
using TrueSync;

public class ResidentEvilAddLifeTimeAbility : WeaponAbility {
  protected List<int> lifeTimeAdditions = new List<int>();
  protected List<FP> lifeTimeAdditionPercents = new List<FP>();

  public ResidentEvilAddLifeTimeAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
    if ((parameters1.Count > 1) || (parameters1[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        lifeTimeAdditions.Add((int)parameters1[i]);
    }
    // Runs independently of the first block, so a parameters2 of {-1} leaves percentages empty
    // even when flat additions were read. Each non-sentinel list must have at least maxLevel
    // entries.
    if ((parameters2.Count > 1) || (parameters2[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        lifeTimeAdditionPercents.Add((FP)(parameters2[i]*1.0f));
    }
  }

  public ResidentEvilAddLifeTimeAbility(short maxLevel, List<int> lifeTimeAdditions, List<FP> lifeTimeAdditionPercents)
    : base(maxLevel) {
    this.lifeTimeAdditions = lifeTimeAdditions;
    this.lifeTimeAdditionPercents = lifeTimeAdditionPercents;
  }

  public void SetLifeTimeAdditions(List<int> lifeTimeAdditions) {
    this.lifeTimeAdditions = lifeTimeAdditions;
  }

  public void SetLifeTimeAddtionPercents(List<FP> lifeTimeAdditionPercents) {
    this.lifeTimeAdditionPercents = lifeTimeAdditionPercents;
  }

  /// <summary>
  /// Sets both lists in one call, whereas the other two setters each change only one.
  /// </summary>
  public void SetLifeTimeAdditionsAndPercents(List<int> lifeTimeAdditions, List<FP> lifeTimeAdditionPercents) {
    this.lifeTimeAdditions = lifeTimeAdditions;
    this.lifeTimeAdditionPercents = lifeTimeAdditionPercents;
  }
}
