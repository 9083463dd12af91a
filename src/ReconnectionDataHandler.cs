/*
 * Holds reconnection state: a frame number, per-frame command queues, a replay-ready flag, and the
 * last frame number, match id and in-game flag.
 */
using System.Collections.Generic;

public class ReconnectionDataHandler : Singleton<ReconnectionDataHandler>
{
    protected ulong frameNum;
    protected ulong index;
    protected bool readyToReplay;
    protected ulong lastFrameNum;
    protected string lastMatchID;
    protected bool isInGame;
    protected List<Queue<IFrameCommand>> frameDatas = new List<Queue<IFrameCommand>>();

    public void SetInGame(bool isInGame)
    {
        this.isInGame = isInGame;
    }

    public bool IsInGame()
    {
        return isInGame;
    }

    public void Init(ulong frameNum)
    {
        this.frameNum = frameNum;
        index = 0;
        // Init resets only the frame data fields; lastFrameNum, lastMatchID and isInGame keep
        // their values.
        readyToReplay = false;
        frameDatas.Clear();
    }

    public List<Queue<IFrameCommand>> GetReconnectionFrameData()
    {
        // Returns the live list, so changes made by callers affect the stored queues.
        return frameDatas;
    }

    public bool IsReconnectionReadyToReplay()
    {
        return readyToReplay;
    }

    public ulong GetLastFrameNum()
    {
        return lastFrameNum;
    }

    public void SetLastMatchID(string matchID)
    {
        lastMatchID = matchID;
    }

    public string GetLastMatchID()
    {
        return lastMatchID;
    }
}
