/*
 * Forwards analytics events to a Java class through Unity's AndroidJavaClass, calling its static
 * methods by name.
 */
using System;
using UnityEngine;
using PelvoNia.Analytics.Interface;
namespace PelvoNia.Analytics
{
    public class AndroidTalkingDataAnalytics : Analytics
    {
        private const string SDK_CLASSNAME = "com.pelvonia.TalkingDataHandler";
        /// <summary>
        /// Static, so one Java class handle is shared by every instance and created on first
        /// access.
        /// </summary>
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

        public void LogEvent(IBasicEvent _event)
        {
            // "0001" is the id AnalyticsController.LoginEvent logs, so this registers the account
            // id with the player's rank level from UserDataManager instead of logging a plain
            // event.
            if ("0001".Equals(_event.eventId))
            {
                UnityBridge.CallStatic("SetAccountId", _event.userId, Singleton<UserDataManager>.Instance.SelfData.RankLevel);
            }
            else
            {
                UnityBridge.CallStatic("LogCommon", _event.eventId);
            }
        }

        /// <summary>
        /// Match events send only their id; the game id and opponent strings are not passed to
        /// Java.
        /// </summary>
        public void LogEvent(IMatchEvent _event)
        {
            UnityBridge.CallStatic("LogCommon", _event.eventId);
        }

        public void LogEvent(IGameStartEvent _event)
        {
            UnityBridge.CallStatic("LogCommon", _event.eventId);
        }

		public void LogEvent(IGameBalanceEvent _event)
		{
			UnityBridge.CallStatic ("LogCommon", _event.eventId);
		}
    }
}
