/*
 * Base animation asset: a tag, the tags it stops, a name, and a type that subclasses override.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ZCAnimation : ScriptableObject
{
    public AnimationTags animationTag;
    public List<AnimationTags> stopAnimationTag = new List<AnimationTags>();
    public string AnimationName = "NoAnimation";

    public virtual AnimationType animationType { get{return AnimationType.NoAnimation;} }
}
