using UnityEngine;

/// <summary>
/// solves a two-joint chain toward targetPoint once per Scheduler tick, not from Unity's Update,
/// and only while registered and enabled.
/// </summary>
public class IKSystem : MonoBehaviour, ISelectorProtocol
{
	// animation time dt
	private float 		animationTime;
	
	// move the animation along by this speed
	private float 		animationSpeed;
	
	// should this IK system calculate joint rotations
	private bool  		useUpdate		= false;
	
	// draw the IK debugging traces
	private bool  		showDebugTraces = false;
	
	// used to store where the joint was last frame
	private Vector2 	oldTargetPoint	= Vector2.zero;
	
	// used to store where the current joint position is
	[HideInInspector]
	public Vector2 		currentPoint	= Vector2.zero;
	
	// used for the smoothing lerp
	[SerializeField]
	public Vector2		targetPoint 	= Vector2.zero;
	
	// if this is true, the target point will be ignored
	private bool		pauseJoint = false;
	
	// in and out smoothing uses a sin function
	[HideInInspector]
	public bool			useInOutSmoothing = false;
	
    YieldInstruction rotateCoroutine;
	
	// 0..1 percentage of how close to move to the target point each tick
	// smoothing ratio should be set to 1.0 if using the input system
	[HideInInspector]
	public float		smoothingRatio = 0.8f;
	
	// first joint in the chain
	public IKJoint 		joint1;
	
	// second joint in the chain
	public IKJoint 		joint2;
	
	// constrain the target distance based on joint lengths
	private float jointsReachDistance {
		// zero if either joint is missing; lengths 2 and 1.5 give a reach of 3.5.
		get {
			if( joint1 != null && joint2 != null ) {
				return ( joint1.jointLength + joint2.jointLength );
			}
			return 0;
		}
	}
	
	/// <summary>
	/// solving starts only after Start, so ticks that arrive earlier do nothing.
	/// </summary>
	void Start() {
		useUpdate = true;
	}

    /// <summary>
    /// registration follows the enabled state, so a disabled limb is not ticked.
    /// </summary>
    public virtual void OnEnable()
    {
        Singleton<Scheduler>.Instance.Schedule(this);
    }

    public virtual void OnDisable()
    {
        Singleton<Scheduler>.Instance.Unschedule(this);
    }

    /// <summary>
    /// a ratio of 1 skips the easing branch, so the joints aim straight at the target.
    /// </summary>
    private bool LocalInit()
    {
		// set up the smoothing factor
		smoothingRatio = 1.0f;
		
		pauseJoint = false;
		this.gameObject.SetActive(true);
		
		return true;
    }
    
    private int Priority()
    {
        return 1;
    }

    public void update(float dt)
    {
        if (!useUpdate)
        {
            return;
        }
        CalculateJointRotations();
    }
	
	// returns the local point in space of the end of limb2
	private Vector2 GetCurrentPoint() {
		// calc the end point of joint2
		float xReach = ZCUtility.GetPosition(joint2).x + ( Mathf.Cos( ( Mathf.PI / 180.0f ) * ZCUtility.GetRotation(joint2) ) * joint2.jointLength );
		// y subtracts the sine, so angles grow clockwise here; the same convention is used when
		// placing joint2.
		float yReach = ZCUtility.GetPosition(joint2).y - ( Mathf.Sin( ( Mathf.PI / 180.0f ) * ZCUtility.GetRotation(joint2) ) * joint2.jointLength );
		return new Vector2( xReach, yReach );
	}
	
	// calculates the rotations for joint 1 and joint 2
	private void CalculateJointRotations() {
		
		// bail if we want locked joints
		if( pauseJoint ) {
			return;
		}
		
		// apply smoothing
		Vector2 	smoothedTargetPoint = targetPoint;
		
		// apply the sin smoothing function
		if( useInOutSmoothing ) {
			
			// the factor -0.5 * (cos(pi * t) - 1) is 0 at t = 0, 0.5 at t = 0.5 and 1 at t = 1; t
			// is read before it advances.
			float smoothedX = oldTargetPoint.x + (-0.5f) * ( Mathf.Cos( Mathf.PI * animationTime ) - 1.0f ) * ( targetPoint.x - oldTargetPoint.x );
			float smoothedY = oldTargetPoint.y + (-0.5f) * ( Mathf.Cos( Mathf.PI * animationTime ) - 1.0f ) * ( targetPoint.y - oldTargetPoint.y );
			
			animationTime += animationSpeed;
			// held at 1 so the eased point rests on the target.
			if( animationTime > 1.0f ) {
				animationTime = 1.0f;
			}
			
			smoothedTargetPoint = new Vector2( smoothedX, smoothedY );
			
		}
		
		// natural easing
		else if( smoothingRatio < 1.0f ){
			
			// each tick covers a fixed share of the gap: current 0, target 10, ratio 0.8 aims at
			// 8.
			var currentPoint = GetCurrentPoint();
			
			// multiply the offset to aim so that we approach the target point asymptotically
			smoothedTargetPoint = currentPoint + ( ( targetPoint - currentPoint ) * smoothingRatio );
			
		}
		
		float l1 = joint1.jointLength;
		float l2 = joint2.jointLength;
		
		// constrain the target by the target distance
		float c = Vector2.Distance( ZCUtility.GetPosition(joint1), smoothedTargetPoint );
		
		// an out-of-reach target is pulled onto the reach circle along the same direction, e.g.
		// distance 5 with reach 3.5 lands 3.5 out.
		if( c > jointsReachDistance ) {
			 
			Vector2 dir = ( smoothedTargetPoint - ZCUtility.GetPosition(joint1) ).normalized;
			
			smoothedTargetPoint = dir * jointsReachDistance + ZCUtility.GetPosition(joint1);
			c = jointsReachDistance;
			
		} else if( c < Mathf.Abs( l1 - l2 ) ) {
			// only c changes here; the aim direction still comes from the unmoved target point.
			if( l1 - l2 < 0.0f ) {
				c = l2 - l1 + 1.0f;
			} else {
				c = l1 - l2 + 1.0f;
			}
		}
		
		////// inner angle for first joint
		
		// internal parts of angle for joint 1
		float a = c*c + l1*l1 - l2*l2;
		float b = 2.0f*c*l1;
		
		// angle for joint 1
		float c1 = a/b;
		// not clamped, so a ratio outside -1..1, or c of 0, gives NaN, caught below.
		float theta1 = Mathf.Acos( c1 );
		
		////// calculate angle for second joint
		
		// calc parts of internal inner angle
		float d = l1*l1 + l2*l2 - c*c;
		float e = 2.0f*l1*l2;
		
		// angle for joint 2
		float c2 = d/e;
		float theta2 = Mathf.Acos( Mathf.Clamp( c2, -1.0f, 1.0f ) );
		
		// on NaN the joints keep the previous frame's pose.
		if( float.IsNaN( theta1 ) ) {
			return;
		}
		
		float atan2 = Mathf.Atan2( smoothedTargetPoint.y - ZCUtility.GetPosition(joint1).y, smoothedTargetPoint.x - ZCUtility.GetPosition(joint1).x );
		
		float joint1Angle = 0.0f;
		float joint2Angle = 0.0f;
		
		if( joint1.invertedAngles ) {
			joint1Angle = -Constants.RADIANS_TO_DEGREES * ( theta1 + atan2 );
			joint2Angle = 180.0f - ( Constants.RADIANS_TO_DEGREES * theta2 - joint1Angle );
		} else {
			joint1Angle = Constants.RADIANS_TO_DEGREES * ( theta1 - atan2 );
			joint2Angle = 180.0f + ( Constants.RADIANS_TO_DEGREES * theta2 + joint1Angle );
		}

        // joint2 is moved to the tip of joint1 so the chain stays joined.
        ZCUtility.SetPosition(joint2, ZCUtility.GetPosition(joint1).x + Mathf.Cos((Mathf.PI / 180.0f) * joint1Angle) * joint1.jointLength, ZCUtility.GetPosition(joint1).y - Mathf.Sin((Mathf.PI / 180.0f) * joint1Angle) * joint1.jointLength);

		ZCUtility.SetRotation(joint1, joint1Angle);
		ZCUtility.SetRotation(joint2, joint2Angle);
		
	}

    /// <summary>
    /// the tween writes through SetValue by key; a new tween replaces the stored handle.
    /// </summary>
    public void TweenSmoothingRatio(float newRatio, float time)
    {
        rotateCoroutine = CoroutineUtility.StartCoroutine(
            true,
            this,
            ZCUtility.CreateTweenFloat(this, true, "smoothingRatio", smoothingRatio, newRatio, time, SetValue, EaseType.normal));
    }

    public void KillSmoothingRatioTween()
    {
        if (rotateCoroutine != null)
        {
            CoroutineUtility.StopCoroutine(this, rotateCoroutine);
        }
    }
    public void StopCalculation()
    {
        useUpdate = false;
	}
	
	public void startCalculation(){
		useUpdate = true;
	}

	public void UpdateInvertedAngles(bool invertEnabled)
	{
		// both joints get the flag, but the solve reads only joint1's.
		joint1.invertedAngles = invertEnabled;
		joint2.invertedAngles = invertEnabled;
	}

    private void SetValue(string key, float value)
    {
        // only the "smoothingRatio" key is applied; any other key is ignored.
        switch (key)
        {
            case "smoothingRatio":
                smoothingRatio = value;
                break;
            default:
                break;
        }
    }

}
