using UnityEngine;

/// <summary>
/// Both lifecycle methods are empty, so attaching this component does nothing.
/// </summary>
public class levelsFIxture : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
