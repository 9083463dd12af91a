using Microsoft.Xna.Framework;
using TrueSync;
using UnityEngine;

/// <summary>
/// Conversions between the engine's float vectors and the physics' fixed-point ones. No pixel to
/// metre scaling is done here; ZCPhysicHelper does that.
/// </summary>
public static class FSHelper
{
    public static TSVector2 Vector2ToTSVector2(Vector2 value)
    {
        return new TSVector2(value.x, value.y);
    }

    public static Vector2 TSVector2ToVector2(TSVector2 value)
    {
        return new Vector2(value.x.AsFloat(), value.y.AsFloat());
    }

    public static Vector3 FVector2ToVector3(FVector2 value)
    {
        return new Vector3(value.X, value.Y, 0f);
    }

    public static Vector3 FVector3ToVector3(TSVector value)
    {
        return new Vector3(value.x.AsFloat(), value.y.AsFloat(), value.z.AsFloat());
    }
}
