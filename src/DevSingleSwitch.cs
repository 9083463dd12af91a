/*
 * Deactivates its own game object on Awake, so it starts hidden.
 */
using UnityEngine;

public class DevSingleSwitch : MonoBehaviour {


	void Awake()
	{
		gameObject.SetActive(false);
	}

    public void OnToggleSwitch(bool flag)
    {
    }
    
}
