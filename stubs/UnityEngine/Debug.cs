// Stand-in for the Unity engine (UnityEngine.Debug): log lines on the console with a level prefix.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Write("[Log] ", message);
        }

        public static void LogWarning(object message)
        {
            Write("[Warning] ", message);
        }

        public static void LogError(object message)
        {
            Write("[Error] ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("[Exception] ", exception);
        }

        /// <summary>
        /// Unlike Unity, which sends messages to its Console window and player log, this stub
        /// prints a level prefix and the message to standard output.
        /// </summary>
        private static void Write(string prefix, object message)
        {
            lock (typeof(Debug))
            {
                Console.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }
    }
}
