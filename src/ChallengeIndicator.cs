/*
 * Declares an empty class whose constructor does nothing.
 */
using UnityEngine;

class ChallengeIndicator
{
	public ChallengeIndicator()
	{
	}
}
