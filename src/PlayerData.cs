using System;

/// <summary>
/// Player tuning: initHp is the maximum health; Speed scales the push against the current running
/// direction; PackageSpeed is the jetpack thrust per tick and PackMaxSpeed its upward speed cap;
/// PackageTime (fuel) and PackChargeCoolDownFrame (wait before refuelling) are in 1/60 s ticks.
/// </summary>
[Serializable]
public class PlayerData
{
    public int initHp;
    public float Speed;
    public float PackageSpeed;
    public float PackMaxSpeed;
    public float PackageTime;
    public int PackChargeCoolDownFrame;
}
