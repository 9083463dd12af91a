/*
 * Moves one 2D point along a path of waypoints, driven by a normalised phase from 0 to 1, and
 * hands the resulting position to an IKSystem as its target. While enabled the point is registered
 * with the Scheduler, whose update call advances the phase each tick when playing. PlayAnimation
 * with a ZCAnimationWayPoint copies the waypoint, time and bezier lists and the loop, yoyo and
 * default-time settings, then starts from the default phase. Phase can also be set directly, or
 * tweened by coroutines named by the "phase" key that SetValue also accepts.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationPoint : MonoBehaviour, ISelectorProtocol
{
	public virtual void OnEnable()
	{
		Singleton<Scheduler>.Instance.Schedule(this);
	}
	

	public virtual void OnDisable()
	{
		Singleton<Scheduler>.Instance.Unschedule(this);
	}

	[HideInInspector]
	public float phase = 0;

	[SerializeField][HideInInspector]private bool reversing = false;
	[SerializeField]
	private UnityEngine.Vector2 defaultPosition = new Vector2(0, 0);
	[SerializeField][HideInInspector]public bool loop { get; private set; }
	[SerializeField][HideInInspector]private bool yoyo = false;

	[HideInInspector]
	public float valueMultiplier = 1f;

	[SerializeField][HideInInspector]private float defaultPhase = 0f;
	/// <summary>
	/// phaseTimeRatio is 1 divided by the last waypoint time, turning seconds into phase units;
	/// phaseSpeedRatio scales that further.
	/// </summary>
	[SerializeField][HideInInspector]private float phaseTimeRatio = 1f;
	[SerializeField][HideInInspector]private float phaseSpeedRatio = 1f;

	[SerializeField]
	private List<Vector2> waypoints;
	[SerializeField]
	private List<float> waypointTimes;
	[SerializeField]
	private List<bool> waypointIsBezier;



    [HideInInspector]
    public bool isPlaying { get; private set; }
    [HideInInspector]
    public bool useDefaultPosition { get; private set; }

	[SerializeField][HideInInspector]
    public IKSystem currentIK = null;
	
	private YieldInstruction defaultPhaseCoroutine = null;
	private YieldInstruction phaseCoroutine = null;
	
	public void Reset()
	{
		phaseSpeedRatio = 1f;
		phaseTimeRatio = 1f;
	}
	
	public void SetLoop(bool isloop)
	{
		this.loop = isloop;
	}
    public void SetUseDefalutPosition(bool use)
    {
        this.useDefaultPosition = use;
    }

	public void UpdateWaypointsArray(List<Vector2> array)
	{
		waypoints = new List<Vector2>(array);
	}

	public void UpdateWaypointTimesArray(List<float> array)
	{
		// The last time is taken as the total duration, so the list must be non-empty and
		// ascending. Example: times 0, 0.5, 2 become 0, 0.25, 1, and phaseTimeRatio becomes 0.5.
		float duration = array[array.Count - 1];
		waypointTimes = new List<float>(array);
		for(int i = 0; i < waypointTimes.Count; i++)
		{
			waypointTimes[i] /= duration;
		}
		// With a zero duration the divisions above give NaN or infinity in the list, and
		// phaseTimeRatio keeps its earlier value.
		if(duration != 0)
		{
			phaseTimeRatio = 1f/duration;
		}
	}

	public void UpdateBezierArray(List<bool> array)
	{
		waypointIsBezier = new List<bool>(array);
	}
	
	public void SetYoyo(bool useYoyo)
	{
		this.yoyo = useYoyo;
	}
	
	public void SetDefaultPosition(Vector2 newPosition)
	{
		defaultPosition = newPosition;
	}
	
	public Vector2 GetDefaultPosition()
	{
		return defaultPosition;
	}
	
	public void SetDefaultTime(float newDefaultTime)
	{
		// Converts seconds into phase with the current ratios, so it must run after Reset and
		// UpdateWaypointTimesArray. With a 2 s duration, time 1 gives phase 0.5.
		this.defaultPhase = newDefaultTime * this.phaseTimeRatio * this.phaseSpeedRatio;
	}
	
	public void SetDefaultPhase(float newPhase)
	{
		this.defaultPhase = newPhase;
	}
	
	public void UpdatePhaseTo(float newPhase)
	{
		this.phase = newPhase;
	}
	
	public void TransToDefaultPosition()
	{
		ZCUtility.SetPosition(this, defaultPosition);
	}
	
	public void TweenToDefaultPhaseWithTime(float time)
	{
		// Any earlier tween is stopped first so two coroutines don't write phase at once.
		KillTweenToDefaultPhase();
		defaultPhaseCoroutine = CoroutineUtility.StartCoroutine(true, this, ZCUtility.CreateTweenFloat(this, true, "phase", phase, defaultPhase, time));
	}
	
	public void KillTweenToDefaultPhase()
	{
        if (defaultPhaseCoroutine != null)
        {
            CoroutineUtility.StopCoroutine(this, defaultPhaseCoroutine);
        }
	}


	public void TweenToPhase(float newPhase, float time)
	{
		KillTweenToPhase();
		phaseCoroutine = CoroutineUtility.StartCoroutine(true, this, ZCUtility.CreateTweenFloat(this, true, "phase", phase, newPhase, time));
	}

	public void KillTweenToPhase()
	{
        if (phaseCoroutine != null)
        {
            CoroutineUtility.StopCoroutine(this, phaseCoroutine);
        }
	}


	public void update(float dt)
	{
        if (isPlaying)
        {
            UpdateAnimation(dt);
        }
	}

	public void SetSpeedRatio(float newSpeedRatio)
	{
		phaseSpeedRatio = newSpeedRatio;
	}

	public bool PlayAnimation()
	{
		if(waypoints != null && waypoints.Count > 0)
		{
			isPlaying = true;
			// Speed goes back to 1 on every play, discarding any earlier SetSpeedRatio.
			phaseSpeedRatio = 1f;
			phase = defaultPhase;
			return true;
		}
		return false;
	}
	public bool PlayAnimation(ZCAnimationWayPoint wayPointAnimation)
	{
		this.Reset();
		this.UpdateWaypointsArray(wayPointAnimation.wayPoints);
		this.UpdateWaypointTimesArray(wayPointAnimation.wayPointTimes);
        this.UpdateBezierArray(wayPointAnimation.wayPointIsBezier);
        this.SetLoop(wayPointAnimation.loop);
		this.SetDefaultTime(wayPointAnimation.defaultTime);
        this.SetUseDefalutPosition(wayPointAnimation.useDefaultPosition);
		this.SetYoyo(wayPointAnimation.yoyo);
        // currentIK must be assigned before this overload is called.
        currentIK.TweenSmoothingRatio(wayPointAnimation.smoothingRatio, wayPointAnimation.tweenSmoothingRatioDuration);
		return PlayAnimation();
	}
    
    public void StopAnimation()
    {
        if (isPlaying)
        {
            isPlaying = false;
        }
    }

    public void startAnimation()
    {
        if (!isPlaying)
        {
            isPlaying = true;
        }
    }
	public void UpdateAnimation(float amount)
	{
		if(!isPlaying)
			return;
			
		// Converts elapsed time to phase: with a 2 s animation at speed 1, dt 0.1 advances phase
		// by 0.05.
		amount *= phaseTimeRatio * phaseSpeedRatio;
		
		if(loop)
		{
			// Yoyo reflects at the ends: overshooting to 1.2 wraps to 0.2 and becomes 0.8, then
			// phase runs backward until it passes 0 and reflects the same way.
			if(yoyo)
			{
				if(reversing)
				{
					phase -= amount;
					if(phase < 0)
					{
						while(phase < 0)
							phase += 1;
						phase = 1-phase;
						reversing = false;
					}
				}
				else
				{
					phase += amount;
					if(phase > 1)
					{
						while(phase > 1)
							phase -= 1;
						phase = 1-phase;
						reversing = true;
					}
				}
			}
			else
			{
				phase += amount;
				// Plain looping wraps phase into 0..1, also when a negative speed drives it below
				// zero.
				while(phase > 1)
					phase -= 1;
				
				while(phase < 0)
					phase += 1;
			}
		}
		else
		{
			phase += amount;
			// A one-shot animation stops once phase passes 1 without setting a final position, so
			// the point stays where the last update put it.
			if(phase > 1)
			{
                isPlaying = false;
				return;
			}
		}
		
		
		int waypointIndex1 = 0;
		int waypointIndex2 = 0;
		
		int waypointControlPointIndex = -1;
		
		float waypointTime2 = 0;
		float waypointTime1 = 0;
		
		// Finds the first waypoint time at or beyond phase; the segment runs from the point before
		// it to that point. If a bezier flag marks either end, that point becomes the control
		// point and the segment widens by one on that side.
		for(int i = 1; i < waypointTimes.Count; i++)
		{
			if(phase <= waypointTimes[i])
			{
				waypointIndex1 = i - 1;
				waypointIndex2 = i;
				if(waypointIsBezier[waypointIndex1])
				{
					waypointControlPointIndex = waypointIndex1;
					waypointIndex1--;
				}
				else if(waypointIsBezier[waypointIndex2])
				{
					waypointControlPointIndex = waypointIndex2;
					waypointIndex2++;
				}
				
				waypointTime1 = waypointTimes[waypointIndex1];
				waypointTime2 = waypointTimes[waypointIndex2];
				
				break;
			}
		}
		
		// Fraction through the segment: with times 0.25 and 0.75 and phase 0.5, this gives 1 -
		// 0.25/0.5 = 0.5.
		float amountToNextPoint = 1f - (waypointTime2 - phase)/(waypointTime2 - waypointTime1);
		
		Vector2 currentPointOffset = waypoints[waypointIndex1];
		Vector2 nextPointOffset = waypoints[waypointIndex2];
		
		//bezier
        //an animation should have all points to be bezier points or not , can't be mixed. 
		Vector2 resultPointOffset;
		if(waypointControlPointIndex == -1)
		{
			resultPointOffset = new Vector2(Mathf.Lerp(currentPointOffset.x,nextPointOffset.x,amountToNextPoint),Mathf.Lerp(currentPointOffset.y,nextPointOffset.y,amountToNextPoint));
		}
		else
		{
			Vector2 controlPointOffset = waypoints[waypointControlPointIndex];
			// Quadratic Bezier (1-t)^2*P0 + 2(1-t)t*C + t^2*P1; at t = 0.5 the weights are 0.25,
			// 0.5 and 0.25.
			float offsetX = ((1-amountToNextPoint) * (1-amountToNextPoint) * currentPointOffset.x) + (2 * (1-amountToNextPoint) *amountToNextPoint * controlPointOffset.x) + (amountToNextPoint * amountToNextPoint * nextPointOffset.x);
			float offsetY = ((1-amountToNextPoint) * (1-amountToNextPoint) * currentPointOffset.y) + (2 * (1-amountToNextPoint) *amountToNextPoint * controlPointOffset.y) + (amountToNextPoint * amountToNextPoint * nextPointOffset.y);
			
			resultPointOffset = new Vector2(offsetX, offsetY);
		}
		
		// The multiplier scales only the path offset, before the default position is added.
		resultPointOffset *= valueMultiplier;

		if(useDefaultPosition)
		{
			ZCUtility.SetPosition(this, resultPointOffset + defaultPosition);
		}
		else
		{
			ZCUtility.SetPosition(this, resultPointOffset);
		}

        // The position is read back after it is set, so the IK target follows the final placement.
        currentIK.targetPoint = ZCUtility.GetPosition(this);
	}

	/// <summary>
	/// Only the "phase" key is handled; any other key is ignored.
	/// </summary>
	protected void SetValue(string key, float value)
	{
		switch(key)
		{
			case "phase":
				phase = value;
				break;
			default:
				break;
		}
	}
}
