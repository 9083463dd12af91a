// Stand-in for the Unity engine (UnityEngine.AndroidJavaObject, AndroidJavaClass): the phone's Java SDKs.
// No sign-in service is rebuilt: this plain stand-in is all there is. The platform sign-in bridge class answers
// as the SDK would, on the next frame, with GameObject.SendMessage to the object named in "init":
// init -> {"error_code":100}; login -> {"error_code":200,"platform":0,"token":<from the device id>,"nickname":<user>};
// logout -> {"error_code":210}; exit does nothing. Any other class or method (analytics) is only logged.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private const string SignInBridge = "com.pelvonia.VKUnityBridge";

        private static string callbackObject;
        private static string callbackMethod;

        protected readonly string className;

        protected AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void CallStatic(string methodName, params object[] args)
        {
            if (className == SignInBridge)
            {
                switch (methodName)
                {
                    case "init":
                        callbackObject = (string)args[0];
                        callbackMethod = (string)args[1];
                        Answer("{\"error_code\":100}");
                        return;
                    case "login":
                        Answer(JsonSerializer.Serialize(new { error_code = 200, platform = 0, token = Token(), nickname = Environment.UserName }));
                        return;
                    case "logout":
                        Answer("{\"error_code\":210}");
                        return;
                    case "exit":
                        return;
                }
            }
            Debug.Log("AndroidJavaClass " + className + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }

        private static string Token()
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
            return Convert.ToHexString(hash, 0, 16).ToLowerInvariant();
        }

        private static void Answer(string json)
        {
            string target = callbackObject;
            string method = callbackMethod;
            EngineHost.Post(() =>
            {
                GameObject go = EngineHost.FindActive(target);
                if (go == null)
                {
                    Debug.LogError("AndroidJavaClass: no GameObject " + target + " to answer " + json);
                    return;
                }
                go.SendMessage(method, json);
            });
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
