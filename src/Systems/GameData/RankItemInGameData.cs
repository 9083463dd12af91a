/*
 * Plain record of one player's ranking entry, score and death count in a match.
 */
using UnityEngine;

namespace Systems.GameData
{
	public class RankItemInGameData {

		public int playerId ;

		public int rank ;

		public string name;

		public int score;

        public uint lastKillFrame;

        public int numOfDeath;
	}
}
