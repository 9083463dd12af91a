/// <summary>
/// Anything the Scheduler ticks once per logic frame, with the frame length in seconds.
/// </summary>
public interface ISelectorProtocol
{
    void update(float dt);
}
