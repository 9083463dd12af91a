/*
 * Asset holding Farseer collision filtering: the category a body belongs to, defaulting to Cat1,
 * and those it collides with, defaulting to all.
 */
using UnityEngine;

using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;

[System.Serializable]
public class FSCollisionGroup : ScriptableObject
{
    public Category BelongsTo = Category.Cat1;

    [HideInInspector]
    public bool BelongsToFold = true;

    public Category CollidesWith = Category.All;

    [HideInInspector]
    public bool CollidesWithFold = true;
}
