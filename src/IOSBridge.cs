using UnityEngine;
using System;

public class IOSBridge : SceneSingleton<IOSBridge>, IPlatformBridge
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
            return false; // 都没有原生初始化，直接退出
        }
    }

    /// <summary>
    /// The callback runs synchronously with true. A null callback throws.
    /// </summary>
    public void Init(Action<bool> callback)
    {
        // 没有原生初始化，直接返回
        callback(true);
    }

    /// <summary>
    /// The callback is never invoked, so a caller waiting on login never gets a result.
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
