/*
 * Pooled effect that follows its owner Player and flashes it between two body colours. When it
 * ends, it restores the colour, clears the owner's ByLaserAttackedEffect reference and returns
 * itself to ObjectSpawner.
 */
using UnityEngine;

public class LaserAttackedEffect : MonoBehaviour, ISelectorProtocol
{
	[HideInInspector]
	public Player Owner;
	public GameObject Play;

	private int lifeTime;


	protected virtual void OnEnable ()
	{
		Singleton<Scheduler>.Instance.Schedule(this);
	}

	protected virtual void OnDisable ()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
	}

	public void RemoveSelf()
	{
		Play.SetActive (false);
		LaserAttackedEffect tmpEffect = this;
		ObjectSpawner.Instance.Return<LaserAttackedEffect> (ref tmpEffect);
	}

	private bool _lightingColorChangePhase = false;


	public void EndEffect()
	{
		Owner.RestoreBodyColor();

		Owner.ByLaserAttackedEffect = null;
		Owner = null;
		RemoveSelf ();

	}


	public void StartEffect(Player obj)
	{
		Play.GetComponent<ParticleSystem>().Play();
		_lightingColorChangePhase = false;
		// lifeTime and the phase are reset so a reused pooled instance starts a fresh cycle.
		lifeTime = 0;
		Owner = obj;
		Play.SetActive (true);

		Owner.setBodyColor (new Color (116f/255f, 132f/255f, 1f));
	}

	public virtual void update(float dt)
	{
		transform.position = ZCUtility.GetPosition (this.Owner);
		lifeTime += FPSManager.sharedManager.LFPSRatioTS;
		// With a per-tick increment of 1, the colour switches every 6 ticks and the effect ends at
		// tick 120, after 20 switches.
		if (lifeTime % 6 == 0) {
			if (_lightingColorChangePhase) {
				Owner.setBodyColor (new Color (116f/255f, 132f/255f, 1f));
			} else {
				Owner.setBodyColor (new Color (150f/255f, 255f/255f, 255f/255f));
			}
			_lightingColorChangePhase = !_lightingColorChangePhase;
		}
		if (lifeTime == 120) {
			EndEffect ();
		}
			

	}
}
