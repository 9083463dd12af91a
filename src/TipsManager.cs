/*
 * Scene singleton, kept across scene loads, that creates short-lived UI tips under its own
 * transform. ShowMutiKillMessage keeps one MutiKillTips panel. It builds the panel from a prefab
 * on first use, re-arms it when it is hidden, and queues the message when it is showing.
 * ShowMessage spawns a new tip on each call, which rises, fades and then destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TipsManager : SceneSingletonRequireExisting<TipsManager>
{

	protected override void Awake ()
	{
		base.Awake ();
		DontDestroyOnLoad (this);
	}

	protected MutiKillTips CurrentKillTIP;

	public void ShowMutiKillMessage(Player attacktor,Player attacktored,float duration = 3)
	{
		// This is null again after RemoveKillTips, so the panel is rebuilt on the next kill.
		if (CurrentKillTIP == null) {
			var prefab = Resources.Load ("Tips/MutiKillPanel") as GameObject;
			GameObject tipsObj = Object.Instantiate (prefab);
			CurrentKillTIP = tipsObj.GetComponent<MutiKillTips> ();

			tipsObj.transform.SetParent (this.transform);
			var URectTran = CurrentKillTIP.GetComponent<RectTransform> ();

			Vector2 targetPos = new Vector2 (0, 240);

			URectTran.anchoredPosition = targetPos;
			URectTran.localScale = new Vector3 (1.2f, 1.2f, 1);

			// The streak shown is the attacker's continuousKill, and IsMyself picks the
			// first-person wording.
			CurrentKillTIP.setText (attacktor.Name, attacktored.Name, attacktor.playKillData.continuousKill,attacktor.IsMyself);

			CurrentKillTIP.LiftTime = duration;

		} else if (!CurrentKillTIP.gameObject.activeSelf) {
			CurrentKillTIP.gameObject.SetActive (true);
			CurrentKillTIP.LiftTime = duration;
			CurrentKillTIP.setText (attacktor.Name, attacktored.Name, attacktor.playKillData.continuousKill,attacktor.IsMyself);
		} else {
			// A visible panel queues the line, and MutiKillTips plays it after the current line
			// expires.
			CurrentKillTIP.addText (attacktor.Name, attacktored.Name, attacktor.playKillData.continuousKill,attacktor.IsMyself);
		}

	}

	public void RemoveKillTips()
	{
		if (CurrentKillTIP != null) {
			CurrentKillTIP.Remove ();
			CurrentKillTIP = null;
		}
	}

	public void ShowMessage(string message)
	{
		var msgTipPrefab = Resources.Load ("Tips/Message") as GameObject;
		GameObject tipsObj = Object.Instantiate (msgTipPrefab);
		var tip = tipsObj.GetComponent<MessageTips> ();
		tip.setText (message);

		tipsObj.transform.SetParent (this.transform);
		var URectTran = tip.GetComponent<RectTransform> ();

		URectTran.anchoredPosition = new Vector2 (0, 100);



		// The 50-unit rise and the alpha fade run together, each for 2 with SineOut easing.
		IEnumerator spawnItemsInto = ZCUtility.CreateSpawnAction (this,false,new System.Collections.Generic.List<System.Collections.IEnumerator> ()
			{
				ZCUtility.CreateMoveToAction(this,false,tip.transform,new Vector2(ZCUtility.GetPositionX(tip),ZCUtility.GetPositionY(tip)+50),2,EaseType.SineOut),
				ZCUtility.CreateTweenFloat(this,false,string.Empty,1,0,2,
					delegate(string key, float value) {
						tip.text.color = new Color(tip.text.color.r,tip.text.color.g,tip.text.color.b,value);
					},EaseType.SineOut ),
			},
			AnimationTags.ACTION_TAG_NO_ANIMATION);

		IEnumerator seq = ZCUtility.CreateSequenceAction (this,false,new System.Collections.Generic.List<System.Collections.IEnumerator> ()
			{
				spawnItemsInto,
				ZCUtility.CreateCallbackAction(this,delegate() {
					Destroy(tip.gameObject);
					})
			},
			AnimationTags.ACTION_TAG_NO_ANIMATION);
		// This is a plain coroutine on this manager, so it stops if the manager's object is
		// disabled or destroyed.
		StartCoroutine (seq);
	}

}
