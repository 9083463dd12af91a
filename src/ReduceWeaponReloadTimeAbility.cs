/*
 * Weapon ability with per-level reload time reductions, as integer amounts and FP percentages,
 * each read from its own parameter list unless that list is just {-1}.
 */
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class ReduceWeaponReloadTimeAbility : WeaponAbility {
  private List<int> weaponReloadTimeReduces = new List<int>();
  private List<FP> weaponReloadTimeReducePercents = new List<FP>();

  public ReduceWeaponReloadTimeAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
    // When read, parameters1 must hold at least maxLevel values; an empty list throws at the [0]
    // check instead of being treated as absent.
    if ((parameters1.Count > 1) || (parameters1[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        weaponReloadTimeReduces.Add((int)parameters1[i]);
    }
    if ((parameters2.Count > 1) || (parameters2[0] != -1))
      for (int i = 0; i < maxLevel; i++)
        weaponReloadTimeReducePercents.Add((FP)(parameters2[i]*1.0f));
  }

  public ReduceWeaponReloadTimeAbility(short maxLevel, List<int> reloadTimeReduces, List<FP> reloadTimeReducePercents)
    : base(maxLevel) {
    this.weaponReloadTimeReduces = reloadTimeReduces;
    this.weaponReloadTimeReducePercents = reloadTimeReducePercents;
  }

  /// <summary>
  /// The two setters each replace one list and leave the other untouched.
  /// </summary>
  public void SetWeaponReloadTimeReduces(List<int> reloadTimeReduces) {
    this.weaponReloadTimeReduces = reloadTimeReduces;
  }

  public void SetWeaponReloadTimeReducePercents(List<FP> reloadTimeReducePercents) {
    this.weaponReloadTimeReducePercents = reloadTimeReducePercents;
  }
}
