/*
 * Event with id "0401" carrying the caller's myIndex and the RoomManager room id taken when it is
 * constructed.
 */
using UnityEngine;
using PelvoNia.Analytics.Interface;
namespace PelvoNia.Analytics.Event
{
	public class GameBalanceEvent : BasicEvent, IGameBalanceEvent
	{
		private string _gameId;
		private int _myIndex;

		public GameBalanceEvent(int myIndex, int networkAbility, bool needStart = false)
			: base("0401", networkAbility, needStart)
		{
			_myIndex = myIndex;
			// Read once here, so a later room change does not alter this event's game id.
			_gameId = Singleton<RoomManager>.Instance.RoomId;
		}

		public string gameId
		{
			get
			{
				return _gameId;
			}
		}

		public int myIndex
		{
			get
			{
				return _myIndex;
			}
		}
	}
}
