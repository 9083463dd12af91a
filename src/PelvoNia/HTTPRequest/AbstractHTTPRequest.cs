/*
 * Base for HTTP requests that carry a JSON body as UTF-8 bytes; subclasses build the JSON in their
 * constructors and expose the target URL.
 */
using System.Text;
using Weldarix.JSON;
using UnityEngine;

namespace PelvoNia.HTTPRequest
{
    /// <summary>
    /// 抽象的HTTP请求包装类
    /// </summary>
    public abstract class AbstractHTTPRequest
    {
        /// <summary>
        /// Post数据
        /// </summary>
        protected byte[] postData;

        /// <summary>
        /// URL链接，用于说明当前请求使用的URL
        /// </summary>
        public abstract string Url { get; }

        public byte[] PostData
        {
            get
            {
                // Null until a subclass sets it.
                return postData;
            }
        }

        protected void SetPostDataFromJson(JSONObject json)
        {
            SetPostDataFromString(json.ToString());
        }

        protected void SetPostDataFromString(string str)
        {
            postData = Encoding.UTF8.GetBytes(str);
        }

        /// <summary>
        /// The default body holds only the current session token; override to start from a
        /// different base.
        /// </summary>
        protected virtual JSONObject CreateRequestBase()
        {
            return new JSONObject
            {
                { "sessionToken", HttpRequestHandler.Instance.SessionToken },
            };
        }
    }
}
