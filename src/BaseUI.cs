/*
 * UI base with a Name and empty virtual OnEnter and OnExit hooks.
 */
using UnityEngine;

public class BaseUI : MonoBehaviour
{
	public string Name;


	public virtual void OnEnter () {
		
	}


	public virtual void OnExit () {
	
	}
}
