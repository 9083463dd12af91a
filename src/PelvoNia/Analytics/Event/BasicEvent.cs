/*
 * Base analytics event pairing per-event values (id, network reachability, optional start time)
 * with device and user fields read from one static snapshot shared by every event. initWithUserId
 * must run before those shared properties are read, since until then _constData is null and
 * reading them throws. AnalyticsController.LoginEvent calls it before logging its first event.
 * endTime is not stored but formatted from the clock on each read.
 */
using System;
using UnityEngine;
using PelvoNia.Analytics.Interface;
namespace PelvoNia.Analytics.Event
{
    public class BasicEvent : IBasicEvent
    {
		/// <summary>
		/// "HH" is the 24-hour hour: 14:05:09 formats as 14:05:09.
		/// </summary>
		protected const string timeFormatter = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// Replaced whole on each initWithUserId call, so a later call changes what every event,
        /// existing or new, reports for these fields.
        /// </summary>
        private static BasicEventConsts _constData;

        private string _eventId;
        private int _network;
        private string _startTime;

        /// <summary>
        /// networkAbility is stored as given; AnalyticsController passes
        /// Application.internetReachability cast to int.
        /// </summary>
        public BasicEvent(string eventId, int networkAbility, bool needStart = false)
        {
            _eventId = eventId;
            _network = networkAbility;
            // Without needStart, _startTime stays null and EditorAnalytics leaves the start field
            // out.
            if (needStart)
            {
                _startTime = DateTime.Now.ToString(timeFormatter);
            }
        }

        public static void initWithUserId(int UserId)
        {
            // devicePlatform, clientVersion and test are fixed literals here; the other device
            // fields come from SystemInfo at call time.
            _constData = new BasicEventConsts(){
                devicePlatform = "android",

                deviceOS = SystemInfo.operatingSystem,
                deviceModel = SystemInfo.deviceModel,
                deviceId = SystemInfo.deviceUniqueIdentifier,
                deviceName = SystemInfo.deviceName,
                clientVersion = "1.0.0", test = true,
                userId = UserId
            };
        }

        public virtual string clientVersion
        {
            get
            {
                return _constData.clientVersion;
            }
        }

        public virtual string deviceId
        {
            get
            {
                return _constData.deviceId;
            }
        }

        public virtual string deviceModel
        {
            get
            {
                return _constData.deviceModel;
            }
        }

        public virtual string deviceName
        {
            get
            {
                return _constData.deviceName;
            }
        }

        public virtual string deviceOS
        {
            get
            {
                return _constData.deviceOS;
            }
        }

        public virtual string devicePlatform
        {
            get
            {
                return _constData.devicePlatform;
            }
        }

        public virtual int userId
        {
            get
            {
                return _constData.userId;
            }
        }

        public virtual bool test
        {
            get
            {
                return _constData.test;
            }
        }

        public virtual int network
        {
            get
            {
                return _network;
            }
        }

        public virtual string startTime
        {
            get
            {
                return _startTime;
            }
        }

        public virtual string eventId
        {
            get
            {
                return _eventId;
            }
        }

        /// <summary>
        /// Each read formats the current local time, so an event read at 14:05:09 and again a
        /// second later reports 14:05:10 the second time.
        /// </summary>
        public virtual string endTime
        {
            get
            {
                return DateTime.Now.ToString(timeFormatter);
            }
        }
    }
}
