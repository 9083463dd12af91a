/*
 * Builds a fashion picker from a fixed slice of equipData entries. Start creates one FashionItem
 * per entry and adds a pointer-click trigger that calls OnFashionItemClick. That method highlights
 * the clicked item, puts its Fashion prefab on the shared player and stores it in _selectItem.
 * onChangeFashionBtnClick sends that stored choice to the server. OnEnter marks the item whose
 * index matches the user's saved AvatarID.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class FashionUI : BaseUI
{
	public Transform Content;
	public HumanoidAnimation _player;

	public Text FashionName;

	private FashionItem _selectItem;


	public List<FashionItem> _fashionList = new List<FashionItem>();
	// Use this for initialization
	void Start ()
	{
		// Only equipDataList indices 15 through 19 are listed, so that list needs at least 20
		// entries.
		for (int i = 15; i<20; i++)
		{
			FashionItem item = GameObject.Instantiate (Resources.Load<GameObject>("UI/FashionUI/FashionItem")).GetComponent<FashionItem> ();
			item.setData (StaticData.Instance.equipDataList[i]);
			item.transform.parent = Content;
			item.transform.localScale = new Vector3 (1, 1, 1);
			_fashionList.Add (item);

			//添加触发事件
			UnityEngine.Events.UnityAction<BaseEventData> CellPointClick = delegate(BaseEventData data) {
				this.OnFashionItemClick(item,data);
			};

			// The item variable is declared inside the loop, so each delegate captures its own
			// FashionItem rather than the last one.
			EventTrigger.Entry EntryPointClick = new EventTrigger.Entry ();
			EntryPointClick.eventID = EventTriggerType.PointerClick;
			EntryPointClick.callback.AddListener (CellPointClick);
			EventTrigger currentTrigger = item.gameObject.AddComponent<EventTrigger> ();
			currentTrigger.triggers.Add (EntryPointClick);
		}

		_player = SceneSingletonRequireExisting<UIManager>.Instance.player;
	}

	public void onReturnClick()
	{
		SceneSingletonRequireExisting<UIManager>.Instance.ReturnLastUI ();
		SoundManager<MenuSoundManager>.Instance.PlayCommonCloseWindowSound ();
	}

	public void OnFashionItemClick(FashionItem item, BaseEventData data)
	{
		_selectItem=item;
		for ( int i =0 ; i <_fashionList.Count ; i++) {
			// Only the clicked item ends up marked.
			_fashionList[i].setSelect(_fashionList[i] == item);
		}

		Fashion f = GameObject.Instantiate (Resources.Load<Fashion> (item.fashoionData.AvtFashoionObj));


		_player.EquipFashion (f);

		FashionName.text = item.fashoionData.AvtName;
		SoundManager<MenuSoundManager>.Instance.PlayCommonButtonClickSound ();
	}

	public void onChangeFashionBtnClick()
	{
		// Nothing is sent until an item has been clicked, and the callback ignores the server's
		// result.
		if (_selectItem)
		{
			HttpRequestHandler.Instance.ChangeFashionRequest (_selectItem.fashoionData.index, delegate(bool flag) {
			});
		}
		SoundManager<MenuSoundManager>.Instance.PlayCommonButtonClickSound ();
	}

	public override void OnEnter ()
	{
		base.OnEnter ();
		SceneSingletonRequireExisting<UIManager>.Instance.indicator.ShowDebris (true);
		if (Singleton<UserDataManager>.Instance.SelfData!=null && Singleton<UserDataManager>.Instance.SelfData.AvatarID!=0)
		{	for (int i =0 ;i <_fashionList.Count; i++) {
				if (_fashionList[i].fashoionData.index == Singleton<UserDataManager>.Instance.SelfData.AvatarID) {
					_fashionList[i].setSelect (true);
					FashionName.text = _fashionList[i].fashoionData.AvtName;
				} else {
					_fashionList[i].setSelect (false);
				}
			}
		}
	}
}
