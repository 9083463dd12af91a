/*
 * Drives a zombie head's sprite. FaceAnimationInfo holds a sprite sequence with its per-sprite
 * duration and delay, and ZombieHead builds two lookup tables from its inspector sprites on first
 * use. makeFace stops any running face action and starts a sequence that plays the face animation
 * and then calls FinishedMakingFace. That method sets the face type to normal and shows the
 * default face. changeDefaultFace picks the resting sprite from the smaller default table and
 * shows it at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

/// <summary>
/// Keeps the list passed in rather than copying it, so each table entry holds the list built in
/// FaceListByTag.
/// </summary>
public class FaceAnimationInfo
{
	
	public float durationPerFace;
	public float delay;
	public FaceTypes faceType = FaceTypes.kFaceType_undefined;	
	public List<Sprite> animationList = new List<Sprite>();
	
	public FaceAnimationInfo(FaceTypes type, List<Sprite> list, float durationPerFace, float delay)
	{
		this.faceType = type;
		this.animationList = list;
		this.durationPerFace = durationPerFace;
		this.delay = delay;
	}
}

public class ZombieHead : MonoBehaviour 
{
	public Sprite zombieHair, zombieFaceNormal, zombieFaceScared, zombieFaceCaught, zombieFaceHappy, zombieFaceLaughing1, zombieFaceLaughing2, zombieFaceSleeping1, zombieFaceSleeping2, zombieFaceEating1, zombieFaceEating2, zombieFaceEating3, zombieFaceGivenUp, zombieFaceSniffing1, zombieFaceSniffing2, zombieFaceSniffing3;
	protected SpriteRenderer headSprite;
	protected float animationDuration;
	
	public bool hideHairWhenHasHelmet = false;
	
	protected ActorTemplates zombieTemplate;
	
	public Sprite currentDefaultFace;
	
	/// <summary>
	/// Built lazily in the getter because a C# field initializer cannot read instance fields such
	/// as zombieFaceNormal.
	/// </summary>
	private Dictionary<FaceTypes, Sprite> defaultFacesByTag = new Dictionary<FaceTypes, Sprite>();
	private Dictionary<FaceTypes, Sprite> DefaultFacesByTag
	{
		get
		{
			// Rebuilt whenever the table is null or empty; a built table has seven entries, so it
			// is built once per instance. Faces absent here, such as sniffing or eating, are
			// ignored by changeDefaultFace.
			if (defaultFacesByTag == null || defaultFacesByTag.Count <= 0)
			{
				defaultFacesByTag = new Dictionary<FaceTypes, Sprite>()
				{
					{FaceTypes.kFaceType_normal, zombieFaceNormal},
					{FaceTypes.kFaceType_scared, zombieFaceScared},
					{FaceTypes.kFaceType_happy, zombieFaceHappy},
					{FaceTypes.kFaceType_caught, zombieFaceCaught},
					{FaceTypes.kFaceType_givenUp, zombieFaceGivenUp},
					{FaceTypes.kFaceType_laughing, zombieFaceLaughing1},
					{FaceTypes.kFaceType_sleeping, zombieFaceSleeping1},
				};
			}
			
			return defaultFacesByTag;
		}
	}
	
	protected Dictionary<FaceTypes, FaceAnimationInfo> faceListByTag = new Dictionary<FaceTypes, FaceAnimationInfo>();
	protected Dictionary<FaceTypes, FaceAnimationInfo> FaceListByTag
	{
		get
		{
			// Same lazy pattern, with ten faces. A repeated sprite stays up longer: sniffing lists
			// Sniffing1 twice, so it fills two 0.1 slots before Sniffing2 and Sniffing3.
			if (faceListByTag == null || faceListByTag.Count <= 0)
			{
				faceListByTag = new Dictionary<FaceTypes, FaceAnimationInfo>()
				{
					{FaceTypes.kFaceType_normal, new FaceAnimationInfo(FaceTypes.kFaceType_normal, new List<Sprite>(){zombieFaceNormal}, 0.1f, 1f)},
					{FaceTypes.kFaceType_sniffing, new FaceAnimationInfo(FaceTypes.kFaceType_sniffing, new List<Sprite>(){zombieFaceSniffing1, zombieFaceSniffing1, zombieFaceSniffing2, zombieFaceSniffing3}, 0.1f, .7f)},		
					{FaceTypes.kFaceType_scaredYell, new FaceAnimationInfo(FaceTypes.kFaceType_scaredYell, new List<Sprite>(){zombieFaceCaught, zombieFaceScared, zombieFaceCaught, zombieFaceScared}, 0.3f, 1f)},
					{FaceTypes.kFaceType_normalYell, new FaceAnimationInfo(FaceTypes.kFaceType_normalYell, new List<Sprite>(){zombieFaceEating1, zombieFaceNormal, zombieFaceEating2, zombieFaceNormal}, 0.3f, 1f)},
					{FaceTypes.kFaceType_scared, new FaceAnimationInfo(FaceTypes.kFaceType_scared, new List<Sprite>(){zombieFaceScared}, 0.1f, 1f)},
					{FaceTypes.kFaceType_caught, new FaceAnimationInfo(FaceTypes.kFaceType_caught, new List<Sprite>(){zombieFaceCaught}, 0.1f, .7f)},	
					{FaceTypes.kFaceType_eating, new FaceAnimationInfo(FaceTypes.kFaceType_eating, new List<Sprite>(){zombieFaceEating1, zombieFaceEating1, zombieFaceEating2, zombieFaceEating3}, 0.15f, .7f)},	
					{FaceTypes.kFaceType_laughing, new FaceAnimationInfo(FaceTypes.kFaceType_laughing, new List<Sprite>(){zombieFaceLaughing1, zombieFaceLaughing2, zombieFaceLaughing1, zombieFaceLaughing2, zombieFaceLaughing1, zombieFaceLaughing2, zombieFaceLaughing1, zombieFaceLaughing2}, 0.3f, 2.5f)},	
					{FaceTypes.kFaceType_sleeping, new FaceAnimationInfo(FaceTypes.kFaceType_sleeping, new List<Sprite>(){zombieFaceSleeping1, zombieFaceSleeping2, zombieFaceSleeping1, zombieFaceSleeping2, zombieFaceSleeping1, zombieFaceSleeping2, zombieFaceSleeping1, zombieFaceSleeping2}, 1f, 6f)},
					{FaceTypes.kFaceType_happy, new FaceAnimationInfo(FaceTypes.kFaceType_happy, new List<Sprite>(){zombieFaceHappy}, 0.1f, 1f)},
					
				};
			}
			
			return faceListByTag;
		}
	}
	
	
	protected string damagedArmorHelmet = string.Empty;
	
	public FaceTypes currentDefaultFaceType = FaceTypes.kFaceType_undefined;
	
	/// <summary>
	/// Current face type. It is used for comparing or restoring the face when the animation is finished.
	/// </summary>
	public FaceTypes currentFaceType = FaceTypes.kFaceType_undefined;
	
	protected SpriteRenderer HeadSprite
	{
		get
		{
			// Looked up on first access; if no SpriteRenderer is present, the lookup repeats on
			// every access.
			if (headSprite == null)
			{
				headSprite = GetComponent<SpriteRenderer>();
			}
			
			return headSprite;
		}
	}
	
	public GameObject headGear;
	public GameObject halloweenMask1;
	public GameObject halloweenMask2;
	
	public float heightIncreaseFromAccessory { get; private set; }
	
	public Vector2 positionOffset = Vector2.zero;
	public Vector2 offsetForSpawingAnimation = Vector2.zero;
	public float heightOffsetForPeaking = 0f;
	
	public float headScale = 1f;
	
	public bool makingFace = false;
	
	protected Humanoid currentHumanoid;
	
	public void SetHumanoid(Humanoid humanoid)
	{
		currentHumanoid = humanoid;
	}
	
	public void makeFace(FaceTypes faceType)
	{
		// A repeat of the current type is ignored, so calling again mid-animation does not restart
		// it; after FinishedMakingFace, makeFace with kFaceType_normal is also ignored.
		if (currentFaceType == faceType)
		{
			return;
		}
		
		currentFaceType = faceType;
		// face animation interrupts
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_MAKE_FACE);
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_FACE_ANIMATION);
		
		makingFace = true;
		
		// Types with no entry, such as kFaceType_givenUp, set currentFaceType and makingFace but
		// start nothing, so FinishedMakingFace is not reached for them.
		if (FaceListByTag.ContainsKey(faceType))
		{
			FaceAnimationInfo faceInfo = FaceListByTag[faceType];
			// The callback is last in the sequence, so the default face returns only after every
			// sprite has played.
			IEnumerator animations = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>(){ZCUtility.CreateMakingFaceAnimation(this, true, HeadSprite, faceInfo),
				ZCUtility.CreateCallbackAction(this, FinishedMakingFace)}, AnimationTags.ACTION_TAG_MAKE_FACE);

			ZCUtility.StartAction(this, true, AnimationTags.ACTION_TAG_MAKE_FACE, animations);
		}
	}
	
	public void changeDefaultFace(FaceTypes faceType)
	{
		// Nothing changes when the type is already current or has no default sprite.
		if (currentDefaultFaceType == faceType || !DefaultFacesByTag.ContainsKey(faceType))
		{
			return;
		}
		
		currentDefaultFace = DefaultFacesByTag[faceType];
		currentDefaultFaceType = faceType;
		ShowDefaultFace();
	}
	
	public void ShowDefaultFace()
	{
		ShowFace(currentDefaultFace);
	}
	
	public void ShowFace(Sprite faceSprite)
	{
		HeadSprite.sprite = faceSprite;
	}
	
	public void FinishedMakingFace()
	{
		currentFaceType = FaceTypes.kFaceType_normal;
		makingFace = false;
		ShowDefaultFace();
		
		// Also clears anything still under the make-face tag, which matters when this method is
		// called directly rather than from the sequence.
		ZCUtility.StopActionWithTag(this, AnimationTags.ACTION_TAG_MAKE_FACE);
	}
}
