/*
 * Scene singleton of debug text fields that hides itself at startup, with labels set by key
 * through a static method compiled only in DEV builds.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugInfo : SceneSingletonRequireExisting<DebugInfo> {

	public Text renderFps;
	public Text logicFps;
	public Text avgDelay;
	public Text avgPing;
	public Text maxPing;

	protected override void Init ()
	{
		base.Init ();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Calls to this method vanish unless DEV is defined; a missing instance or an unknown key
	/// changes nothing.
	/// </summary>
	[System.Diagnostics.Conditional("DEV")]
	public static void SetDebugInfoValue(string key,string value)
	{
		if(Instance == null)
		{
			return;
		}
		switch (key) {
		case "renderFps":
			Instance.renderFps.text = value;
			break;
		case "logicFps":
			Instance.logicFps.text = value;
			break;
		case "avgDelay":
			Instance.avgDelay.text = value;
			break;
		case "avgPing":
			Instance.avgPing.text = value;
			break;
		case "maxPing":
			Instance.maxPing.text = value;
			break;
		default:
			break;
		}
	}
}
