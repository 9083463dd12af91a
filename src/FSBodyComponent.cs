using UnityEngine;

/// <summary>
/// A physics body placed in a scene; FSJointComponent names the two it joins.
/// </summary>
public class FSBodyComponent : MonoBehaviour
{
}
