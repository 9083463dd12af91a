/*
 * Builds the login request that opens a session from an existing access token: a userData block
 * describing the device plus, when present, the token, posted to session/withAT.
 */
using Weldarix.JSON;
using UnityEngine;

namespace PelvoNia.HTTPRequest
{
    /// <summary>
    /// 创建新的登录/注册 会话的URL HTTP WEB Request
    /// </summary>
    public class NewSessionHTTPRequest : AbstractHTTPRequest
    {

        /// <summary>
        /// 以已登录状态为参数构造新HTTP请求对象
        /// </summary>
        /// <param name="accessToken">已登录账户的access token</param>
        public NewSessionHTTPRequest(string accessToken)
        {
            CreateNewSessionRequest(accessToken);
        }

        /// <summary>
        /// 创建新会话请求
        /// 
        /// 生成POST的JSON数据
        /// </summary>
        /// <param name="accessToken">已登录账户的access token</param>
        protected void CreateNewSessionRequest(string accessToken)
        {
            // Each double quote in the device name becomes backslash-quote before it goes into the
            // JSON.
            string deviceName = SystemInfo.deviceName.Replace("\"", "\\\""); // keep nickName safety
            // Device fields come from Unity's SystemInfo; versionCode and clientPlatform are
            // constants.
            JSONObject userData = new JSONObject
            {
                { "deviceId", SystemInfo.deviceUniqueIdentifier },
                { "deviceName", deviceName },
                { "deviceModel", SystemInfo.deviceModel },
                { "deviceOS", SystemInfo.operatingSystem },
                { "versionCode", 1000 },
                { "clientPlatform", "ANDROID" },
            };



            // Built directly rather than from CreateRequestBase, so no sessionToken field is sent.
            JSONObject json = new JSONObject
            {
                { "userData", userData },
            };

            {
                // as login
                if (!string.IsNullOrEmpty(accessToken))
                {
                    // Added only for a non-empty token; otherwise the body holds userData alone.
                    json.Add("accessToken", accessToken);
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
                return NetworkProperty.HTTPServerPath + "session/withAT";
            }
        }
    }
}
