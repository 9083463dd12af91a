/*
 * Holds player account data read from server JSON, plus plain records for rank-board rows.
 * UserData.parse fills its fields section by section, and GameManager.LoadDataFromJson hands the
 * filled object to UserDataManager, which stores it under its UserId.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Weldarix.JSON;

public class UserDetailData
{

    public UserDetailData()
    {

    }
}

public class UserData
{
    public int UserId;
    public int IconID;
    public int IconSlotID;
    public int MedalID;
    public string NickName = string.Empty;

    public int CoinNum;
    public int GemNum;

    public int CharacterID;
    public int AvatarID;

    public int RankLevel;
    public int RankScore;
    public int RankKill;

    public int RankLvup_match;

    public bool InitDetailData;
    public Dictionary<string, int> DetailData = new Dictionary<string, int>();

    public UserData()
    {
    }

    /// <summary>
    /// Each of the four sections is read only when its key is present. A missing section leaves
    /// those fields at their previous values, which on a fresh object are 0 and an empty NickName.
    /// </summary>
    public void parse(JSONObject json)
    {
        if (json.ContainsKey("userId"))
        {
            // The cast to int drops any fraction, so a value of 12.7 becomes 12.
            UserId = (int)json.GetNumber("userId");
        }
        if (json.ContainsKey("gamestate"))
        {
            var gamestate = json.GetObject("gamestate");

            CoinNum = (int)gamestate.GetNumber("coin");
            GemNum = (int)gamestate.GetNumber("gem");
            CharacterID = (int)gamestate.GetNumber("body");
            AvatarID = (int)gamestate.GetNumber("avatar");
        }
        if (json.ContainsKey("profile"))
        {
            var profile = json.GetObject("profile");
            NickName = profile.GetString("nickName");
            IconID = (int)profile.GetNumber("icon");
            IconSlotID = (int)profile.GetNumber("iconSlot");
            MedalID = (int)profile.GetNumber("medal");
        }

        if (json.ContainsKey("rank"))
        {
            var rankdata = json.GetObject("rank");
            RankLevel = (int)rankdata.GetNumber("level");
            RankScore = (int)rankdata.GetNumber("score");
            RankKill = (int)rankdata.GetNumber("kills");
            RankLvup_match = (int)rankdata.GetNumber("lvupMatch");
        }
    }
}

/// <summary>
/// Plain row for a rank list. UserDataManager compares userid with SelfID to find the local
/// player's row, and it sorts the level list by rank.
/// </summary>
public class RankItemData
{
    public int userid;
    public int rank;
    public int level;
    public int score;
    public int headid;
    public int rankType;
    public string name = string.Empty;

    public RankItemData()
    {

    }
}
