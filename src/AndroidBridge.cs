using UnityEngine;
using System;

#if UNITY_ANDROID
public class AndroidBridge : SceneSingleton<AndroidBridge>,IPlatformBridge
{
    private const string SDK_CLASSNAME = "com.pelvonia.VKUnityBridge";

    private static AndroidJavaClass unityBridge = null;

    private static AndroidJavaClass UnityBridge
    {
        get
        {
            if (unityBridge == null)
            {
                unityBridge = new AndroidJavaClass(SDK_CLASSNAME);
            }
            return unityBridge;
        }
    }
    private const string VK_ERROR_CODE = "error_code";
    private const string VK_USE_SDK_EXIT = "sdk_exit";
    private const string VK_LOGIN_PLATFORM = "platform";
    private const string VK_LOGIN_TOKEN = "token";
    private const string VK_LOGIN_NICKNAME = "nickname";

    private const int VK_INIT_SUCCESS = 100;
    private const int VK_INIT_FAIL = 101;
    private const int VK_LOGIN_SUCCESS = 200;
    private const int VK_LOGIN_FAIL = 201;
    private const int VK_LOGIN_CANCEL = 202;
    private const int VK_LOGOUT_SUCCESS = 210;
    private const int VK_LOGOUT_FAIL = 211;

    private bool _useSDKExit = false;

    protected override void Init()
    {
        base.Init();
        DontDestroyOnLoad(gameObject);
    }
    public bool Support_login
    {
        get
        {
            return true;
        }
    }

    public bool Use_SDK_Exit
    {
        get {
            return _useSDKExit;
        }
    }

    private Action<bool> currentInitCallback;
    public void Init(Action<bool> callback)
    {
        currentInitCallback = callback;
        // 调用原生初始化
        UnityBridge.CallStatic("init",Instance.name,"onFinish");
    }

    private Action<bool, SDKLoginPlatfrom, string, string> currentLoginCallback = null;
    public void Login(Action<bool, SDKLoginPlatfrom, string, string> callback)
    {
        currentLoginCallback = callback;
        UnityBridge.CallStatic("login");
    }

    private Action<bool> currentLogoutCallback = null;
    public void Logout(Action<bool> callback)
    {
        currentLogoutCallback = callback;
        UnityBridge.CallStatic("logout");
    }

    public void Exit()
    {
        UnityBridge.CallStatic("exit");
    }
    // 各种回调
    public void onFinish(string jsonString)
    {
        Weldarix.JSON.JSONObject json = Weldarix.JSON.JSONObject.Parse(jsonString);
        int code = (int)json.GetNumber(VK_ERROR_CODE);
        switch (code)
        {
            case VK_INIT_SUCCESS:
                if (json.ContainsKey(VK_USE_SDK_EXIT))
                {
                    _useSDKExit = json.GetBoolean(VK_USE_SDK_EXIT);
                }
                if (currentInitCallback != null)
                {
                    currentInitCallback(true);
                }
                currentInitCallback = null;
                break;
            case VK_INIT_FAIL:
                if (currentInitCallback != null)
                {
                    currentInitCallback(false);
                }
                currentInitCallback = null;
                break;
            case VK_LOGIN_SUCCESS:
                int platform = (int)json.GetNumber(VK_LOGIN_PLATFORM);
                string token = json.GetString(VK_LOGIN_TOKEN);
                string nickname = json.GetString(VK_LOGIN_NICKNAME);
                if (currentLoginCallback != null)
                {
                    currentLoginCallback(true, (SDKLoginPlatfrom)platform, token, nickname);
                }
                currentLoginCallback = null;
                break;
            case VK_LOGIN_FAIL:
                if (currentLoginCallback != null)
                {
                    currentLoginCallback(false, SDKLoginPlatfrom.None, null, null);
                }
                currentLoginCallback = null;
                break;
            case VK_LOGIN_CANCEL:
                if (currentLoginCallback != null)
                {
                    currentLoginCallback(false, SDKLoginPlatfrom.None,"cancel", null);
                }
                currentLoginCallback = null;
                break;
            case VK_LOGOUT_SUCCESS:
                if (currentLogoutCallback != null)
                {
                    currentLogoutCallback(true);
                }
                currentLogoutCallback = null;
                break;
            case VK_LOGOUT_FAIL:
                if (currentLogoutCallback != null)
                {
                    currentLogoutCallback(false);
                }
                currentLogoutCallback = null;
                break;
            default:
                break;
        }
    }
}
#endif
