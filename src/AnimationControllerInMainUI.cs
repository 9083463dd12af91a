/*
 * Drives a humanoid's animation each frame and starts or stops named animations on request. Update
 * advances the HumanoidAnimation by editor-controlled or real frame time, then lets the J, M and L
 * keys trigger jump, mid-air and landing poses. Named animations come from the serialized
 * ZCAnimations list; running ones are tracked by name in a dictionary that each action's
 * completion callback clears. The two small data classes at the end pair clip names with times.
 */
using UnityEngine;
using System.Collections.Generic;
public class AnimationControllerInMainUI : MonoBehaviour
{
    HumanoidAnimation currentHumanoid;
    [HideInInspector]
    public HumanoidAnimation CurrentHumanoid
    {
        get {
            // Lazily cached, so the component lookup runs only until a HumanoidAnimation is found.
            if(currentHumanoid == null) currentHumanoid = GetComponent<HumanoidAnimation>();
            return currentHumanoid;
        }
    }
    public float JumpTime { get; set; }
    public float AirTime { get; set; }
    public bool PlayAnimationInEditor;

	public float                preAnimationTime;
	public float                curAnimationTime;
    public float animationTime;
    public float lifeTime;
    public float isOnAirTime;
    public List<int> animationIndex = new List<int>();

    /// <summary>
    /// Maps an animation name to the ZCAnimation started for it; entries are removed when that
    /// action completes.
    /// </summary>
    private Dictionary<string, ZCAnimation> currentPlayedAnimation = new Dictionary<string, ZCAnimation>();

	#region Played Animation With Animation Name

	public List<AnimationsInDictionary>			ZCAnimations = new List<AnimationsInDictionary>();

	#endregion


	void Start () {
 
   	}

	public void Update()
	{
		// In editor mode the step is the gap between the two externally set times. This call reads
		// CurrentHumanoid, which fills the currentHumanoid field before the key handling below
		// reads it directly.
		if(PlayAnimationInEditor) update(curAnimationTime - preAnimationTime);
		else update(Time.deltaTime);

		if(Input.GetKeyDown(KeyCode.J))
			{
				currentHumanoid.IsJumping = true;
				currentHumanoid.ShowJumpingAnimation();
			}
			else if(Input.GetKeyDown(KeyCode.M))
			{
				currentHumanoid.IsOnAir = true;
				currentHumanoid.ShowMidAirAnimation();
			}
			// Land it
			else if(Input.GetKeyDown(KeyCode.L))
			{
				currentHumanoid.IsJumping = false;
				currentHumanoid.IsOnAir = false;
				currentHumanoid.ShowLandingAnimation(1.0f);
			}
	}

    public void update(float dt)
	{
		
        CurrentHumanoid.update(dt);


	}

	protected void UpdateDefaultAnimationLogic(float dt)
	{
         if(currentHumanoid.IsJumping)
        	{
        		JumpTime += dt;

        		// Once JumpTime passes 1 second, this sets IsOnAir and calls ShowMidAirAnimation
        		// again on every later frame while jumping.
        		if(JumpTime > 1)
        		{
        			currentHumanoid.IsOnAir = true;
        			currentHumanoid.ShowMidAirAnimation();
        		}

        		if(currentHumanoid.IsOnAir)
        		{
        			AirTime += dt;
        			
        			// The landing blend runs from 0 to 1 over 0.2 seconds of air time; at AirTime
        			// 2.1 it is (2.1 - 2.0) * 5 = 0.5.
        			if(AirTime > 2.0f && AirTime < 2.2f)
        			{
        				currentHumanoid.ShowLandingAnimation((AirTime - 2.0f) * 5.0f);
        			}
        			else if(AirTime > 2.2f)
        			{
        				// Stop the Animations
        				currentHumanoid.IsJumping = false;
        				currentHumanoid.IsOnAir = false;
        				AirTime = 0;
        				JumpTime = 0;
        			}
        		}
        	}
			// Outside a jump or landing, the arms stop updating and the leg walk targets are
			// stopped only while airborne; otherwise both limb updates run.
			if(!currentHumanoid.IsJumping && !currentHumanoid.landingAnimationPlaying)
			{
				if(currentHumanoid.IsOnAir)
				{
					if(currentHumanoid.legWalkTarget1.isPlaying)
					{
						currentHumanoid.legWalkTarget1.StopAnimation();
						currentHumanoid.legWalkTarget2.StopAnimation();
					}
					currentHumanoid.useLegUpdate = true;
					currentHumanoid.useArmUpdate = false;
				}
				else
				{
					currentHumanoid.useLegUpdate = true;
					currentHumanoid.useArmUpdate = false;
				}
			}
			else
			{
				if(currentHumanoid.legWalkTarget1.isPlaying)
				{
					currentHumanoid.legWalkTarget1.StopAnimation();
					currentHumanoid.legWalkTarget2.StopAnimation();
				}

				currentHumanoid.useLegUpdate = true;
				currentHumanoid.useArmUpdate = true;
			}
    }

	#region Play Animation

	public bool PlayAnimationWithAnimationName(string name, bool inLogicFrame = true)
	{
		if(string.IsNullOrEmpty(name)) return false;

		// With duplicate names, Find returns the first matching entry.
		AnimationsInDictionary tryToPlayAnimation = ZCAnimations.Find((AnimationsInDictionary currentAnimation) => { return currentAnimation.animationName == name; });
		if(tryToPlayAnimation != null)
		{
			// Playing a name that is already tracked stops its running action first, so the
			// animation restarts.
			if(!this.currentPlayedAnimation.ContainsKey(tryToPlayAnimation.animationName)) this.currentPlayedAnimation.Add(tryToPlayAnimation.animationName, tryToPlayAnimation.currentAnimation);
			else ZCUtility.StopActionWithTag(CurrentHumanoid, tryToPlayAnimation.currentAnimation.animationTag);

			// Stops the tags this animation lists before its own action starts.
			ZCUtility.StopActionWithTags(CurrentHumanoid, tryToPlayAnimation.currentAnimation.stopAnimationTag);
			// The completion callback removes the name from the tracking dictionary.
			ZCUtility.StartAction(CurrentHumanoid, inLogicFrame, tryToPlayAnimation.currentAnimation.animationTag, CurrentHumanoid.CreateCoroutineWithAnimation(tryToPlayAnimation.currentAnimation), () => { RemoveAnimationWithAnimationName(tryToPlayAnimation.animationName); });

			return true;
		}

		return false;
	}

	public void StopAnimationWithAnimationName(string name)
	{
		if(string.IsNullOrEmpty(name)) return;

		if(this.currentPlayedAnimation.ContainsKey(name))
		{
			ZCAnimation readyStopAnimation = this.currentPlayedAnimation[name];

			ZCUtility.StopActionWithTag(CurrentHumanoid, readyStopAnimation.animationTag);
			// Waypoint animations also stop the animation point of their limb.
			if(readyStopAnimation.animationType == AnimationType.WayPoint)
			{
				ZCAnimationWayPoint readyStopWayPoint = readyStopAnimation as ZCAnimationWayPoint;
				if(readyStopWayPoint != null) currentHumanoid.GetAnimationPointByLimb(readyStopWayPoint.limbs).StopAnimation();
			}
		}
	}

	protected void RemoveAnimationWithAnimationName(string name)
	{
		if(this.currentPlayedAnimation.ContainsKey(name)) this.currentPlayedAnimation.Remove(name);
	}

	#endregion
}


/// <summary>
/// Serializable so the ZCAnimations list can be filled in the Inspector.
/// </summary>
[System.Serializable]
public class AnimationsInDictionary: System.Attribute
{
	public string               animationName;
	public ZCAnimation          currentAnimation;
}
public class HumanoidAnimationClipData
{
    /// <summary>
    /// Keyed by a string; each key holds a list of per-component animation names with times.
    /// </summary>
    public Dictionary<string, List<HumanoidComponentAnimationData>> Data;

    public HumanoidAnimationClipData(Dictionary<string, List<HumanoidComponentAnimationData>>data)
    {
        Data = data;
    }
}


public class HumanoidComponentAnimationData
{
    public string _AnmationName;
    public float time;
    public HumanoidComponentAnimationData(string anmation, float times)
    {
        _AnmationName = anmation;
        time = times;
    }

}
