/// <summary>
/// Hands a player to the robot brain or back to its owner on the given frame. LogicFrame records
/// the change in the replay tape.
/// </summary>
public class ChangeAiCommand : IFrameCommand
{
    public long FrameNo { get; private set; }
    public int PlayerId;
    public bool IsRobot;

    public ChangeAiCommand(long frameNo)
    {
        FrameNo = frameNo;
    }

    public void Execute()
    {
        ActorManager actorMgr = ActorManager.Instance;
        Player player = actorMgr.GetPlayer(PlayerId);
        if (player != null)
        {
            player.IsRobot = IsRobot;
        }
        actorMgr.IsAIchangedAtCurrentFrame = true;
    }
}
