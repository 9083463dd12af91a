/*
 * Spawns a pickable gift item with a randomly chosen look. createWithWorld instantiates the
 * prefab, picks a random ItemIds value and hands it to initWithWorld, which activates the matching
 * child graphic and builds the physics body through the base setup. Each update ages the item and
 * removes it after maxLifeTime, while pickedUp shrinks it away first. removeSelf detaches the body
 * from the shared PhysicWorld before destroying the GameObject.
 */
using UnityEngine;
using System.Collections;
using System;
using PelvoNia;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Factories;
using TrueSync;


public class AprilFoolGiftItem : GraphicItem
{
	public GameObject ExplosionParticle;

	public int maxLifeTime;

	public bool _stopAtInitialY;
	public Vector2 _spawnPoint = Vector2.zero;

	void Start()
	{

	}


	//本体设置
	public override Body _b2BodyToWorld(GameObject sizeFromSprite, Vector2 bodyScale, TrueSync.FP friction, int bodyType, bool bodyIsRound, bool isPickable)
	{
		// The circle radius is half of pickUpDistance converted to physics units, so a
		// pickUpDistance of 64 with a ratio of 32 gives a radius of 1.
		Body result = BodyFactory.CreateBody(SceneSingletonRequireExisting<PhysicWorld>.Instance.World);

		Fixture f = null;
		if(bodyIsRound)
		{
			CircleShape circleShape = new CircleShape(pickUpDistance / ZCPhysicHelper.PTM_RATIO_FP * FP.Half, (FP)1);
			f = result.CreateFixture(circleShape);
		}
		f.Friction = friction;
		if(bodyType == 2)
		{
			f.Restitution = (FP) 0.4f;
		}
		//temporarily deal in this case
		if (isPickable) {
			result.BodyType = BodyType.Static;
			f.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER;
			f.CollidesWith = ZCPhysicHelper.CATEGORY_PLAYER;
			f.IsSensor = true;
		}

		return result;
	}




	public bool initWithWorld(ItemIds index, TSVector2 spawnPoint, TSVector2 speedInMPS,
		bool stopAtInitialY)
	{

		GameObject graphic = null;
		switch(index)
		{
		case ItemIds.kItemId_TimeBomb:
			graphic = transform.Find("zombie_weapon_2").gameObject;
			break;
		case ItemIds.kItemId_ConfusionPotion:
			graphic = transform.Find("confusion_potion").gameObject;
			break;
		case ItemIds.kItemId_GrowBlindPotion:
			graphic = transform.Find("growblind_potion").gameObject;
			break;
		case ItemIds.kItemId_Portal:
			graphic = transform.Find("portal").gameObject;
			break;
		case ItemIds.kItemId_WheelJack:
			graphic = transform.Find("wheeljack").gameObject;
			break;
		case ItemIds.kItemId_IronDrum:
			graphic = transform.Find("irondrum").gameObject;
			break;
		case ItemIds.kItemId_SoberPotion:
			graphic = transform.Find("sober_potion").gameObject;
			break;
		case ItemIds.kItemId_FirePotion:
			graphic = transform.Find("fire_potion").gameObject;
			break;
		case ItemIds.kItemId_AprilFoolGift:
			graphic = transform.Find("aprilfoolgift").gameObject;
			break;
		case ItemIds.kItemId_SuckBloodPotion:
			graphic = transform.Find("suckblood_potion").gameObject;
			break;
		case ItemIds.kItemId_GazeOfLaden:
			graphic = transform.Find("gazeofladen").gameObject;
			break;
		}
		graphic.SetActive(true);
				
		initWithWorld(graphic, new Vector2(1,1), spawnPoint, 0,
			speedInMPS, 0, (FP) 0.95f, 2,
			true, true, false);
		// Rotation is locked and damping removed after the base setup, so the gift keeps its
		// initial speed without spinning.
		hasAngleLimit = false;
		doNotRotate = true;
		body.FixedRotation = true;
		body.LinearDamping = 0;
		_spawnPoint = FSHelper.TSVector2ToVector2 ( spawnPoint );
		_stopAtInitialY = stopAtInitialY;
		ZCUtility.SetPosition (gameObject, _spawnPoint);
		return true;
	}

	public static  AprilFoolGiftItem createWithWorld(TSVector2 spawnPoint, TSVector2 speedInMPS, bool stopAtInitialY)
	{
		
		AprilFoolGiftItem prefab = Resources.Load<AprilFoolGiftItem> ("GameObj/AprilGift");
		AprilFoolGiftItem item = Instantiate<AprilFoolGiftItem>(prefab);

		// Every item built here shares the AprilGift prefab; only the active child sprite differs
		// with the random id.
		ItemIds index = (ItemIds)VKRandom.Range (0, 14);
		item.initWithWorld(index, spawnPoint, speedInMPS, stopAtInitialY);
		return item;
	}



	public override void pickedUp()
	{
		// The item shrinks to zero scale over 0.4 seconds before the callback removes it, while
		// hasStopped is set right away.
		IEnumerator scale = ZCUtility.CreateScaleToAction (this, true, transform, 0, 0.4f, EaseType.normal);
		IEnumerator callback = ZCUtility.CreateCallbackAction (this, () => {
			removeSelf ();
			
		});
		IEnumerator sequence = ZCUtility.CreateSequenceAction(this, true, new System.Collections.Generic.List<IEnumerator>() { scale, callback }, AnimationTags.ACTION_TAG_NO_ANIMATION);
		ZCUtility.StartAction(this, true, sequence);

		hasStopped = true;



	}

	override
	public  void update(float dt)
	{
		base.update(dt);
		// lifeTime is advanced by base.update, and the item is removed once it exceeds
		// maxLifeTime.
		if (lifeTime > maxLifeTime)
		{
			removeSelf();
		}
	}

	public void removeSelf()
	{
		// UserData is cleared and body is nulled, so a later call skips the physics removal and
		// contacts no longer resolve to this item.
		if (body != null) {
			body.UserData = null;
			SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody (body);
			body = null;
		}
		this.gameObject.SetActive (false);
		Owner = null;
		Destroy (gameObject);
	}


}
