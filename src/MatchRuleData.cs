using System;
using System.Collections.Generic;

/// <summary>
/// Matchmaking bands: the match level of a rank level is the number of levelTops at or below it.
/// </summary>
[Serializable]
public class MatchRuleData
{
    public List<int> levelTops;
}
