using System;

/// <summary>
/// One item's table row; its position in ItemDataList equals ItemId. Time is the effect's length
/// in seconds and range its reach in pixels.
/// </summary>
[Serializable]
public class ItemData
{
    public ItemIds ItemId;
    public float Time;
    public int range;
}
