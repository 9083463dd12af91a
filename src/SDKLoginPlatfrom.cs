/// <summary>
/// Sign-in platform, cast from the bridge's JSON "platform" number; the member name is sent to the
/// server as sdkPlatform. none and None are the same value (no platform).
/// </summary>
public enum SDKLoginPlatfrom
{
    none = 0,
    None = none,
}
