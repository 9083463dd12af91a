using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button subclass that only carries icon and text references.
/// </summary>
public class MainUIButton : Button {

    public Image Icon;//按钮图标
    public Text text;//按钮文字

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
