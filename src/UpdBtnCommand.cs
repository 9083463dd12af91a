/// <summary>
/// One player's button byte for one frame. Allocated from ZCMessageHandler.bottonCmdPool and
/// returned to it once executed.
/// </summary>
public class UpdBtnCommand : IFrameCommand
{
    public long FrameNo { get; set; }
    public int PlayerId;
    public byte Buttons;

    public void Execute()
    {
        Player player = ActorManager.Instance.GetPlayer(PlayerId);
        if (player != null)
        {
            player.Control.ApplyButtons(Buttons);
        }
        ZCMessageHandler.bottonCmdPool.free(this);
    }
}
