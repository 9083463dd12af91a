/*
 * Holds the visual pieces of a rope and its physics links. CheckSegmentsCount keeps ropePieceArray
 * exactly segments long, cloning or destroying pieces as needed. Init calls it first, then removes
 * any old rope body from the physics world, clears the joints and resets each piece's transform.
 */
using UnityEngine;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using TrueSync;

public class RopeDrawData : MonoBehaviour {
	[SerializeField]
	[Header("绳子段数量")]
	[Range(1, 10)]
	public int segments = 4;

    [Header("原型")]
	[SerializeField]
	private GameObject ropePiecePrototype;

	[SerializeField]
	public List<Transform> ropePieceArray = new List<Transform>();

    /// <summary>
    /// Counter for use by other code; nothing in this class reads or changes it.
    /// </summary>
    public int numberOfZombiesAttached = 0;
	
	public Body ropeBody;
	public RopeJoint reelInJoint;

	[HideInInspector]
	public TSVector2 tweenStartingPosition = TSVector2.Zero;

    public RevoluteJoint revoluteJointForPrevBody { get; set; }


    public void Init() {
        CheckSegmentsCount();

        // The old body is taken out of the physics world before the reference is dropped.
        if (ropeBody != null) {
            SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(ropeBody);
        }
        ropeBody = null;
        reelInJoint = null;

        revoluteJointForPrevBody = null;

        // Indexes up to segments, relying on CheckSegmentsCount having made the list that long.
        for (int i = 0; i < segments; i++) {
            ZCUtility.SetPosition(ropePieceArray[i], 0, 0);
            ZCUtility.SetRotation(ropePieceArray[i], 0);
            ZCUtility.SetScale(ropePieceArray[i], 1);
        }
    }

	public void CheckSegmentsCount() {
        // Without a prototype the list is left as it is, whatever its length.
        if (ropePiecePrototype == null)
            return;

		int currentRopePieceArrayCount = ropePieceArray.Count;
		// Growing clones the prototype under this transform. Shrinking destroys the extra pieces,
		// then cuts them from the list. For example, with 6 pieces and segments 4, indices 4 and 5
		// are destroyed and RemoveRange(4, 2) is called.
		if (currentRopePieceArrayCount < segments) {
			for (int i = currentRopePieceArrayCount; i < segments; i++) {
                GameObject ropePiece = (GameObject)GameObject.Instantiate(ropePiecePrototype);
                ropePiece.transform.parent = this.transform;
                ZCUtility.SetPosition(ropePiece, Vector2.zero);
				ropePiece.SetActive(true);
				ropePieceArray.Add(ropePiece.transform);
			}
		} else if (currentRopePieceArrayCount > segments) {
			for (int i = segments; i < currentRopePieceArrayCount; i++) {
				Transform trans = ropePieceArray[i];
				Object.DestroyImmediate(trans.gameObject);
			}
			ropePieceArray.RemoveRange(segments, (currentRopePieceArrayCount - segments));
		}
	}
}
