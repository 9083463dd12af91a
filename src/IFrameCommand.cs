/// <summary>
/// A command that runs on one logic frame. LogicFrame executes each queued command before it steps
/// the frame numbered FrameNo.
/// </summary>
public interface IFrameCommand
{
    long FrameNo { get; }

    void Execute();
}
