using UnityEngine;
using System;

#region 默认实现
public class EditorBridge : SceneSingleton<EditorBridge>, IPlatformBridge
{
    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }

    public bool Support_login
    {
        get
        {
            return false;
        }
    }

    public bool Use_SDK_Exit
    {
        get
        {
            return false; // editor 直接退出
        }
    }

    /// <summary>
    /// The callback runs synchronously and never reports a failure. A null callback throws.
    /// </summary>
    public void Init(Action<bool> callback)
    {
        callback(true);
    }

    /// <summary>
    /// The callback is never invoked, so a caller waiting on login or logout never gets a result.
    /// </summary>
    public void Login(Action<bool, SDKLoginPlatfrom, string, string> callback)
    {

    }

    public void Logout(Action<bool> callback)
    {

    }

    public void Exit()
    {
    }
}
#endregion
