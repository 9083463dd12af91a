/*
 * Shows kill announcements as a two-line ticker: the visible text plus a waiting nextText. setText
 * fills the current line, and addText queues formatted lines. Update counts LiftTime down while no
 * move runs. When LiftTime drops below zero, Update plays ShowNext for the next queued line, or
 * hides the panel if the queue is empty. ShowNext slides both lines up, swaps the two Text
 * references and returns the old one to BottomPos so the cycle can repeat.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class MutiKillTips : MonoBehaviour
{

	public Text text;
	public Text nextText;

	public Vector2 TopPos;
	public Vector2 MidPos;
	public Vector2 BottomPos;
	/// <summary>
	/// Seconds left before the current line expires; at exactly 0 Update does nothing, so callers
	/// set it to start the countdown.
	/// </summary>
	[SerializeField] public float LiftTime;
	List<string> ShowText = new List<string>();
	bool isMoveing = false;
	// Use this for initialization
	void Start ()
	{
	
	}

	private void Update()
	{
		if (LiftTime > 0 && isMoveing == false)
		{
			LiftTime -= Time.deltaTime;
		}

		if (LiftTime < 0)
		{
			if (ShowText.Count > 0)
			{
				ShowNext ();
				LiftTime = 0;
			}
			else
			{
				this.gameObject.SetActive (false);
				LiftTime = 0;
			}
		}
	}

	string FormatString(string attackor,string attackored,int killnum,bool isSelf)
	{
		// Indexed by kill count; entries below 3 are never shown because a suffix is added only
		// when killnum is above 2.
		string[] itemMessages = new string[] {
			string.Empty,
			string.Empty,
			string.Empty,
			"大杀特杀",
			"主宰比赛",
			"杀人如麻",
			"无人能档",
			"杀得变态",
			"和妖怪一样",
			"如同神一般",
			"超越神了"
		};

		// Counts past the table reuse the last entry, so killnum 15 becomes 10.
		if (killnum >= itemMessages.Length) {
			killnum = itemMessages.Length -1;
		}

		string final = string.Empty;
		if (isSelf) {
			final = string.Format("你杀死了<color=#21ff21ff>{0}</color>",attackored);
			if (killnum > 2) {
				final += string.Format("，已经<color=#dd1b01ff>{0}</color>", itemMessages[killnum]);
			}
		} else {
			final = string.Format("<color=#21ff21ff>{0}</color>杀死了<color=#21ff21ff>{1}</color>",attackor,attackored);
			if (killnum > 2) {
				final += string.Format("，已经<color=#dd1b01ff>{0}</color>", itemMessages[killnum]);
			}
		}
		return final;
	}

	public void setText(string attackor,string attackored,int killnum,bool isSelf = true)
	{
		text.text = FormatString (attackor,attackored,killnum,isSelf);
	}

	public void addText(string attackor,string attackored,int killnum,bool isSelf = true)
	{
		ShowText.Add (FormatString(attackor,attackored,killnum,isSelf));
	}

	private void ShowNext()
	{
		isMoveing = true;

		nextText.text = ShowText [0];
		if (LiftTime > 1) {
			LiftTime = 1;
		}
		IEnumerator actionMoveTo = ZCUtility.CreateSpawnAction (this,false,new System.Collections.Generic.List<System.Collections.IEnumerator > ()
			{
				ZCUtility.CreateMoveToAction(this,false,this.text.transform,TopPos,0.5f,EaseType.normal),
				ZCUtility.CreateMoveToAction(this,false,this.nextText.transform,MidPos,0.5f,EaseType.normal),
			},
			AnimationTags.ACTION_TAG_NO_ANIMATION);

		IEnumerator actionSequence = ZCUtility.CreateSequenceAction (this, false, new System.Collections.Generic.List<System.Collections.IEnumerator > ()
			{
				actionMoveTo,
				ZCUtility.CreateCallbackAction(this,delegate(){
					//同时交换text对象。这样能保证流程连续播放
					Text _tempText = this.text;
					this.text = this.nextText;
					this.nextText = _tempText;
					//同时将以前的Text对象位置复原
					ZCUtility.SetPosition(this.nextText,BottomPos);
					this.isMoveing = false;
					// One second per line while more are queued, and three seconds for the last
					// line before the panel hides.
					this.LiftTime = ShowText.Count >0 ? 1:3;
				})
			},
			AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this,false,actionSequence,null);
		// The shown line leaves the queue as soon as its move starts, and isMoveing holds the
		// countdown until the swap.
		ShowText.RemoveAt (0);
	}

	public void RemoveAfter(float time)
	{
		Invoke ("Remove",time);
	}

	public void Remove()
	{
		ShowText.Clear ();
		Destroy (this.gameObject);
	}
}
