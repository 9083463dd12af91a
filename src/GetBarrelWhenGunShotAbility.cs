/*
 * Weapon ability with no values of its own; both constructors only record the maximum level
 * through WeaponAbility.
 */
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class GetBarrelWhenGunShotAbility : WeaponAbility {

  public GetBarrelWhenGunShotAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
  }

  public GetBarrelWhenGunShotAbility(short maxLevel)
    : base(maxLevel) {
  }
}
