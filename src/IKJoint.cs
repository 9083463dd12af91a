using UnityEngine;

// holds the data for a joint
// used when calculating joint rotations
public class IKJoint : MonoBehaviour
{
	// the length of the joint
	// this should match the parent object's scale.x
	[SerializeField][HideInInspector]
	public float	jointLength;
	
	// is this joint rotated the other way
	[SerializeField][HideInInspector]
	public bool		invertedAngles;
	
	// used to constrain the joint
	[SerializeField][HideInInspector]
	public float 	minimumAngle;
	
	// used to constrain the joint
	[SerializeField][HideInInspector]
	public float 	maximumAngle;

	/// <summary>
	/// sets all four fields; a component added through AddComponent does not run this constructor,
	/// so its fields keep their serialized values.
	/// </summary>
	public IKJoint( float length, bool inverted, float minAngle, float maxAngle ) {
		
		jointLength = length;
		invertedAngles = inverted;
		minimumAngle = minAngle;
		maximumAngle = maxAngle;
		
	}
	
}
