/*
 * One fashion list entry that shows an equipData's icon, name and quality background, plus a
 * selection marker hidden at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class FashionItem : MonoBehaviour
{
	public Image Icon;
	public Text Name;
	public Image Select;
	public equipData fashoionData;
	// Use this for initialization
	void Start ()
	{
		setSelect (false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void setData(equipData data)
	{
		this.fashoionData = data;
		Icon.sprite = ZCSpritePool.Instance.GetSpriteWithKey (data.AvtShowImage);
		Name.text = data.AvtName;


		// AvtLevel counts from 1, so level 1 picks FashionQuailyImage[0].
		this.GetComponent<Image> ().sprite = CommonConfig.Instance.FashionQuailyImage [data.AvtLevel-1];
	}

	public void setSelect(bool value)
	{
		Select.gameObject.SetActive (value);
	}
}
