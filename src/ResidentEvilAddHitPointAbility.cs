/*
 * Weapon ability with per-level hit point bonuses, kept as flat integers and FP percentages.
 * Config lists are parsed level by level, each skipped when it is the lone -1 sentinel, and the
 * setters swap in whole lists.
 */
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class ResidentEvilAddHitPointAbility : WeaponAbility {
  protected List<int> hitPointAdditions = new List<int>();
  protected List<FP> hitPointAdditionPercents = new List<FP>();

  public ResidentEvilAddHitPointAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
    // For maxLevel 3 and parameters1 {10, 20, 30}, hitPointAdditions becomes [10, 20, 30]; with
    // {-1} it stays empty.
    if ((parameters1.Count > 1) || (parameters1[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        hitPointAdditions.Add((int)parameters1[i]);
    }
    if ((parameters2.Count > 1) || (parameters2[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        hitPointAdditionPercents.Add((FP)(parameters2[i]*1.0f));
    }
  }

  public ResidentEvilAddHitPointAbility(short maxLevel, List<int> hitPointAdditions, List<FP> hitPointAdditionPercents)
    : base(maxLevel) {
    this.hitPointAdditions = hitPointAdditions;
    this.hitPointAdditionPercents = hitPointAdditionPercents;
  }

  public void SetHitPointAddition(List<int> hitPointAdditions) {
    this.hitPointAdditions = hitPointAdditions;
  }

  public void SetHitPointAdditionPercents(List<FP> hitPointAdditionPercents) {
    this.hitPointAdditionPercents = hitPointAdditionPercents;
  }

  /// <summary>
  /// Replaces both lists at once, keeping the references given.
  /// </summary>
  public void SetHitPointAdditionsAndPercents(List<int> hitPointAdditions, List<FP> hitPointAdditionPercents) {
    this.hitPointAdditions = hitPointAdditions;
    this.hitPointAdditionPercents = hitPointAdditionPercents;
  }
}
