using System;
using System.Collections.Generic;
using UnityEngine;

/**
 * Represents an area of game action for bushes.
 * Used to implement different controls, events and other game metrics.
 */
[Serializable]
public class ActionAreaBush : LevelActionArea
{
    /// <summary>
    /// Bushes this area acts on; the list is serialized with the area.
    /// </summary>
    public List<LevelItemBush> linkedBushList = new List<LevelItemBush>();
    /// <summary>
    /// Defaults to 1.
    /// </summary>
    public float bushMoveRatio = 1.0f;
    public Vector2 minpos = Vector2.zero;
    public Vector2 Maxpos = Vector2.zero;
}
