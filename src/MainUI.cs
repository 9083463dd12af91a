/*
 * Controls the main menu. On Start it fills the currency indicator and nickname from the local
 * user data and listens for successful renames, removing that listener in OnDestroy. Buttons open
 * other screens by name, toggle the bottom button list, or open the rename panel. OnEnter
 * re-equips the menu character with the saved fashion item each time the screen is entered.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainUI : BaseUI
{

    // Member Variable
    private bool _showButtonList;

    public Text _PlayerName; //玩家姓名
    public MainUIBottomList BottomList;
    public RenamePanel renamePanel;
    // Method of Unity3d
    public void Start()
    {
        UserData myData = Singleton<UserDataManager>.Instance.SelfData;
        // Without local user data, the indicator and name keep their current values.
        if (myData != null)
        {
            UIManager.Instance.indicator.setCoinNum(myData.CoinNum);
            UIManager.Instance.indicator.setDiamondNum(myData.GemNum);
            _PlayerName.text = myData.NickName;
        }

        if (null != renamePanel)
        {
            renamePanel.OnChangeNameSuccessListener += this.HandleNameChanged;
        }

        GameManager.Instance.Analytics.LogCommonEvent("0002");

    }
    public void OnDestroy()
    {
        if (null != renamePanel)
        {
            renamePanel.OnChangeNameSuccessListener -= this.HandleNameChanged;
        }
    }
    public void onStartButtonClick()
    {
        UIManager.Instance.ShowUIByName("LevelPrepareUI");

        SoundManager<MenuSoundManager>.Instance.PlayCommonOpenWindowSound();

        GameManager.Instance.Analytics.LogCommonEvent("0101");
    }
    public void onToggleButtonClick()
    {
        _showButtonList = !_showButtonList;

        if (_showButtonList)
        {
            BottomList.UnShow();
        }
        else
        {
            BottomList.Show();
        }
        SoundManager<MenuSoundManager>.Instance.PlayCommonButtonClickSound();
    }

    public void OnPlayerInfoClicked()
    {
        if (renamePanel != null)
        {
            renamePanel.Init();
            renamePanel.gameObject.SetActive(true);
        }
    }

    public void HandleNameChanged()
    {
        TipsManager.Instance.ShowMessage("昵称修改成功");
        // Reads the name back from SelfData rather than from the rename panel's input.
        _PlayerName.text = Singleton<UserDataManager>.Instance.SelfData.NickName;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        
        //此函数因为场景更换会多次执行
        UIManager.Instance.indicator.ShowDebris(false);
        UserData myData = Singleton<UserDataManager>.Instance.SelfData;
        if(myData == null)
        {
            return ;
        }
        int FashionID = myData.AvatarID;
        // An AvatarID of 0 clears the fashion; any other value indexes equipDataList and loads the
        // fashion asset from its path.
        if (FashionID != 0)
        {
            equipData eqData = StaticData.Instance.equipDataList[FashionID];
            Fashion fash = Resources.Load<Fashion>(eqData.AvtFashoionObj);
            if (fash != null)
            {
                // A new instance is equipped rather than the loaded asset itself.
                Fashion newFash = GameObject.Instantiate(fash);
                UIManager.Instance.player.EquipFashion(newFash);
            }
            else
            {
                DebugUtil.Error("FashoionObj Path is not vaild");
            }
        }
        else
        {
            UIManager.Instance.player.EquipFashion(null);
        }
    }
    public void onChangeFashionClick()
    {
        UIManager.Instance.ShowUIByName("FashionUI");

        SoundManager<MenuSoundManager>.Instance.PlayCommonOpenWindowSound();
    }
    public void onRankButtonClick()
    {
        // Opens RankUI only after a successful level-rank request; the kill-rank result is not
        // handled.
        HttpRequestHandler.Instance.GetLevelRankDataRequset((flag) =>
        {
            if (flag)
            {
                UIManager.Instance.ShowUIByName("RankUI");
                SoundManager<MenuSoundManager>.Instance.PlayCommonOpenWindowSound();
            }
            else
            {
                DebugUtil.Warn("NetWork not work");
            }
        });
        HttpRequestHandler.Instance.GetKillRankDataRequset((flag) =>
        {

        });
    }

    // Methods of UI
    public void OnNoFunctionClick()
    {
        TipsManager.Instance.ShowMessage("未开启");

        SoundManager<MenuSoundManager>.Instance.PlayCommonButtonClickSound();
    }

}
