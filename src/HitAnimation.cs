/*
 * Base hit animation component whose PlayHitAnimation does nothing until a subclass overrides it.
 */
using UnityEngine;

public class HitAnimation : MonoBehaviour
{
	public virtual void PlayHitAnimation()
	{
	}
}
