/*
 * Fills the player statistics panel from a UserData's nickname and its DetailData dictionary, and
 * closes itself through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfoPanel : BasePanel
{   
    public Image HeadIcon;
    public Text Names;
    public Image CurLevelIcon;
    public Text CurLevel;
    public Image HighestLevelIcon;
    public Text HighestLevel;
    public Text TotalGameTimes;
    public Text ChampionNum;
    public Text TotalKill;
    public Text AverageKill;
    public Text MaxKillOneGame;
    public Text MaxDeathOneGame;
    public Text GoodAtWeapon;
    public Image GoodAtWeaponIcon;

    public void setData(int playerid)
    {
    }

    /// <summary>
    /// data and its DetailData are dereferenced directly, so both must be non-null.
    /// </summary>
    public void setData(UserData data)
    {
        Names.text = data.NickName;
        System.Collections.Generic.Dictionary<string, int> detailData = data.DetailData;
        int temp = 0;
        int totalGameTime = 0;
        // TryGetValue writes 0 to its out argument when the key is missing, so an absent stat
        // shows as 0.
        detailData.TryGetValue("match_count", out totalGameTime);
        TotalGameTimes.text = totalGameTime.ToString();
        // temp is reused for each single-use statistic.
        detailData.TryGetValue("champion_count", out temp);
        ChampionNum.text = temp.ToString();
        int totalKill = 0;
        detailData.TryGetValue("kill_count", out totalKill);
        TotalKill.text = totalKill.ToString();
        // Integer average rounded down, with zero matches giving 0: 25 kills over 10 matches shows
        // 2.
        int avergeKill = totalGameTime == 0 ? 0 : totalKill / totalGameTime;
        AverageKill.text = avergeKill.ToString();
        detailData.TryGetValue("kill_best", out temp);
        MaxKillOneGame.text = temp.ToString();
        detailData.TryGetValue("death_best", out temp);
        MaxDeathOneGame.text = temp.ToString();
        detailData.TryGetValue("rank_level_best", out temp);
    }

    public void onCloseButtonClick()
    {
        UIManager.Instance.RemovePanel(this);

        SoundManager<MenuSoundManager>.Instance.PlayCommonCloseWindowSound();
    }
}
