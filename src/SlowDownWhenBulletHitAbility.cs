/*
 * Weapon ability with three per-level FP lists for slowing on bullet hit: probability, duration
 * and ratio, read from parameters1, 2 and 3 in that order. Each list is filled only when its
 * parameter list is not the single -1 sentinel, so the three lists can differ in length.
 */
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class SlowDownWhenBulletHitAbility : WeaponAbility {
  protected List<FP> slowDownProbabilities = new List<FP>();
  protected List<FP> slowDownDurations = new List<FP>();
  protected List<FP> slowDownRatios = new List<FP>();

  public SlowDownWhenBulletHitAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
    if ((parameters1.Count > 1) || (parameters1[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        slowDownProbabilities.Add((FP)(parameters1[i]*1.0f));
    }
    if ((parameters2.Count > 1) || (parameters2[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        slowDownDurations.Add((FP)(parameters2[i]*1.0f));
    }
    // With maxLevel 2, parameters3 {0.5, 0.3} gives ratios [0.5, 0.3], while parameters3 {-1}
    // leaves them empty.
    if ((parameters3.Count > 1) || (parameters3[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        slowDownRatios.Add((FP)(parameters3[i]*1.0f));
    }
  }

  public SlowDownWhenBulletHitAbility(short maxLevel, List<FP> slowDownProbabilities, List<FP> slowDownDurations, List<FP> slowDownRatios)
    : base(maxLevel) {
    this.slowDownProbabilities = slowDownProbabilities;
    this.slowDownDurations = slowDownDurations;
    this.slowDownRatios = slowDownRatios;
  }

  public void SetSlowDownProbabilities(List<FP> slowDownProbabilities) {
    this.slowDownProbabilities = slowDownProbabilities;
  }

  public void SetSlowDownDuration(List<FP> slowDownDurations) {
    this.slowDownDurations = slowDownDurations;
  }

  public void SetSlowDownRatios(List<FP> slowDownRatios) {
    this.slowDownRatios = slowDownRatios;
  }

  /// <summary>
  /// Replaces probabilities and ratios together but leaves durations as they were.
  /// </summary>
  public void SetSlowDownProbabilitiesAndRatios(List<FP> slowDownProbabilities, List<FP> slowDownRatios) {
    this.slowDownProbabilities = slowDownProbabilities;
    this.slowDownRatios = slowDownRatios;
  }
}
