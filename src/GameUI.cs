/*
 * Drives the in-match HUD: a countdown derived from the logic frame count, a kill ranking rebuilt
 * on each player death or view toggle, a shader-driven circular mask, timed player indicators, and
 * the result and reconnection panels. Static start/end and death events are subscribed in OnEnable
 * and removed in OnDisable. Game end loads the result panel and sets a flag that stops all further
 * Update work.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using Systems.GameData;

public class GameUI : MonoBehaviour
{
    public GameObject _rankPanel;
    public GameObject _selfPanel;
    public RankItemInGame[] _rankItems;
    public RankItemInGame _selfItem;
    public Text _timeText;
    public Image maskImage;

    /// <summary>
    /// True while the full ranking panel is shown, false while only the local player's row is
    /// shown; updateRankPanel fills whichever view this selects.
    /// </summary>
    private bool showRank = true;

    private bool isGameEnd = false;
    private int timeLeftInSeconds;
    protected List<PlayerIndicator> _listPlayerIndicator = new List<PlayerIndicator>();
    public List<PlayerIndicator> ListPlayerIndicator { get { return _listPlayerIndicator; } }

    [HideInInspector]
    public bool IsShowPlayerIndicator = false;
    /// <summary>
    /// Counted in Update calls, not seconds; Update decrements it only while indicators are shown
    /// and ends them all once it goes below zero.
    /// </summary>
    [HideInInspector]
    public int LifeTimeOfPlayerIndicator = 0;
    /// <summary>
    /// Single callback shared by every indicator, replaced by each CreatePlayerIndicator call and
    /// invoked once when the lifetime expires.
    /// </summary>
    private Action OnLifeTimeEnd;

    public GameEndPanel endPanel;
    public ReconnectionPanel reconnectionPanel;
    public Canvas canvas;
    private void Start()
    {
        for (int i = 0; i < _rankItems.Length; i++)
        {
            // Only the first PlayerCount rank rows stay active; with 4 players and 6 rows, rows 4
            // and 5 are hidden.
            _rankItems[i].gameObject.SetActive(i < RoomManager.Instance.PlayerCount);
        }
        maskImage.gameObject.SetActive(false);
    }

    protected void OnEnable()
    {
        GameController.EventStartAndEnd += OnGameStartAndEnd;
        Player._onPlayerDie += onPlayerDie;
    }

    protected void OnDisable()
    {
        GameController.EventStartAndEnd -= OnGameStartAndEnd;
        Player._onPlayerDie -= onPlayerDie;
    }

	void onPlayerDie (int playerid)
	{
        updateRankPanel();
        if (ActorManager.Instance.GetPlayer(playerid).IsMyself && IsShowPlayerIndicator)
        { 
           // -1 makes the next Update decrement it to -2, which is below zero, so the indicators
           // end on that frame instead of waiting out their lifetime.
           LifeTimeOfPlayerIndicator = -1;
        }
	}

    private void OnGameStartAndEnd(bool isStart)
    {
        if (isStart)
        {
            //游戏开始
            timeLeftInSeconds = (int)RoomManager.Instance.GameTime;

			this.updateRankPanel();
        }
        else
        {
			//对战结果
                this.ShowGameEnd();
            this.isGameEnd = true;
        }
    }

    private void Update()
    {
        //时间显示
        if (isGameEnd)
        { 
            return;
        }
        // Remaining whole seconds, truncated: GameTime 180 at frame 300 with a 0.05 s frame delta
        // gives 180 - 15 = 165.
        int TimeCountDown = (int)(RoomManager.Instance.GameTime - GameController.Instance.logicFrame.CurrentFrameCount * LogicFrame.FrameDeltaInSecond);

        if (TimeCountDown < 0)
        {
            TimeCountDown = 0;
            DebugUtil.Warn("GameTimeCountdown < 0. GameTime {0} : FrameCount {1} : FrameDelta {2}",
                RoomManager.Instance.GameTime, GameController.Instance.logicFrame.CurrentFrameCount, LogicFrame.FrameDeltaInSecond);
        }
        // The text is rewritten only when the whole-second value changes; the start handler seeds
        // timeLeftInSeconds with GameTime.
        if (timeLeftInSeconds != TimeCountDown)
        {
            _timeText.text = TimeUtil.FormatTimeToMS(TimeCountDown);
            timeLeftInSeconds = TimeCountDown;
        }
        
        for(int i = 0; i < _listPlayerIndicator.Count; i ++)
        {
            _listPlayerIndicator[i].update(Time.deltaTime);
        }

        // Example: maxlifetime 60 reaches 0 after 60 shown frames and -1 on the 61st, which fires
        // the callback and clears the indicators.
        if (IsShowPlayerIndicator)
        { 
            LifeTimeOfPlayerIndicator --;
        }
        if(LifeTimeOfPlayerIndicator < 0 )
        {
            LifeTimeOfPlayerIndicator = 0;
            if (null != OnLifeTimeEnd)
            {
                OnLifeTimeEnd();
            }
            ClearAllPlayerIndicator();
            IsShowPlayerIndicator = false;
        }
    }

    #region 按钮相关
    public void onRankButtonClick()
    {
        if (showRank)
        {
            _rankPanel.SetActive(false);
            _selfPanel.SetActive(true);
            showRank = false;
        }
        else
        {
            _selfPanel.SetActive(false);
            _rankPanel.SetActive(true);
            showRank = true;
        }
        updateRankPanel();
    } 
    #endregion

    #region 排行
    private void updateRankPanel()
    {
        List<Player> playerList = ActorManager.Instance.GetAllPlayers();
        List<RankItemInGameData> dataList = new List<RankItemInGameData>();
        RankItemInGameData selfData = null;
        //生成数据列表
        for (int i = 0; i < playerList.Count; i++)
        {
            RankItemInGameData data = new RankItemInGameData();
            data.playerId = playerList[i].PlayerID;
            data.name = playerList[i].Name;
            data.score = playerList[i].playKillData.numOfPlayerKill;
            data.lastKillFrame = playerList[i].playKillData.lastKillFrame;
            dataList.Add(data);
            if (playerList[i].IsMyself)
            {
                selfData = data;
            }
        }
        //对数据进行排序
        dataList.Sort((x,y)=>{
            //首先按击杀数排列
            int comparedValueOfScore = y.score.CompareTo(x.score);
            //击杀数相等时，按击杀时间排序
            if (0 == comparedValueOfScore)
            { 
              // Ties on kills go to whoever made their last kill earlier: with 3 kills each at
              // frames 420 and 500, the frame-420 player ranks first.
              comparedValueOfScore = x.lastKillFrame.CompareTo(y.lastKillFrame);
            }
            return comparedValueOfScore;
        });
        //获取排名
        for (int i = 0; i<dataList.Count; i++)
        {
            dataList[i].rank = i + 1;
        }
        //更新UI
        if (showRank)
        {
            for (int i = 0; i < dataList.Count; i++)
            {
                // Expects at least as many rank rows as players, since row i receives the i-th
                // sorted entry.
                _rankItems[i].SetData(dataList[i]);
            }
        }
        else
        {
            _selfItem.SetData(selfData);
        }
    } 
    #endregion
    
    #region Mask
    public void ShowMask(Vector3 centerPosition, Vector2 size)
    {
        maskImage.gameObject.SetActive(true);
        maskImage.material.SetFloat("MaskAlpha", 1);
        maskImage.material.SetInt("_Enable", 1);
        // Converts the world-space center into the mask image's local space, then packs it with
        // the size into _CircleInfo as (x, y, width, height).
        centerPosition = maskImage.transform.InverseTransformPoint(centerPosition);
        maskImage.material.SetVector("_CircleInfo", new Vector4(centerPosition.x, centerPosition.y, size.x, size.y));
    }

    public void UpdateMask(Vector3 centerPosition, Vector2 size)
    {
        // Leaves the object's active state and _Enable as ShowMask set them; only alpha and the
        // circle are refreshed.
        maskImage.material.SetFloat("MaskAlpha", 1);
        centerPosition = maskImage.transform.InverseTransformPoint(centerPosition);
        maskImage.material.SetVector("_CircleInfo", new Vector4(centerPosition.x, centerPosition.y, size.x, size.y));
    }

    public void HideMask()
    {
        maskImage.gameObject.SetActive(false);
        maskImage.material.SetFloat("MaskAlpha", 0);
        maskImage.material.SetInt("_Enable", 0);
    } 
    #endregion

    #region GameResult
    private void ShowGameEnd()
    {
        _rankPanel.SetActive(false);
        _selfPanel.SetActive(false);
        // Raises this canvas to sorting order 101 so the result panel draws above canvases with
        // lower orders.
        canvas.sortingOrder = 101;
        GameObject ob = (GameObject)Resources.Load("GameUI/GameEndPanel_New");
        endPanel= GameObject.Instantiate(ob).GetComponent<GameEndPanel>();
        endPanel.transform.SetParent(transform);
        RectTransform rt = endPanel.GetComponent<RectTransform>();
        // Zero offsets make the instantiated panel's rect coincide with its anchors under this
        // transform; rotation, position and scale are reset alongside.
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        rt.localEulerAngles = Vector3.zero;
        rt.localPosition = Vector3.zero;
        rt.localScale = Vector3.one;
        _timeText.text = TimeUtil.FormatTimeToMS(0);
    } 
    #endregion

    #region Player的准心
    public void CreatePlayerIndicator(Player player, int maxlifetime, Action callback)
    {
        GameObject ob = (GameObject)Resources.Load("indicator/PlayerIndicator");
        PlayerIndicator indicator = GameObject.Instantiate(ob).GetComponent<PlayerIndicator>();
        indicator._linkPlayer = player;
        //指示器不依赖位置而依赖Player本身，这样跳动就会很好看
        indicator.transform.parent = transform;
        indicator.Show();         

        // A new indicator overwrites the lifetime and callback for all existing ones, so every
        // indicator expires together on the latest timer.
        LifeTimeOfPlayerIndicator = maxlifetime;
        OnLifeTimeEnd = callback;
        _listPlayerIndicator.Add(indicator);
        IsShowPlayerIndicator = true;
    }

    public void ClearAllPlayerIndicator()
    {
        foreach (PlayerIndicator indicator in _listPlayerIndicator)
        {
            indicator.gameObject.SetActive(false);
            // Each indicator is hidden and removes itself; the list is then emptied so Update
            // stops ticking them.
            indicator.RemoveSelf();
        }
        _listPlayerIndicator.Clear();
    }
    #endregion

    #region 重新连接相关
    public void ShowReconnectionPanel()
    {
        reconnectionPanel.gameObject.SetActive(true);
    }

    public void HideReconnectionPanel()
    {
        reconnectionPanel.gameObject.SetActive(false);
    }
    #endregion
}
