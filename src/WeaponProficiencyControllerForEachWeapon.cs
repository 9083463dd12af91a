/*
 * Tracks one weapon's proficiency tier and the level of each ability unlocked at each tier. Each
 * tier maps to a list of WeaponAbilityDataForController entries holding an availability flag and a
 * level. Raising the tier unlocks that tier's entries, and ability upgrades are capped by the
 * matching WeaponAbility's GetMaxLevel from WeaponProficiencyController.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponProficiencyControllerForEachWeapon {
  private EquipmentIds currentWeaponId;
  private short maxProficiencyLevel = 0;
  private short currentProficiencyLevel = 0;
  private Dictionary<short, List<WeaponAbilityDataForController>> abilityLevelDic = new Dictionary<short, List<WeaponAbilityDataForController>>();

  public WeaponProficiencyControllerForEachWeapon(EquipmentIds weaponId, short maxProficiencyLevel, short proficiencyLevel, Dictionary<short, List<short>> abilityLevels) {
    this.currentWeaponId = weaponId;
    // The stored cap is one less than the argument, while the current level below is clamped
    // against the argument itself.
    this.maxProficiencyLevel = (short)(maxProficiencyLevel - 1);
    currentProficiencyLevel = (short)(Mathf.Min(maxProficiencyLevel, proficiencyLevel));
    abilityLevelDic.Clear();
    // Keys 0 to Count-1 must all exist in abilityLevels or the lookup throws. With
    // proficiencyLevel 2, tiers 0, 1 and 2 start available and tier 3 does not.
    for (short i = 0; i < abilityLevels.Count; i++) {
      List<short> levels = abilityLevels[i];
      bool available = i <= proficiencyLevel ? true : false;
      abilityLevelDic.Add(i, new List<WeaponAbilityDataForController>());
      for (short j = 0; j < levels.Count; j++) {
        WeaponAbilityDataForController abilityData = new WeaponAbilityDataForController();
        abilityData.available = available;
        abilityData.abilityLevel = levels[j];
        abilityLevelDic[i].Add(abilityData);
      }
    }
  }

  public void SetMaxAbilityLevel(short maxLevel) {
    maxProficiencyLevel = maxLevel;
    // Lowering the cap pulls the current level down with it; raising the cap leaves the current
    // level unchanged.
    currentProficiencyLevel = (short)Mathf.Min(currentProficiencyLevel , maxProficiencyLevel);
  }

  public void SetAbilityLevel(short currentLevel) {
    currentProficiencyLevel = (short)Mathf.Min(currentLevel, maxProficiencyLevel);
  }

  public void UpgradeProficiencyLevel(short nextLine) {
    // Stops at the cap, and at the cap the same tier's entries are simply marked available again.
    currentProficiencyLevel = (short)Mathf.Min(currentProficiencyLevel + 1, maxProficiencyLevel);
    if (abilityLevelDic.ContainsKey(currentProficiencyLevel)) {
      List<WeaponAbilityDataForController> abilityDatas = abilityLevelDic[currentProficiencyLevel];
      for (int i = 0; i < abilityDatas.Count; i++) {
        WeaponAbilityDataForController data = abilityDatas[i];
        data.available = true;
      }
    }
  }

  public int GetProficiencyLevelCount() {
    return (int)maxProficiencyLevel;
  }

  public int GetProficiencyAbilityCountWithLevel(short level) {
    return abilityLevelDic[level].Count;
  }

  public WeaponAbilityDataForController GetAbilityDataByProficiencyLevelAndIndex(short proficiencyLevel, int index) {
    return abilityLevelDic[proficiencyLevel][index];
  }

  public short GetAbilityLevelByProficiencyLevelAndIndex(short proficiencyLevel, int index) {
    return abilityLevelDic[proficiencyLevel][index].abilityLevel;
  }

  public bool UpgradeAbilityLevel(short proficiencyLevel, int index) {
    WeaponAbilityDataForController data = abilityLevelDic[proficiencyLevel][index];
    // A level of 2 with a max of 3 rises to 3 and returns true, and the next call returns false.
    // Unknown tiers or indexes throw before this check.
    if (data.abilityLevel < WeaponProficiencyController.GetWeaponAbilityWithWeaponIdAndAbilityIndex(currentWeaponId, proficiencyLevel, index).GetMaxLevel()) {
      data.abilityLevel++;
      return true;
    }
    return false;
  }

  public int GetCurrentLevel() {
    return currentProficiencyLevel;
  }

  /// <summary>
  /// True while the current tier is below the stored cap.
  /// </summary>
  public bool Upgradeble() {
    return currentProficiencyLevel < maxProficiencyLevel;
  } 
}
