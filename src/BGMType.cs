/// <summary>
/// Background music slots.
/// </summary>
public enum BGMType
{
    Mainmenu,
    IngamePlay,
}
