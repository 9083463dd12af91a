/// <summary>
/// How a level fixture collides.
/// </summary>
public enum LevelCollisionTypes
{
    NoCollision,
    Ground,
    Platform,
    BoxBorder,
    BoxBorderTop,
}
