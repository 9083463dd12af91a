/*
 * Weapon ability holding two per-level lists for charge time reduction: whole-number amounts from
 * parameters1 and FP percentages from parameters2. Each list is skipped when its parameter list is
 * the single sentinel -1, so one can stay empty while the other is filled.
 */
using System.Collections.Generic;
using TrueSync;

public class ReduceChargeTimeAbility : WeaponAbility {
  protected List<int> chargeTimeReduces = new List<int>();
  protected List<FP> chargeTimeReducePercents = new List<FP>();

  public ReduceChargeTimeAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
    if ((parameters1.Count > 1) || (parameters1[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        chargeTimeReduces.Add((int)parameters1[i]);
    }
    if (parameters2.Count > 1 || parameters2[0] != -1) {
      for (int i = 0; i < maxLevel; i++)
        chargeTimeReducePercents.Add((FP)(parameters2[i]*1.0f));
    }
  }

  public ReduceChargeTimeAbility(short maxLevel, List<int> chargeTimeReduces, List<FP> chargeTimePercents)
    : base(maxLevel) {
    this.chargeTimeReduces = chargeTimeReduces;
    this.chargeTimeReducePercents = chargeTimePercents;
  }

  /// <summary>
  /// Stores the caller's list itself rather than a copy, so later edits the caller makes to that
  /// list show here.
  /// </summary>
  public void SetChargeTimeReduce(List<int> chargeTimeReduces) {
    this.chargeTimeReduces = chargeTimeReduces;
  }

  public void SetChargeTimeReducePercents(List<FP> chargeTimeReducePercents) {
    this.chargeTimeReducePercents = chargeTimeReducePercents;
  }

  public void SetChargeTimeReduceAndPercents(List<int> chargeTimeReduce, List<FP> chargeTimeReducePercents) {
    this.chargeTimeReduces = chargeTimeReduce;
    this.chargeTimeReducePercents = chargeTimeReducePercents;
  }
}
