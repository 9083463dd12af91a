/*
 * Base for weapon abilities: stores the maximum ability level, ignoring any parameter lists, and
 * exposes it through GetMaxLevel.
 */
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class WeaponAbility {
  protected short maxLevel;

  public WeaponAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3) {
    this.maxLevel = maxLevel;
  }

  public WeaponAbility(short maxLevel) { 
    this.maxLevel = maxLevel;
  }

  public short GetMaxLevel() {
    return maxLevel;
  }
}
