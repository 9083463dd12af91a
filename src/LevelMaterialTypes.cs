/// <summary>
/// Surface material of a level fixture; picks hit sounds and sparks.
/// </summary>
public enum LevelMaterialTypes
{
    undefined,
    Ground,
    Rock,
    Wood,
    Metal,
}
