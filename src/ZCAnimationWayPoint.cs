/*
 * Waypoint animation asset for limbs: lists of points, per-point times and Bezier flags, a default
 * time with a flag to use the default position, loop and yoyo switches, and smoothing settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


[Serializable]
public class ZCAnimationWayPoint : ZCAnimation
{
    public bool useDefaultPosition = true;
    public float defaultTime;
    public Limbs limbs;
    
    public List<Vector2> wayPoints = new List<Vector2>();
    public List<float> wayPointTimes = new List<float>();
    public List<bool> wayPointIsBezier = new List<bool>();
    public bool loop = false;
    public bool yoyo = false;
    public float smoothingRatio = 1f;

    public float tweenSmoothingRatioDuration;

    public override AnimationType animationType { get{return AnimationType.WayPoint;} }

}
