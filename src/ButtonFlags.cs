/// <summary>
/// The robot's button bits; the same bits as GameInput.GameButton, which PlayerControl.ApplyButtons
/// reads.
/// </summary>
[System.Flags]
public enum ButtonFlags : byte
{
    Left = (byte)GameInput.GameButton.Left,
    Right = (byte)GameInput.GameButton.Right,
    Jump = (byte)GameInput.GameButton.Up,
    Attack = (byte)GameInput.GameButton.Weapon,
    Bait = (byte)GameInput.GameButton.Item,
}
