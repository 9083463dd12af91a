/// <summary>
/// Holds a room's id and player count.
/// </summary>
public class RoomInfo
{
    public string RoomID { get; set; }
    public int PlayerCount { get; set; }
}
