using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The hall's rankings: a row for each player of the level ranking and of the kill ranking, and the
/// player's own row in each. A click on a row fetches that player's details and shows them in
/// PlayerInfoPanel.
/// </summary>
public class RankUI : BaseUI
{
	public Transform LevelContent;
	public Transform KillContent;
	public EndRankItem SelfLevelItem;
	public EndRankItem SelfKillItem;
	public PlayerInfoPanel InfoPanel;

	private List<RankItemData> _shownData = new List<RankItemData> ();

	public override void OnEnter ()
	{
		base.OnEnter ();
		Fill ();
	}

	// The two rankings are requested together and the screen opens with the level ranking, so the
	// kill ranking may come in later: the rows are made again when the data they show was replaced.
	void Update ()
	{
		if (!_shownData.SequenceEqual (CurrentData ()))
		{
			Fill ();
		}
	}

	private List<RankItemData> CurrentData ()
	{
		UserDataManager users = Singleton<UserDataManager>.Instance;
		List<RankItemData> data = new List<RankItemData> (users._levelRankDataList);
		data.AddRange (users._killRankDataList);
		data.Add (users.SelfLevelRankData);
		data.Add (users.SelfKillRankData);
		return data;
	}

	private void Fill ()
	{
		UserDataManager users = Singleton<UserDataManager>.Instance;
		_shownData = CurrentData ();
		FillList (LevelContent, users._levelRankDataList);
		FillList (KillContent, users._killRankDataList);
		SetRow (SelfLevelItem, users.SelfLevelRankData);
		SetRow (SelfKillItem, users.SelfKillRankData);
	}

	private void FillList (Transform content, List<RankItemData> list)
	{
		foreach (Transform child in content)
		{
			GameObject.Destroy (child.gameObject);
		}
		foreach (RankItemData data in list)
		{
			EndRankItem item = GameObject.Instantiate (Resources.Load<GameObject> ("UI/RankUI/RankItem")).GetComponent<EndRankItem> ();
			item.name = "RankItem" + data.rank;
			item.transform.parent = content;
			item.transform.localScale = new Vector3 (1, 1, 1);
			SetRow (item, data);
			RankItemData clicked = data;
			item.GetComponent<Button> ().onClick.AddListener (delegate {
				this.OnRankItemClick (clicked);
			});
		}
	}

	private void SetRow (EndRankItem item, RankItemData data)
	{
		item.gameObject.SetActive (data != null);
		if (data != null)
		{
			item.rank.text = data.rank.ToString ();
			item.rankName.text = data.name;
			item.rankScore.text = data.score.ToString ();
		}
	}

	public void OnRankItemClick (RankItemData data)
	{
		HttpRequestHandler.Instance.GetUserDetailData (data.userid, delegate (UserData user) {
			SceneSingletonRequireExisting<UIManager>.Instance.ShowUIByName ("PlayerInfoPanel");
			InfoPanel.setData (user);
		});
		SoundManager<MenuSoundManager>.Instance.PlayCommonButtonClickSound ();
	}

	public void onReturnClick ()
	{
		SceneSingletonRequireExisting<UIManager>.Instance.ReturnLastUI ();
		SoundManager<MenuSoundManager>.Instance.PlayCommonCloseWindowSound ();
	}
}
