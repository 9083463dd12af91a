/*
 * Runs one match scene: it builds the level and players, then each frame feeds input into a
 * frame-based logic loop. Start either loads a recorded tape for replay or prepares a live game.
 * PrepareGameSequence spawns players and sets camera bounds, then either starts at once in replay
 * mode or reports full load progress over the network. StartRun and EndRun flip the running flag
 * that gates input each frame and raise the start/end event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelvoNia;
using ProtoBuf;

/// <summary>
/// Game controller.
/// </summary>
public class GameController : SceneSingletonRequireExisting<GameController>
{
    public static int renderFPS = 30;
    /// <summary>
    /// Frame budget in milliseconds derived from renderFPS: 1000 / 30 ≈ 33.33.
    /// </summary>
    public static float targetFrameTime = 1000f / renderFPS;

    public bool replayMode = false;

    private double lastRealTime;

    protected bool isReconnecting;

    private bool lockFPS = true;
    public bool LockFPS
    {
        get
        {
            return lockFPS;
        }
        set
        {
            // Setting the same value returns early, so SetTargetFrameRate runs only on a real
            // change.
            if (value == lockFPS)
                return;
            lockFPS = value;
            SetTargetFrameRate();
        }

    }

    public GameState gameState { get; set; }
    public LogicFrame logicFrame { get; set; }
    public FrameDriver frameDriver { get; set; }
    public FrameCassette frameTape { get; set; }
    public GameInput gameInput { get; set; }

    #region GameStart GameEnd

    public delegate void onStartAndEnd(bool isStart);

    public static event onStartAndEnd EventStartAndEnd;

    #endregion

    #region Init before scene load

    protected override void Init()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        SetTargetFrameRate();
        gameState = new GameState();
        logicFrame = new LogicFrame();
        frameDriver = new FrameDriver();
        frameTape = new FrameCassette();
        gameInput = new GameInput();

        gameState.DiedMyself = false;
        isRunning = false;

        saveData = GameSaveData.Instance;

        // Paired with the unsubscribe in OnDestroy, so the handler is detached when this
        // controller is destroyed.
        NetworkModule.ConnectionEvents += OnConnectionEventRecieved;
        isReconnecting = false;
    }

    protected override void OnDestroy()
    {
        Singleton<Scheduler>.Instance.Clear();
        Singleton<CustomCoroutineManager>.Instance.StopAll();
        NetworkModule.ConnectionEvents -= OnConnectionEventRecieved;
        base.OnDestroy();
    }

    #endregion

    public void SetTargetFrameRate()
    {
    }

    void Start()
    {
        if (replayMode)
        {
            StaticData.Init();
            // In replay mode the game is prepared only when the tape loads; if Load returns false,
            // nothing starts.
            if (frameTape.Load())
            {
                PrepareGame();
            }
        }
        else
        {
            PrepareGame();
        }
    }

    void Update()
    {
        // While reconnecting, neither input nor the logic loop advances.
        if (isReconnecting)
            return;

        // Input comes from the tape in replay mode and from the UI device otherwise, and only
        // while running; the logic loop below is ticked every frame either way.
        if (isRunning)
        {
            if (replayMode)
            {
                frameTape.Update();
            }
            else
            {
                gameInput.Update();
            }
        }

        logicFrame.TryUpdate();
    }

    private bool isRunning;
    public void StartRun()
    {
        isRunning = true;

        logicFrame.Reset();

        frameTape.StartRun();

        EventStartAndEnd(true);

        GameManager.Instance.Analytics.LogGameStartEvent();
    }

    public void EndRun()
    {
        // The running flag is cleared before Disconnect, so OnConnectionEventRecieved sees
        // isRunning false for this disconnect and does not open the reconnection panel.
        isRunning = false;

        saveData.SaveData();

        SceneSingletonRequireExisting<NetworkModule>.Instance.Disconnect();

        controlLayer.gameObject.SetActive(false);

        EventStartAndEnd(false);
    }

    public void PrepareGame()
    {
        StartCoroutine(PrepareGameSequence());
    }

    protected IEnumerator PrepareGameSequence()
    {

        // The seed is fixed at 0 before any draw, so later VKRandom.Range calls, such as the
        // respawn pick in RevivePlayer, follow the same seed on each run.
        VKRandom.SetSeed(0);

        RoomManager roomMgr = Singleton<RoomManager>.Instance;

        gameLayer = GameLayer.createGameScene(0);

        levelinfo = gameLayer.LoadLeveInfo();
        gameLayer._controls = controlLayer;

        GameInputDevice device = new UIGameInput(roomMgr.SelfId, controlLayer);

        gameInput.AppendInputDevice(device);

        self = null;
        GameObject playerPrefab = Resources.Load("Player/Waa") as GameObject;
        GameObject myplayerPrefab = Resources.Load("Player/Waa1") as GameObject;
        // Player index i doubles as PlayerID and as the index into PlayerInfos and
        // randomPlayerList, so both lists need at least PlayerCount entries. Only the index equal
        // to SelfId gets the local prefab, a green name and camera focus.
        for (int i = 0; i < roomMgr.PlayerCount; i++)
        {
            GameObject go = null;
            if (i == roomMgr.SelfId)
            {
                go = GameObject.Instantiate(myplayerPrefab) as GameObject;
            }
            else
            {
                go = GameObject.Instantiate(playerPrefab) as GameObject;
            }

            ZCUtility.SetPosition(go, levelinfo.randomPlayerList[i].Position);

            bool isSelf = i == roomMgr.SelfId;
            Player pla = go.GetComponent<Player>();
            pla.Init(isSelf);

            pla.PlayerID = i;
            MessageDefinition.PlayerProfileInfo info = roomMgr.PlayerInfos[i];
            pla.Name = info.name;
            pla.IsRobot = info.isAI;
            HealthBar healthBar = FrontGraphicsHolder.sharedHolder().addHealthBar();
            healthBar.SetPlayerName(pla.Name);
            if (isSelf)
            {
                healthBar.SetPlayerNameColor(Color.green);
            }
            pla.linkHealthBar(healthBar);
            ActorManager.Instance.AddPlayer(i, pla);

            if (isSelf)
            {
                self = pla;
            }
        }
        ObjectSpawner.Instance.Pregenerate();

        float h = Screen.height;
        float sizeY = Camera.main.orthographicSize;
        float wh = Screen.width * 1.0f / Screen.height;
        // orthographicSize is half the view height in world units, so sizeX is half the view
        // width. With size 5 on a 1920x1080 screen, wh ≈ 1.78 and sizeX ≈ 8.89.
        float sizeX = sizeY * wh;
        GameCamera cameraCtrl = SceneSingletonRequireExisting<GameCamera>.Instance;
        cameraCtrl.targetPlayer = self;
        cameraCtrl.level = gameLayer.Level;
        // The camera limits are pulled in by that half width on each side, so the centred view's
        // edges stay on the level borders; y is left as is.
        cameraCtrl.leftBottom = new Vector2(levelinfo.leftBottomBorder.x + sizeX, levelinfo.leftBottomBorder.y);
        cameraCtrl.rightTop = new Vector2(levelinfo.rightTopBorder.x - sizeX, levelinfo.rightTopBorder.y);

        // Waits one frame before the forced garbage collection and the start or progress report.
        yield return null;
        
        System.GC.Collect();

        if (replayMode)
        {
            StartRun();
        }
        else
        {
            // Live play does not call StartRun here; it reports 100 percent load progress through
            // NetworkModule instead.
            MessageDefinition.PACK_CS_LDPRG_UPDATE_NTF msg =
                NetworkMessage.MsgAllocator.Allocator<MessageDefinition.PACK_CS_LDPRG_UPDATE_NTF>.Alloc();
            msg.percent = 100;
            SceneSingletonRequireExisting<NetworkModule>.Instance.SendGameMsg(msg);
        }
    }

    public void RevivePlayer(Player pla)
    {
        pla.Invincible = true;

        int index = VKRandom.Range(0, levelinfo.randomPlayerList.Count);

        Vector2 pos = levelinfo.randomPlayerList[index].Position;
        // The pixel position is divided by PTM_RATIO_FP to get physics units. The torso body is
        // then set below the body by TorsoJoint.LowerLimit along y.
        pla.Body.Position = new TrueSync.TSVector2(
            (TrueSync.FP)pos.x / ZCPhysicHelper.PTM_RATIO_FP,
            (TrueSync.FP)pos.y / ZCPhysicHelper.PTM_RATIO_FP);
        pla.physicComponent.TorsoBody.Position = pla.Body.Position - new TrueSync.TSVector2(TrueSync.FP.Zero, pla.physicComponent.TorsoJoint.LowerLimit);

        PlayerUnitily.Born(pla, pos);

        gameState.DiedMyself = false;

        if (pla.IsMyself)
        {
            SceneSingletonRequireExisting<GameCamera>.Instance.ISInstant = true;
        }
    }

    protected override void OnApplicationQuit()
    {
        frameTape.Save();
        base.OnApplicationQuit();
    }

    public void SaveFrameTape()
    {
        frameTape.Save();
    }
    #region UI

    [SerializeField]
    private Controls controlLayer;

    public GameUI gameUI;
    #endregion

    #region Level

    private Levelinfo levelinfo;
    private GameLayer gameLayer;

    #endregion

    #region Player

    private Player self;

    #endregion

    #region Save Data 

    private GameSaveData saveData;

    public GameSaveData GetSaveData()
    {
        return saveData;
    }
    #endregion

    protected void OnConnectionEventRecieved(NetworkModule.ConnectionEvent @event)
    {
        // Only a disconnect while a match is running shows the reconnection panel.
        if (isRunning && @event == NetworkModule.ConnectionEvent.Disconnected)
        {
            gameUI.ShowReconnectionPanel();
        }
    }
}
