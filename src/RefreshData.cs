using System;
using System.Collections.Generic;

/// <summary>
/// What an item chest can roll: idlist holds indices into RefreshInfoList, and rtime is the wait
/// before each roll in 1/60 s ticks.
/// </summary>
[Serializable]
public class RefreshData
{
    public List<int> idlist;
    public int rtime;
}
