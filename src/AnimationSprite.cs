/*
 * Cycles a SpriteRenderer through the inherited sprites array while playing, choosing the frame
 * from elapsed play time divided by DelayUnits.
 */
using UnityEngine;

public class AnimationSprite : MutiSpriteRenderer
{
	public float DelayUnits;

	private float playtime;
	bool isPlaying;

	int curIndex = 0;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isPlaying)
			return;

		playtime += Time.deltaTime;

		// Example: DelayUnits 0.1 and playtime 0.35 give frame 3, wrapped by the sprite count.
		int currentIndex = (int)(playtime / DelayUnits);

		int index = currentIndex % sprites.Length;
		if (curIndex != index) {
			render.sprite = sprites [index];
			curIndex = index;
		}
	}

	public void PlayAnimation ()
	{
	
		isPlaying = true;
	}

	public void stopAnimation()
	{
		isPlaying = false;
	}

	public void Replay()
	{
		isPlaying = true;
		curIndex = 0;
		playtime = 0;
	}
}
