/*
 * Fills the end-of-match scoreboard from every player's kill data and reports the local player's
 * result. Start copies each Player into a RankItemInGameData and sorts by kills, highest first;
 * when kills tie, the earlier last-kill frame wins. It numbers the ranks from 1, writes them into
 * the existing Content rows, hides the unused rows and sizes Content at 54 units per player. The
 * local player's entry fills the self fields, an analytics event and the end-of-game request,
 * whose reply fills aggregateScore.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Systems.GameData;

/// <summary>
/// 游戏排行榜Item.
/// </summary>
public class EndRankItem : MonoBehaviour
{
	public Text rank;
	public Text rankName;
	public Text rankScore;
}

public class GameEndPanel : MonoBehaviour
{
	public Text[] rankName;
	public Text[] rankScore;

	public RectTransform Content;

	public Text selfRank;
	public Text selfName;
	public Text selfScore;
	public Text aggregateScore;

	/// <summary>
	/// Sets this object and all its descendants to RenderLayer, depth first.
	/// </summary>
	void Recursive (GameObject parentGameObject)
	{
		parentGameObject.layer = LayerMask.NameToLayer ("RenderLayer");
		foreach (Transform child in parentGameObject.transform)
		{
			Recursive (child.gameObject);
		}
	}

	void Start ()
	{
		List<Player> rankItemList = SceneSingletonRequireExisting<ActorManager>.Instance.GetAllPlayers();

		List<RankItemInGameData> rankList = new List<RankItemInGameData> ();
		RankItemInGameData myData = null;
		for (int i = 0; i < rankItemList.Count; i++) {
			RankItemInGameData temp = new RankItemInGameData ();
			temp.name = rankItemList [i].Name;
			temp.score = rankItemList [i].playKillData.numOfPlayerKill;
			temp.numOfDeath = rankItemList[i].playKillData.numOfDeath;
			temp.lastKillFrame = rankItemList[i].playKillData.lastKillFrame;
			rankList.Add (temp);
			if (rankItemList [i].IsMyself) {
				myData = temp;
			}
		}

		rankList.Sort (delegate(RankItemInGameData x, RankItemInGameData y) {
			//按照击杀数排
			int compareResult = y.score.CompareTo (x.score);
			//击杀数相等按击杀帧数排
			if (compareResult == 0) {
				// Example: with both players on 5 kills, lastKillFrame 120 ranks above 300.
				compareResult = x.lastKillFrame.CompareTo (y.lastKillFrame);
			}
			return compareResult;
		});

		for (int i = 0; i < rankList.Count; i++) {
			rankList [i].rank = i + 1;
		}

		int childnum = Content.childCount;

		// Rows come from Content's children: players past the child count get no row, and rows
		// past the player count are hidden.
		for (int i = 0; i < childnum; i++) {
			if (i < rankList.Count) {
				Transform t = Content.GetChild (i);
				EndRankItem tt = t.gameObject.GetComponent<EndRankItem> ();
				tt.rank.text = (i + 1).ToString();
				tt.rankName.text = rankList [i].name;
				tt.rankScore.text = rankList [i].score.ToString();
			} else {
				//设为不显示
				Content.GetChild (i).gameObject.SetActive(false);
			}
		}
		Content.SetSizeWithCurrentAnchors (RectTransform.Axis.Vertical, rankList.Count * 54);

		// myData stays null when no player IsMyself; the self fields and analytics are then
		// skipped, but the end-of-game request still receives it.
		if (myData != null) {
			selfRank.text = myData.rank.ToString ();
			selfName.text = myData.name;
			selfScore.text = myData.score.ToString ();

			GameManager.Instance.Analytics.LogGameBalanceEvent (myData.rank);
		}
		//获取最终积分
		HttpRequestHandler.Instance.GameEndData (myData, (int flag) => {
			//聚合积分，排行榜积分同步
			aggregateScore.text = flag.ToString();

		});
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void onConfirmBtnCilck()
	{
		SceneSingletonRequireExisting<TipsManager>.Instance.RemoveKillTips ();
		SceneSingletonRequireExisting<UIManager>.Instance.WantToShowName ("LevelPrepareUI");
		SceneSingletonRequireExisting<Loading>.Instance.LoadScene ("HallScenes");
	}
}
