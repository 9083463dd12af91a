/*
 * Weapon ability that holds one physics collision category per ability level for a player's
 * bullets, picked from two ZCPhysicHelper masks. The config constructor turns numeric codes into
 * categories, while the other constructor and the setter take a ready list.
 */
using FarseerPhysics.Collision;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using System.Collections.Generic;
using TrueSync;
using UnityEngine;

public class ChangeBulletCategoryAbility : WeaponAbility {
  protected List<Category> bulletCategories = new List<Category>();

  public ChangeBulletCategoryAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
    // A parameters1 holding only -1 leaves the list empty, and an empty parameters1 throws on the
    // [0] read. Otherwise the first maxLevel codes are read: 0 gives MASK_PLAYER_BULLET, 1 gives
    // the through-ground mask, and any other code adds nothing, so {0, 1, 5} yields two entries.
    if ((parameters1.Count > 1) || (parameters1[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        switch ((int)parameters1[i]) {
        case 0: bulletCategories.Add(ZCPhysicHelper.MASK_PLAYER_BULLET); break;
        case 1: bulletCategories.Add(ZCPhysicHelper.Mask_PLAYER_BULLET_THROUGH_GROUND); break;
        default: break;
        }
    }
  }

  public ChangeBulletCategoryAbility(short maxLevel, List<Category> bulletCategories)
    : base(maxLevel) {
    this.bulletCategories = bulletCategories;
  }

  public void SetBulletCategories(List<Category> bulletCategories) {
    this.bulletCategories = bulletCategories;
  }
}
