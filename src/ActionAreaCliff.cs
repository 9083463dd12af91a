using UnityEngine;

/**
 * Represents an area of game action for cliffs.
 * Used to implement different controls, events and other game metrics.
 */
public class ActionAreaCliff : LevelActionArea
{
    /// <summary>
    /// Adds only a facing flag to the base area data.
    /// </summary>
    public bool cliffFacingRight;
}
