/*
 * Base component for a joint between two FSBodyComponents, whose subclasses override InitJoint to
 * build it.
 */
using System.Collections;
using UnityEngine;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Joints;
using TrueSync;

public class FSJointComponent : MonoBehaviour
{	
	public FSBodyComponent            BodyA = null;
	public FSBodyComponent            BodyB = null;
	
	public bool                       CollideConnected = false;
	
	/// <summary>
	/// Waits for the end of the first frame so other components' Start calls for that frame have
	/// run before InitJoint.
	/// </summary>
	IEnumerator Start ()
	{
		yield return new WaitForEndOfFrame();
		
		// Simply invoke the Joint init to let it do its job.
		InitJoint();
	}
	
	public virtual void InitJoint ()
	{		
	}
	
	public virtual void Update ()
	{
	}
	
	public virtual void OnDrawGizmos ()
	{	
	}
}
