using System;

/// <summary>
/// One weapon's table row. Attack is damage; Speed is bullet speed in metres per second; Life is
/// the bullet's lifetime and CastTime (full charge) and Finished (reload) are times, all three in
/// 1/60 s ticks; ExplosionRange is in pixels. The *Add values are added in proportion to the charge.
/// </summary>
[Serializable]
public class WeaponData
{
    public EquipmentIds EquipId;
    public int Attack;
    public int AttackAdd;
    public float Speed;
    public float SpeedAdd;
    public int Life;
    public int LifeAdd;
    public int ExplosionRange;
    public int CastTime;
    public int Finished;
}
