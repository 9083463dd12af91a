using System;

/// <summary>
/// The phone platform's SDK as the game sees it: init, sign-in, sign-out and the SDK's own exit.
/// </summary>
public interface IPlatformBridge
{
    bool Support_login { get; }

    bool Use_SDK_Exit { get; }

    void Init(Action<bool> callback);

    /// <summary>
    /// The callback gets success, the sign-in platform, the SDK token and the nickname.
    /// </summary>
    void Login(Action<bool, SDKLoginPlatfrom, string, string> callback);

    void Logout(Action<bool> callback);

    void Exit();
}
