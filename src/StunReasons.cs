/// <summary>
/// Why an actor is stunned.
/// </summary>
public enum StunReasons
{
    kStunReasonHazard,
}
