/*
 * Spawn animation asset that holds an array of child animations.
 */
using UnityEngine;

public class ZCAnimationSpawn : ZCAnimation
{
    public ZCAnimation[] animations;
    public override AnimationType animationType { get{return AnimationType.Spawn;} }
}
