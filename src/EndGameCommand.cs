/// <summary>
/// Ends the match on the frame the server named in SC_FRAME_UPD_GOVER.
/// </summary>
public class EndGameCommand : IFrameCommand
{
    public long FrameNo { get; private set; }

    public EndGameCommand(long frameNo)
    {
        FrameNo = frameNo;
    }

    public void Execute()
    {
        GameController.Instance.EndRun();
    }
}
