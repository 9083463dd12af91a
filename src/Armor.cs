/*
 * Tracks an armor state: a public active flag, a TrueSync fixed-point ActiveTime that update
 * counts down, and an effect that HideArmor ends and drops.
 */
using UnityEngine;

public class Armor : MonoBehaviour {

	[SerializeField]
	protected MutiSpriteRenderer armorFrontBroken;
	[SerializeField]
	protected MutiSpriteRenderer armorFrontBroken2;
	[SerializeField]
	protected MutiSpriteRenderer armorFront;
	[SerializeField]
	protected MutiSpriteRenderer armorBack;
	public TrueSync.FP ActiveTime{ set; get; }
	public bool ArmorActive = false;
	public IronDrumEffect Effect{ set; get; }
	[HideInInspector]
	public int protectedTimes = 0;
	

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Subtracts dt converted to FP from ActiveTime, so 0.5 seconds left minus a 0.016 frame leaves
	/// 0.484.
	/// </summary>
	public void update(float dt){
		ActiveTime -= (TrueSync.FP)dt;

	}

	public void ShowArmor(){
		ArmorActive = true;
	}

	/// <summary>
	/// The effect is ended before the reference is cleared, because after clearing it could no
	/// longer be ended.
	/// </summary>
	public void HideArmor(){
		ArmorActive = false;
		Effect.EndEffect ();
		Effect = null;
	}
}
