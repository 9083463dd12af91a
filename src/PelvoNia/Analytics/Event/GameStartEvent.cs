/*
 * Event with id "0302" carrying the RoomManager room id taken at construction; the controller
 * builds it without needStart, so it has no start time.
 */
using PelvoNia.Analytics.Interface;
namespace PelvoNia.Analytics.Event
{
    public class GameStartEvent : BasicEvent, IGameStartEvent
    {
        private string _gameId;

        public GameStartEvent(int networkAbility, bool needStart = false)
            : base("0302", networkAbility, needStart)
        {
            _gameId = Singleton<RoomManager>.Instance.RoomId;
        }

        public string gameId
        {
            get
            {
                return _gameId;
            }
        }
    }
}
