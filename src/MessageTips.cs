using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one toast's text. TipsManager creates it, fades it and destroys it.
/// </summary>
public class MessageTips : MonoBehaviour
{

	public Text text;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void setText(string message)
	{
		text.text = message;
	}
}
