/*
 * Event with id "0202" that captures, at construction, the room id and one string per entry of
 * RoomManager.PlayerInfos.
 */
using static MessageDefinition;
using PelvoNia.Analytics.Interface;
namespace PelvoNia.Analytics.Event
{
	public class MatchEvent : BasicEvent, IMatchEvent
	{
        private string _gameId;
        private string[] _opponentsRankInfo;
        public MatchEvent(int networkAbility, bool needStart = false)
		: base("0202", networkAbility, needStart)
		{
			RoomManager tmpRoomManager = Singleton<RoomManager>.Instance;
			_gameId = tmpRoomManager.RoomId;
            PlayerProfileInfo[] tmpPlayerInfos = tmpRoomManager.PlayerInfos;
            // One slot per player info, with no entry filtered out, so the array length always
            // equals PlayerInfos.Length.
            _opponentsRankInfo = new string[tmpPlayerInfos.Length];
            for (int i = 0; i < tmpPlayerInfos.Length; i++)
            {
                PlayerProfileInfo item = tmpPlayerInfos[i];
                // Joins five fields with commas: userId 42, rankLevel 3, rankScore 1200, rankLvup
                // 1 and matchTime 15 give "42,3,1200,1,15"; EditorAnalytics separates whole
                // entries with ';'.
                _opponentsRankInfo[i] = item.userId + "," + item.rankLevel + "," + item.rankScore + "," + item.rankLvup + "," + item.matchTime;
            }
        }

        public string gameId
        {
            get
            {
                return _gameId;
            }
        }

        public string[] opponentsRankInfo
        {
            get
            {
                return _opponentsRankInfo;
            }
        }
    }
}
