/*
 * Weapon ability with per-level velocity additions and percentages, both kept as FP, filled from
 * parameters1 and parameters2 or given as lists.
 */
using System.Collections.Generic;
using TrueSync;

public class ResidentEvilAddVelocityAbility : WeaponAbility {
  protected List<FP> velocityAdditions = new List<FP>();
  protected List<FP> velocityAdditionPercents = new List<FP>();

  public ResidentEvilAddVelocityAbility(short maxLevel, List<float> parameters1, List<float> parameters2, List<float> parameters3)
    : base(maxLevel, parameters1, parameters2, parameters3) {
    if ((parameters1.Count > 1) || (parameters1[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        velocityAdditions.Add((FP)(parameters1[i]*1.0f));
    }
    if ((parameters2.Count > 1) || (parameters2[0] != -1)) {
      for (int i = 0; i < maxLevel; i++)
        velocityAdditionPercents.Add((FP)(parameters2[i]*1.0f));
    }
  }

  public ResidentEvilAddVelocityAbility(short maxLevel, List<FP> velocityAdditions, List<FP> veloctiyAdditionPercents)
    : base(maxLevel) {
    this.velocityAdditions = velocityAdditions;
    this.velocityAdditionPercents = veloctiyAdditionPercents;
  }

  /// <summary>
  /// Stores the given list by reference, replacing the one built in the constructor.
  /// </summary>
  public void SetVelocityAdditions(List<FP> velocityAdditions) {
    this.velocityAdditions = velocityAdditions;
  }

  public void SetVelocityAddtionPercents(List<FP> velocityAdditionPercents) {
    this.velocityAdditionPercents = velocityAdditionPercents;
  }
}
