/*
 * Weapon ability with per-level damage bonuses, flat integers and FP percentages, parsed from
 * parameters1 and parameters2 or passed in as lists. The base class keeps only maxLevel, and
 * parameters3 is not read here.
 */
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class ResidentEvilAddDamageAbility : WeaponAbility {
  protected List<int> damageAdditions = new List<int>();
  protected List<FP> damageAdditionPercents = new List<FP>();

  public ResidentEvilAddDamageAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
    if ((parameters1.Count > 1) || (parameters1[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        damageAdditions.Add((int)parameters1[i]);
    }
    if ((parameters2.Count > 1) || (parameters2[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        damageAdditionPercents.Add((FP)(parameters2[i]*1.0f));
    }
  }

  public ResidentEvilAddDamageAbility(short maxLevel, List<int> damageAdditions, List<FP> damageAdditionPercents)
    : base(maxLevel) {
    this.damageAdditions = damageAdditions;
    this.damageAdditionPercents = damageAdditionPercents;
  }

  public void SetDamageAdditions(List<int> damageAdditions) {
    this.damageAdditions = damageAdditions;
  }

  public void SetDamageAdditionPercents(List<FP> damageAdditionPercents) {
    this.damageAdditionPercents = damageAdditionPercents;
  }
}
