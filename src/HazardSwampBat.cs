/// <summary>
/// Flying hazard: after the base setup it turns off gravity and sets CanFly, and on removal it
/// returns itself to ObjectSpawner.
/// </summary>
public class HazardSwampBat : Hazard
{
    public override void Init(UnityEngine.Vector2 position)
    {
        base.Init(position);
        body.GravityScale = 0;
        CanFly = true;
    }

    public override void RemoveSelf()
    {
        base.RemoveSelf();
        HazardSwampBat hazard = this;
        ObjectSpawner.Instance.Return<HazardSwampBat>(ref hazard, true);
    }
}
