using System;
using UnityEngine;

/**
 * Base class to represent an area of game action.
 * Used to implement different controls, events and other game metrics.
 */

[Serializable]
public class LevelActionArea
{
    /// <summary>
    /// Values are explicit: CUSTOM is 0, BUSH is 8, and the following entries run 9 to 12.
    /// Inserting an entry changes the numbers of later ones in serialized data.
    /// </summary>
    public enum Type
    {
        ACTION_AREA_NO_ID = -1,

        ACTION_AREA_TYPE_CUSTOM,
	
        ACTION_AREA_TYPE_BUSH = 8,

        ACTION_AREA_TYPE_CLIFF,
        ACTION_AREA_TYPE_WALL_BUSH,

        ACTION_AREA_TYPE_LEVEL_ESCAPE_AREA,
        ACTION_AREA_TYPE_ROOF_AREA
    }

    public bool removeOnTouch;
    public bool affectsPlayer;
    public bool affectsEnemies;
    public bool continuousTesting;
    public int areaId;
    public Type areaType;
    public Rect actionRectangle = new Rect(0, 0, 0, 0);

    public void setActionRectangle(Rect rect)
    {
		
    }

    //Functions
    public Vector2 areaPosition()
    {
        return Vector2.zero;
    }
}
