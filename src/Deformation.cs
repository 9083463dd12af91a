/*
 * While enabled and scheduled, keeps the sprite on its owner Player, facing the owner's direction,
 * and refreshes the health bar each tick. After lifeTime passes 180, it calls the owner's
 * transformationBack.
 */
using UnityEngine;

public class Deformation : MonoBehaviour, ISelectorProtocol
{
	protected int lifeTime;
	protected int lifeTimeMax = 180;
	public Player Owner;

	public void Init(Vector2 position)
	{

	}

	protected void OnEnable()
	{
		Singleton<Scheduler>.Instance.Schedule(this);
	}

	protected void OnDisable()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
	}

	public void update(float dt)
	{


		transform.position = ZCUtility.GetPosition (Owner);
		Owner.healthBarUpdete ();
		gameObject.GetComponent<SpriteRenderer>().flipX = !Owner.goingRight;
		lifeTime += FPSManager.sharedManager.LFPSRatioTS;
		if (lifeTime > lifeTimeMax)
		{
			Owner.transformationBack ();
		}
	}



}
