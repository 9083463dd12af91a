/*
 * Runs the pre-match screen: the start button connects to the network, and only a ConnectSuccess
 * event sends the start-match request built from the local user's data, while ConnectFailure
 * restores the start button. Connection events are subscribed in OnEnable and dropped in
 * OnDisable. While matching, the button text cycles trailing dots every 15 frames. The level panel
 * slides in or out with the level button, and a busy flag makes clicks during the 0.3 s move do
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;

public class LevelPrepareUI : BaseUI
{
    public GameObject LevelPanel;
    public Button LevelButton;
    public Vector2[] LevelButtonPos;
    /// <summary>
    /// True when the panel sits at its shown position, LevelButtonPos[0]; false when it is at
    /// LevelButtonPos[1] and deactivated.
    /// </summary>
    private bool IsShowLevelPanel = true;
    /// <summary>
    /// Busy flag set for the whole slide and cleared only in the animation's final callback.
    /// </summary>
    private bool IsLevelPanelActive = false;

    public Button StartGameButton;
    public Image StartButtonDisable;
    public Text StartGameText;
    private bool IsMacthing = false;
    /// <summary>
    /// Frames elapsed since matching began; ShowStartMatchBtn resets it to 0.
    /// </summary>
    private int MatchFrame = 0;

    public Text TestScoreText;
    public Image StartMask;

    void Update()
    {
        if (IsMacthing)
        {
            MatchFrame++;
            // Picks the dot suffix in 15-frame steps: frames 0–14 show one dot, 15–29 two, 30–44
            // three, and frame 45 wraps back to one.
            int PlayID = MatchFrame / 15;
            string[] Context = { ".", "..", "..." };
            StartGameText.text = "匹配中" + Context[PlayID % Context.Length];
        }
    }

    //----------------逻辑-------------
    protected void OnEnable()
    {
        TestScoreText.text = Singleton<UserDataManager>.Instance.SelfData.RankScore.ToString();

        NetworkModule.ConnectionEvents += OnConnectionEvent;
    }

    protected void OnDisable()
    {
        NetworkModule.ConnectionEvents -= OnConnectionEvent;
    }

    //---------------按钮--------------
    public void onStartButtonClick()
    {
        // The match request is not sent here; it waits for ConnectSuccess in OnConnectionEvent.
        NetworkModule.Instance.Connect();
        ShowCancelMatchBtn();
        SoundManager<MenuSoundManager>.Instance.PlayCommonButtonClickSound();
    }


    public override void OnEnter()
    {
        base.OnEnter();
        ShowStartMatchBtn();
        // Hides UIManager's indicator while this screen is open; OnExit shows it again.
        UIManager.Instance.indicator.gameObject.SetActive(false);
    }

    public override void OnExit()
    {
        base.OnExit();
        UIManager.Instance.indicator.gameObject.SetActive(true);
    }

    //----------------联网+匹配相关-----------------
    protected void OnConnectionEvent(NetworkModule.ConnectionEvent @event)
    {

        // Events other than ConnectSuccess and ConnectFailure are ignored.
        switch (@event)
        {
            case NetworkModule.ConnectionEvent.ConnectSuccess:

                MessageDefinition.PACK_CS_START_MATCH_REQ req = NetworkMessage.MsgAllocator.Allocator<MessageDefinition.PACK_CS_START_MATCH_REQ>.Alloc();
                UserData userdata = Singleton<UserDataManager>.Instance.SelfData;
                //设置匹配等级
                int rankLevel = userdata.RankLevel;
                string name = userdata.NickName;

                req.level = StaticData.GetMatchLevel(rankLevel);
                // These casts narrow to the message field widths in the default unchecked context,
                // so a rank score of 70000 would become 4464 as a ushort.
                req.userId = (uint)Singleton<UserDataManager>.Instance.SelfID;
                req.rankLevel = (byte)userdata.RankLevel;
                req.rankScore = (ushort)userdata.RankScore;
                req.rankLvup = (ushort)userdata.RankLvup_match;
                req.nameByteArray = Encoding.UTF8.GetBytes(name);
                NetworkModule.Instance.SendGameMsg(req);
                GameManager.Instance.Analytics.LogCommonEvent("0201");            
                break;
            case NetworkModule.ConnectionEvent.ConnectFailure:
                ShowStartMatchBtn();
                break;
        }
    }

    //------------选择排位相关-------------
    public void onLevelButtonCLick()
    {
        if (IsLevelPanelActive)
        {
            //动作正在执行
            return;
        }
        if (IsShowLevelPanel)
        {
            IsLevelPanelActive = true;
            // Offset from the button's current anchored position to the hidden position; button
            // and panel move by the same amount so they stay aligned.
            Vector2 off = LevelButtonPos[1] - LevelButton.GetComponent<RectTransform>().anchoredPosition;
            IEnumerator Co = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
            {
                ActionCoroutines.SpawnAction(false, this, new List<IEnumerator>()
                {
                    ActionCoroutines.MoveByAction(false, LevelButton.transform, off, 0.3f, EaseType.normal),
                    ActionCoroutines.MoveByAction(false, LevelPanel.transform, off, 0.3f, EaseType.normal)
                }, AnimationTags.ACTION_TAG_NO_ANIMATION),
                ActionCoroutines.CallbackAction(() =>
                {
                    // Snaps to the exact target after the 0.3 s move, then hides the panel and
                    // clears the busy flag.
                    LevelButton.GetComponent<RectTransform>().anchoredPosition = LevelButtonPos[1];
                    LevelPanel.SetActive(false);
                    IsShowLevelPanel = false;
                    IsLevelPanelActive = false;
                })
            }, AnimationTags.ACTION_TAG_NO_ANIMATION);
            StartCoroutine(Co);
        }
        else
        {
            IsLevelPanelActive = true;
            // The panel is activated before sliding back, so it is visible during the move.
            LevelPanel.SetActive(true);
            Vector2 off = LevelButtonPos[0] - LevelButton.GetComponent<RectTransform>().anchoredPosition;

            IEnumerator Co = ZCUtility.CreateSequenceAction(this, false, new List<IEnumerator>()
            {
                ActionCoroutines.SpawnAction(false, this, new List<IEnumerator>()
                {
                    ActionCoroutines.MoveByAction(false, LevelButton.transform, off, 0.3f, EaseType.normal),
                    ActionCoroutines.MoveByAction(false, LevelPanel.transform, off, 0.3f, EaseType.normal)
                }, AnimationTags.ACTION_TAG_NO_ANIMATION),
                ActionCoroutines.CallbackAction(() =>
                {
                    LevelButton.GetComponent<RectTransform>().anchoredPosition = LevelButtonPos[0];
                    IsShowLevelPanel = true;
                    IsLevelPanelActive = false;
                })
            }, AnimationTags.ACTION_TAG_NO_ANIMATION);
            StartCoroutine(Co);
        }
    }

    // Methods of UI
    public void OnNoFunctionClick()
    {
        TipsManager.Instance.ShowMessage("未开启");

        SoundManager<MenuSoundManager>.Instance.PlayCommonButtonClickSound();
    }

    //显示正在匹配的UI
    protected void ShowCancelMatchBtn()
    {
        // Disabling the Button component blocks repeat start clicks while matching; the mask and
        // disabled image cover it.
        StartGameButton.enabled = false;
        IsMacthing = true;
        StartMask.gameObject.SetActive(true);
        StartButtonDisable.gameObject.SetActive(true);
    }

    //显示开始匹配的UI
    protected void ShowStartMatchBtn()
    {
        StartGameButton.enabled = true;
        IsMacthing = false;
        StartGameText.text = "开始游戏";
        // Resetting the counter makes the next matching animation start at one dot.
        MatchFrame = 0;
        StartMask.gameObject.SetActive(false);
        StartButtonDisable.gameObject.SetActive(false);
    }

    // 界面顶部UI
    public void onReturnClick()
    {
        UIManager.Instance.ShowUIByName("MainUI");
        SoundManager<MenuSoundManager>.Instance.PlayCommonCloseWindowSound();
    }

    public void onRankButtonClick()
    {
        // RankUI opens only if the level-rank request reports success; the kill-rank request is
        // sent alongside and its result is not handled here.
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
}
