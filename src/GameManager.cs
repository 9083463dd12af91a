/*
 * Drives startup of the platform SDK and login, then stores the returned user data. Initialize
 * asks the Android bridge to start and records the result in SDKInitState. Login must come after
 * that callback, since it branches on the recorded state and reports failures as GameStartError
 * values. LoadDataFromJson parses a user and registers it as self in UserDataManager.
 */
using System;
using PelvoNia.Analytics;

public enum GameStartError
{
    sdkInitFail,
    sdkInitNotCallback,
    sdkLoginFail,
    sdkLoginCancel,
    httpAck,
    httpRequestTimeout,
    httpResponseTimeout,
    httpRequestUnknown,
    /// <summary>
    /// success is an alias for noError (8), and members after it keep counting from there, so
    /// accessTokenLoginFail is 9 and cilentVersionTooLow is 13.
    /// </summary>
    noError, success = noError, accessTokenLoginFail, sdkLoginServerError, serverMaintenance, platformForbidden, cilentVersionTooLow
}

public class GameManager
{
    #region Singleton

    static GameManager instance;
    public static GameManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameManager();
            }
            return instance;
        }
    }
    public GameManager()
    {
        CurrentPlatformBridge = AndroidBridge.Instance;
        Analytics = new AnalyticsController();
    }
    #endregion

    #region fields
    /// <summary>
    /// 0 means the init callback has not run yet, 1 means init failed, and 2 means it succeeded.
    /// </summary>
    public int SDKInitState { get; private set; }
    public IPlatformBridge CurrentPlatformBridge { get; private set; }
    public AnalyticsController Analytics { get; private set; }
    public const string ClientPlatform = "ANDROID";
    #endregion

    #region init
    public void Initialize()
    {
        // init and set init flag
        SDKInitState = 0;
        CurrentPlatformBridge.Init(delegate(bool flag)
        {
            SDKInitState = flag ? 2 : 1;
        });
    }
    #endregion

    #region login
    public void Login(Action<GameStartError> callback)
    {
        if (SDKInitState == 2)
        {
            // With SDK login, the session request carries the SDK token and nickname; without it,
            // a plain session request is sent.
            if (CurrentPlatformBridge.Support_login)
            {
                CurrentPlatformBridge.Login(
                    delegate(bool flag, SDKLoginPlatfrom sdk, string sdkToken, string nickName)
                    {
                        if (flag)
                        {
                            HttpRequestHandler.Instance.DoNewsessionRequestSDK(callback, sdk, sdkToken, nickName);
                        }
                        else
                        {
                            // A failed login whose token is the string "cancel" is reported as a
                            // cancel rather than as a failure.
                            if ("cancel".Equals(sdkToken))
                            {
                                callback(GameStartError.sdkLoginCancel);
                            }
                            else
                            {
                                callback(GameStartError.sdkLoginFail);
                            }
                        }
                    });
            }
            else
            {
                HttpRequestHandler.Instance.DoNewsessionRequest(callback);
            }
        }
        else if (SDKInitState == 1)
        {
            callback(GameStartError.sdkInitFail);
        }
        else
        {
            callback(GameStartError.sdkInitNotCallback);
        }
    }
    #endregion

    #region user data
    public void LoadDataFromJson(Weldarix.JSON.JSONObject json)
    {
        UserData data = new UserData();
        data.parse(json);
        Singleton<UserDataManager>.Instance.setUserData(data);
        // SelfID is set after the data is stored, so UserDataManager.SelfData resolves to this
        // user.
        Singleton<UserDataManager>.Instance.SelfID = data.UserId;
    }
    #endregion
}
