/*
 * Builds the login request that opens a session from a third-party SDK login: device userData plus
 * platform name, SDK token and optional nickname, posted to session/withSDK.
 */
using Weldarix.JSON;
using UnityEngine;

namespace PelvoNia.HTTPRequest
{
    /// <summary>
    /// 创建新的登录/注册 会话的URL HTTP WEB Request
    /// </summary>
    public class NewSessionSDKHTTPRequest : AbstractHTTPRequest
    {
        /// <summary>
        /// 以SDK登录数据为参数构造新HTTP请求对象
        /// </summary>
        /// <param name="platfrom">SDK平台</param>
        /// <param name="token">SDK token</param>
        /// <param name="nickName">显示用的昵称</param>
        public NewSessionSDKHTTPRequest(
            SDKLoginPlatfrom platfrom,
            string token,
            string nickName
            )
        {
            CreateNewSessionRequest(platfrom, token, nickName);
        }

        /// <summary>
        /// 创建新会话请求
        /// 
        /// 生成POST的JSON数据
        /// </summary>
        /// <param name="platfrom">SDK平台</param>
        /// <param name="token">SDK token</param>
        /// <param name="nickName">显示用的昵称</param>
        protected void CreateNewSessionRequest(
            SDKLoginPlatfrom platfrom,
            string token,
            string nickName)
        {
            // Double quotes in both the device name and a non-empty nickname are replaced with
            // backslash-quote before going into the JSON.
            string deviceName = SystemInfo.deviceName.Replace("\"", "\\\""); // keep nickName safety
            if (!string.IsNullOrEmpty(nickName))
            {
                nickName = nickName.Replace("\"", "\\\"");
            }
            // clientPlatform is a constant, whatever SDK platform is passed in.
            JSONObject userData = new JSONObject
            {
                { "deviceId", SystemInfo.deviceUniqueIdentifier },
                { "deviceName", deviceName },
                { "deviceModel", SystemInfo.deviceModel },
                { "deviceOS", SystemInfo.operatingSystem },
                { "versionCode", 1000 },
                { "clientPlatform", "ANDROID" },
            };


            // No CreateRequestBase call, so no sessionToken is included.
            JSONObject json = new JSONObject
            {
                { "userData", userData },
            };

            // sdk login
            {
                // SDKLoginPlatfrom.none omits the field; any other value is sent as the enum
                // member's name.
                if (platfrom != SDKLoginPlatfrom.none)
                {
                    json.Add("sdkPlatform", platfrom.ToString()); // platfrom enum to string
                }

                // The token is added every time, even when null or empty.
                json.Add("token", token);

                // A null or empty nickname is left out of the body.
                if (!string.IsNullOrEmpty(nickName))
                {
                    json.Add("nickName", nickName);
                }
            }

            SetPostDataFromJson(json);
        }

        /// <summary>
        /// URL链接，用于说明当前请求使用的URL
        /// </summary>
        public override string Url
        {
            get
            {
                return NetworkProperty.HTTPServerPath + "session/withSDK";
            }
        }
    }
}
