using System;

/// <summary>
/// One map: a theme and the level's name within it (levelres/swamp/{levelNumber} for Swamp).
/// </summary>
[Serializable]
public class MapData
{
    public WorldThemes Themes;
    public string levelNumber;
}
