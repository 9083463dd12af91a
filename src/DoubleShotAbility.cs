/*
 * Weapon ability that keeps a per-level list of double-shot probabilities as TrueSync FP values,
 * filled from config floats or given directly.
 */
using System.Collections.Generic;
using TrueSync;

public class DoubleShotAbility : WeaponAbility {
  protected List<FP> doubleShotProbabilities = new List<FP>();

  public DoubleShotAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
    // Skipped when parameters1 is just {-1}; otherwise maxLevel floats are read, so parameters1
    // needs at least that many.
    if ((parameters1.Count > 1) || (parameters1[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        doubleShotProbabilities.Add((FP)(parameters1[i] * 1.0f));
    }
  }

  public DoubleShotAbility(short maxLevel, List<FP> doubleShotProbabilities)
    : base(maxLevel) {
    this.doubleShotProbabilities = doubleShotProbabilities;
  }

  public void SetDoubleShotProbabilities(List<FP> doubleShotProbabilities) {
    this.doubleShotProbabilities = doubleShotProbabilities;
  }
}
