/*
 * Handles server messages for the match flow, each static method tagged with the message id it
 * serves. A match response fills RoomManager and starts loading. Loading progress and the start
 * notice drive the Loading screen, then start the game and the ping. Frame inputs, AI changes and
 * game over become commands queued on the GameController's logic frame.
 */
using MNF;
using NetworkMessage;

[MessageHandlerClass]
public class ZCMessageHandler
{
    /// <summary>
    /// Button commands are taken from this shared pool instead of being created for each input.
    /// </summary>
    public static PelvoNia.GenericObjectPool<UpdBtnCommand> bottonCmdPool = new PelvoNia.GenericObjectPool<UpdBtnCommand>();

    [MessageHandlerMethodAttribute(MessageDefinition.ENUM_SC_.SC_START_MATCH_RES)]
    public static int HandleGameInfo(NetworkMsg message)
    {        MessageDefinition.PACK_SC_START_MATCH_RES msg = (MessageDefinition.PACK_SC_START_MATCH_RES)message;
        RoomManager roomMgr = RoomManager.Instance;
        roomMgr.RoomId = msg.roomId;
        roomMgr.GameTime = msg.gameTime;
        roomMgr.PlayerCount = msg.playerCount;
        roomMgr.SelfId = msg.playerId;
        // RoomManager stores a copy rather than the message's own array.
        roomMgr.PlayerInfos = Utilities.GetArrayCopy(msg.playerInfos);

        UIManager.Instance.unAttach();

        GameManager.Instance.Analytics.LogMatchEndEvent();

        Loading.Instance.LoadToGame();

        return 0;
    }

    [MessageHandlerMethodAttribute(MessageDefinition.ENUM_SC_.SC_START_GAME_NTF)]
    public static int HandleGameStart(NetworkMsg message)
    {
        // Every player's progress is forced to full before loading is closed.
        for (int idx = 0; idx < RoomManager.Instance.PlayerCount; idx++)
        {
            Loading.Instance.UpdateProgress(idx, 1f);
        }

        Loading.Instance.FinishLoading();
        GameController.Instance.StartRun();
        NetworkModule.Instance.StartPing();

        return 0;
    }

    [MessageHandlerMethodAttribute(MessageDefinition.ENUM_SC_.SC_FRAME_UPD_INPUT)]
    public static int HandleFrameInput(NetworkMsg message)
    {
        MessageDefinition.PACK_SC_FRAME_UPD_INPUT msg = (MessageDefinition.PACK_SC_FRAME_UPD_INPUT)message;
        GameController gameCtrl = GameController.Instance;
        if (gameCtrl != null)
        {
            LogicFrame logicFrame = gameCtrl.logicFrame;

            logicFrame.ServerFrameCount = msg.frameNo;

            int totalPlayer = RoomManager.Instance.PlayerCount;
            // The loop is bounded by both the room's player count and the number of buttons
            // received, so a short or long list never indexes past either.
            for (int id = 0; id < totalPlayer && id < msg.buttons.Length; id++)
            {
                // Each pooled command is stamped with the message's frame number and the player's
                // index.
                UpdBtnCommand btnCmd = bottonCmdPool.alloc();
                btnCmd.FrameNo = msg.frameNo;
                btnCmd.PlayerId = id;
                btnCmd.Buttons = msg.buttons[id];
                logicFrame.PushCommand(btnCmd);
            }
        }

        return 0;
    }

    [MessageHandlerMethodAttribute(MessageDefinition.ENUM_SC_.SC_FRAME_UPD_LDPRG)]
    public static int HandleLoadingProgress(NetworkMsg message)
    {
        MessageDefinition.PACK_SC_FRAME_UPD_LDPRG msg = (MessageDefinition.PACK_SC_FRAME_UPD_LDPRG)message;
        for (int id = 0; id < RoomManager.Instance.PlayerCount && id < msg.percents.Length; ++id)
        {
            // Percent bytes from 0 to 100 become 0 to 1, so 50 gives 0.5.
            Loading.Instance.UpdateProgress(id, (float)msg.percents[id] / 100f);
        }

        return 0;
    }

    [MessageHandlerMethodAttribute(MessageDefinition.ENUM_SC_.SC_FRAME_UPD_GOVER)]
    public static int HandleGameOver(NetworkMsg message)
    {
        MessageDefinition.PACK_SC_FRAME_UPD_GOVER msg = (MessageDefinition.PACK_SC_FRAME_UPD_GOVER)message;
        EndGameCommand command = new EndGameCommand(msg.frameNo);

        // The end command is queued for the frame the server named, using the overload that takes
        // a frame number.
        GameController.Instance.logicFrame.PushCommand(msg.frameNo, command);

        // Ping stops when the game ends, pairing with StartPing in HandleGameStart.
        NetworkModule.Instance.StopPing();

        return 0;
    }


    [MessageHandlerMethodAttribute(MessageDefinition.ENUM_SC_.SC_FRAME_UPD_AICHG)]
    public static int HandleAiChange(NetworkMsg message)
    {
        MessageDefinition.PACK_SC_FRAME_UPD_AICHG msg =(MessageDefinition.PACK_SC_FRAME_UPD_AICHG) message;
        GameController gameCtrl = GameController.Instance;
        if (gameCtrl != null)
        {
            LogicFrame logicFrame = gameCtrl.logicFrame;
            int totalPlayer = RoomManager.Instance.PlayerCount;
            for (int id = 0; id < totalPlayer && id < msg.aiStatus.Length; id++)
            {
                // Each player gets its own command, and a nonzero status byte sets IsRobot.
                ChangeAiCommand aiCmd = new ChangeAiCommand(msg.frameNo);
                aiCmd.PlayerId = id;
                aiCmd.IsRobot = (msg.aiStatus[id] != 0);

                logicFrame.PushCommand(aiCmd);
            }
        }

        return 0;
    }

    [MessageHandlerMethodAttribute(MessageDefinition.ENUM_SC_.SC_SAMPLE_ERROR_NTF)]
    public static int HandleSyncError(NetworkMsg message)
    {
        MessageDefinition.PACK_SC_SAMPLE_ERROR_NTF msg = (MessageDefinition.PACK_SC_SAMPLE_ERROR_NTF)message;

        // The message is cast, but no action follows.
        return 0;
    }

}
