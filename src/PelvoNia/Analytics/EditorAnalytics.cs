/*
 * Analytics implementation whose LogEvent overloads do nothing. Its private builders format an
 * event as a comma-separated string with Chinese labels. The match, start and balance builders
 * each begin with the basic builder's output and append their own fields.
 */
using System.Text;
using PelvoNia.Analytics.Interface;
namespace PelvoNia.Analytics
{
    public class EditorAnalytics : Analytics
    {
        public EditorAnalytics()
        {
        }
        public void LogEvent(IBasicEvent _event)
        {
        }

        public void LogEvent(IMatchEvent _event)
        {
        }

        public void LogEvent(IGameStartEvent _event)
        {
        }

		public void LogEvent(IGameBalanceEvent _event)
		{
		}

        private string getBasicEventValue(IBasicEvent _event)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("事件ID:").Append(_event.eventId);
            stringBuilder.Append(",系统区分:").Append(_event.devicePlatform);
            stringBuilder.Append(",系统详细:").Append(_event.deviceOS);
            stringBuilder.Append(",手机型号:").Append(_event.deviceModel);
            stringBuilder.Append(",网络类型:").Append(_event.network);
            stringBuilder.Append(",是否测试数据:").Append(_event.test);
            stringBuilder.Append(",设备ID:").Append(_event.deviceId);
            stringBuilder.Append(",设备名:").Append(_event.deviceName);
            stringBuilder.Append(",版本信息:").Append(_event.clientVersion);
            // startTime is only set when the event was built with needStart true; otherwise this
            // field is left out.
            if (!string.IsNullOrEmpty(_event.startTime))
            {
                stringBuilder.Append(", 开始时间:").Append(_event.startTime);
            }
            // endTime reads the clock when formatted, not when the event was created.
            stringBuilder.Append(",结束时间:").Append(_event.endTime);
            // userId comes from the static data set by BasicEvent.initWithUserId.
            stringBuilder.Append(",用户ID:").Append(_event.userId);
            return stringBuilder.ToString();
        }

        private string getMatchEventValue(IMatchEvent _event)
        {
            string basicValue = getBasicEventValue(_event);
            StringBuilder stringBuilder = new StringBuilder(basicValue);
            stringBuilder.Append(",比赛ID:").Append(_event.gameId);
            stringBuilder.Append(",对手信息:");
            // Each player string is followed by ';', so two entries give "a;b;" and an empty array
            // leaves only the label.
            foreach (string item in _event.opponentsRankInfo)
            {
                stringBuilder.Append(item).Append(";");
            }
            return stringBuilder.ToString();
        }

        private string getGameStartEventValue(IGameStartEvent _event)
        {
            string basicValue = getBasicEventValue(_event);
            return basicValue + ",比赛ID:" + _event.gameId;
        }

		private string getGameBalanceEventValue(IGameBalanceEvent _event)
		{
			string basicValue = getBasicEventValue (_event);
			// myIndex is appended after the game id under the ranking label.
			return basicValue + ",比赛ID:" + _event.gameId + ",排名:" + _event.myIndex;
		}


    }
}
