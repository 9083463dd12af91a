using System.Collections.Generic;
using UnityEngine;
using PelvoNia.Analytics.Interface;
using PelvoNia.Analytics.Event;
namespace PelvoNia.Analytics
{
    public class AnalyticsController
    {
        private List<Analytics> analyticsList;
        public AnalyticsController()
        {
            analyticsList = new List<Analytics>();

#if UNITY_EDITOR && ENABLE_Analytics
            analyticsList.Add(new EditorAnalytics());
#elif UNITY_ANDROID && ENABLE_Analytics
			analyticsList.Add(new AndroidTalkingDataAnalytics());
#elif UNITY_IPHONE && ENABLE_Analytics
			analyticsList.Add(new IosTalkingDataAnalytics());
#endif
        }

        private int NetworkState
        {
            get
            {
                return (int)(Application.internetReachability);
            }
        }

        public void LoginEvent(int userId)
        {
            BasicEvent.initWithUserId(userId);
            LogCommonEvent("0001");
        }

        public void LogCommonEvent(string eventId)
        {
            IBasicEvent _event = new BasicEvent(eventId, NetworkState);
            foreach (Analytics a in analyticsList)
            {
                a.LogEvent(_event);
            }
        }

        public void LogMatchEndEvent()
        {
            IMatchEvent _event = new MatchEvent(NetworkState);
            foreach (Analytics a in analyticsList)
            {
                a.LogEvent(_event);
            }
        }

        public void LogGameStartEvent()
        {
            IGameStartEvent _event = new GameStartEvent(NetworkState);
            foreach (Analytics a in analyticsList)
            {
                a.LogEvent(_event);
            }
        }

        public void LogGameBalanceEvent(int myIndex)
        {
            IGameBalanceEvent _event = new GameBalanceEvent(myIndex, NetworkState);

            foreach (Analytics a in analyticsList)
            {
                a.LogEvent(_event);
            }
        }
    }
}
