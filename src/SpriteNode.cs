/*
 * Links to an AnchorNode and caches its own MeshRenderer on first access.
 */
using UnityEngine;

public class SpriteNode : MonoBehaviour
{

	public AnchorNode anchorNode;

	private MeshRenderer mesh;
	public MeshRenderer meshRenderer
	{
		get{
			if(mesh == null){
				mesh = GetComponent<MeshRenderer> ();
			}
			return mesh;
		}
	}

}
