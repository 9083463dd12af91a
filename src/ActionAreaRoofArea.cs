using UnityEngine;

/**
 * Represents an area of game action for roofs.
 * Used to implement different controls, events and other game metrics.
 */
public class ActionAreaRoofArea : LevelActionArea
{
    /// <summary>
    /// Facing and landing flags; the rectangle and type come from LevelActionArea.
    /// </summary>
    public bool areaFacingRight;
    public bool isLandingArea;
    public bool canAlwaysLandHere;
    public bool isOptional;
	
    public float areaWidth;
}
