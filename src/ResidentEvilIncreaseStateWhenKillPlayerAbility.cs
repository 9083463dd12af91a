/*
 * Weapon ability that keeps only its maximum level; neither constructor reads or stores any
 * parameter values.
 */
using System.Collections.Generic;
using TrueSync;

public class ResidentEvilIncreaseStateWhenKillPlayerAbility : WeaponAbility {

  public ResidentEvilIncreaseStateWhenKillPlayerAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
  }

  public ResidentEvilIncreaseStateWhenKillPlayerAbility(short maxLevel)
    : base(maxLevel) {

  }
}
