/// <summary>
/// Angle conversion factors.
/// </summary>
public static class Constants
{
    public const float DEGREES_TO_RADIANS = 0.017453292f;
    public const float RADIANS_TO_DEGREES = 57.29578f;
}
