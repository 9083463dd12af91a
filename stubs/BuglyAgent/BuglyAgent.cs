// Stand-in for the Bugly crash reporter's Unity agent (BuglyAgent): nothing is collected or reported.
public static class BuglyAgent
{
    public static void ConfigDebugMode(bool enable)
    {
    }

    public static void InitWithAppId(string appId)
    {
        UnityEngine.Debug.Log("BuglyAgent stand-in: crash reporting is off (app id " + appId + ")");
    }

    public static void EnableExceptionHandler()
    {
    }

    public static void SetUserId(string userId)
    {
    }
}
