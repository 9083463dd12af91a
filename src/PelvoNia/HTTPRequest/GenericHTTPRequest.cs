/*
 * Request to any service path under the HTTP server root, whose body is the session-token base
 * plus any fields the caller supplies.
 */
using System.Collections.Generic;
using Weldarix.JSON;

namespace PelvoNia.HTTPRequest
{
    /// <summary>
    /// 作为一个通用的HTTPRequest
    /// 必须要说明URL Path并加入必要的Key/value对数据
    /// </summary>
    public class GenericHTTPRequest : AbstractHTTPRequest
    {
        /// <summary>
        /// HTTP服务名
        /// </summary>
        protected string serviceName;

        /// <summary>
        /// 通用请求构造，通过Key/value对来添加请求数据
        /// </summary>
        /// <param name="keyValuePairs">Key/value对</param>
        public GenericHTTPRequest(string service, Dictionary<string, JSONValue> keyValuePairs)
        {
            serviceName = service;

            // Caller keys are added after sessionToken; a null dictionary sends the base fields
            // only.
            JSONObject json = CreateRequestBase();

            if (null != keyValuePairs)
            {
                foreach (KeyValuePair<string, JSONValue> kv in keyValuePairs)
                {
                    json.Add(kv.Key, kv.Value);
                }
            }

            // The bytes are fixed here, so later changes to the dictionary do not affect the body.
            SetPostDataFromJson(json);
        }

        /// <summary>
        /// 只发送请求基础数据的请求
        /// </summary>
        public GenericHTTPRequest(string service)
        {
            serviceName = service;

            SetPostDataFromJson(CreateRequestBase());
        }

        /// <summary>
        /// Single-field form of the dictionary constructor.
        /// </summary>
        public GenericHTTPRequest(string service, string key, JSONValue jsonValue)
        {
            serviceName = service;

            JSONObject json = CreateRequestBase();

            json.Add(key, jsonValue);
            SetPostDataFromJson(json);
        }

        /// <summary>
        /// URL链接，用于说明当前请求使用的URL
        /// </summary>
        public override string Url
        {
            get
            {
                // The service name is appended as is, e.g. "rank/list" gives HTTPServerPath +
                // "rank/list"; no slash is inserted.
                return NetworkProperty.HTTPServerPath + serviceName;
            }
        }
    }
}
