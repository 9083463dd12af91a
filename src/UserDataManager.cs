/*
 * Caches user records by id and collects two rank lists, marking the local player's row in each by
 * comparing it with SelfID. SelfID must be set before rank rows arrive, since each set call checks
 * it only once, as the row is added.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Weldarix.JSON;

public class UserDataManager : Singleton<UserDataManager>
{
    public int SelfID;

    private Dictionary<int, UserData> _userList = new Dictionary<int, UserData>();

    public List<RankItemData> _levelRankDataList = new List<RankItemData>();
    public RankItemData SelfLevelRankData;

    public List<RankItemData> _killRankDataList = new List<RankItemData>();
    public RankItemData SelfKillRankData;

    public UserData SelfData
    {
        get { return getUserData(SelfID); }
    }

    public void setUserData(UserData data)
    {
        // Inserts or replaces, so a repeated UserId keeps only the latest data.
        if (_userList.ContainsKey(data.UserId))
        {
            _userList[data.UserId] = data;
        }
        else
        {
            _userList.Add(data.UserId, data);
        }
    }

    public UserData getUserData(int userId)
    {
        UserData data = null;
        if (_userList.TryGetValue(userId, out data))
        {
            return data;
        }
        return null;
    }

    public void setLevelRankData(RankItemData data)
    {
        _levelRankDataList.Add(data);

        if (data.userid == SelfID)
        {
            SelfLevelRankData = data;
        }
    }
    //由大到小
    public void reLevelRankData()
    {
        // Sorts by rank alone; List.Sort is not stable, so rows with equal rank may change order.
        _levelRankDataList.Sort(delegate(RankItemData x, RankItemData y)
        {
            int result = y.rank.CompareTo(x.rank);
            return result;
        });
    }

    public void setKillRankData(RankItemData data)
    {

        _killRankDataList.Add(data);

        if (data.userid == SelfID)
        {
            SelfKillRankData = data;
        }
    }

    public RankItemData getRankDataByUserID(int userid)
    {
        // Searches only the level list and returns the first row with that id, or null.
        for (int i = 0; i < _levelRankDataList.Count; i++)
        {
            if (_levelRankDataList[i].userid == userid)
            {
                return _levelRankDataList[i];
            }
        }
        return null;
    }
}
