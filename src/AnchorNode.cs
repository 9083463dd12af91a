/*
 * Holds a SpriteNode reference, the counterpart of SpriteNode.anchorNode.
 */
using UnityEngine;

public class AnchorNode : MonoBehaviour
{
	public SpriteNode spriteNode;
}
