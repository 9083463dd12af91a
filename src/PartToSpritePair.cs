using System;
using UnityEngine;

/// <summary>
/// A body part and the renderer that draws it.
/// </summary>
[Serializable]
public class PartToSpritePair
{
    public BodyPart bodyPart;
    public SpriteRenderer sprite;
}
