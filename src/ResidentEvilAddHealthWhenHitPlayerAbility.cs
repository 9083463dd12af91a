/*
 * Weapon ability carrying only its maximum level; whatever values arrive in the three parameter
 * lists are not stored.
 */
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class ResidentEvilAddHealthWhenHitPlayerAbility : WeaponAbility {

  public ResidentEvilAddHealthWhenHitPlayerAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
  }

  public ResidentEvilAddHealthWhenHitPlayerAbility(short maxLevel)
    : base(maxLevel) {
  }
}
