/// <summary>
/// The limbs a way-point animation moves.
/// </summary>
public enum Limbs
{
    Arm1,
    Arm2,
    Leg1,
    Leg2,
}
