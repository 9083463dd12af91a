/*
 * Fills one row of the in-game ranking with rank, name and score, and highlights the local
 * player's row.
 */
using UnityEngine;
using UnityEngine.UI;
using Systems.GameData;

public class RankItemInGame : MonoBehaviour
{
	[SerializeField]
	protected Sprite[] sprite;

	[SerializeField]
	protected Color otherColor;

	[SerializeField]
	protected Color selfColor;

	[SerializeField]
	protected Image Icon;

	[SerializeField]
	protected Text rank;

	[SerializeField]
	protected Text name;

	[SerializeField]
	protected Text score;

	[SerializeField]
	protected Image BG;




	public void SetData(RankItemInGameData data)
	{
		// Ranks 1 to 3 get a medal icon from sprite, indexed by rank minus one, so rank 2 shows
		// sprite[1].
		if (data.rank <= 3) {
			Icon.sprite = sprite[data.rank - 1];
			Icon.gameObject.SetActive (true);
		} else {
			Icon.gameObject.SetActive (false);
		}

		// The row is the local player's when its playerId matches ActorManager's SelfPlayer. Only
		// that row shows BG and uses selfColor.
		if (data.playerId == SceneSingletonRequireExisting<ActorManager>.Instance.SelfPlayer().PlayerID)
		{
			name.color = selfColor;
			rank.color = selfColor;
			score.color = selfColor;
			BG.gameObject.SetActive (true);
		}
		else
		{
			name.color = otherColor;
			rank.color = otherColor;
			score.color = otherColor;
			BG.gameObject.SetActive (false);
		}

		rank.text = data.rank.ToString ();
		name.text = data.name;
		score.text = data.score.ToString ();
	}
	

}
