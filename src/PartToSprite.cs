using System;
using UnityEngine;

/// <summary>
/// A body part and the sprite to show on it (the player's dark look).
/// </summary>
[Serializable]
public class PartToSprite
{
    public BodyPart bodyPart;
    public Sprite sprite;
}
