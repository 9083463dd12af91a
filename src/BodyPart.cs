/// <summary>
/// The body parts and IK targets a move-to animation moves.
/// </summary>
public enum BodyPart
{
    Head,
    Torse,
    ArmTarget1,
    ArmTarget2,
    LegTarget1,
    LegTarget2,
}
