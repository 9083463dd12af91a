/*
 * Walking hazard with gravity scale 9 and CanFly off, so edges and steep slopes turn it; on
 * removal it returns to ObjectSpawner.
 */
using UnityEngine;

public class HazardSwampSnake : Hazard
{
    public override void Init(Vector2 position)
    {
        base.Init(position);
        body.GravityScale = 9;
        CanFly = false;
    }

    public override void RemoveSelf()
    {
        base.RemoveSelf();
        HazardSwampSnake hazard = this;
        ObjectSpawner.Instance.Return<HazardSwampSnake>(ref hazard, true);
    }
}
