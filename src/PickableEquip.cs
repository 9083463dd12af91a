/*
 * A pickable equipment item built from a RandomEquipmentInfo. Init activates the child sprite that
 * matches the entry's cover id. It builds a static sensor circle that only meets the player
 * category, so players overlap it rather than collide with it. On pickup it clears the shared
 * refresh flag, removes its physics body, and reports the pickup to GameLayer with its Owner. It
 * then shows ExplosionParticle and scales to zero over 0.3. At the end of that sequence,
 * removeSelf raises EventPick and destroys the object. Callers normally create it through
 * createWithWorld, which loads and instantiates the prefab and then initialises it. ItemChassis is
 * one such caller, and it hands over its own PropsInfo instance, so hasrefersh changes made here
 * are what let that chassis start its next refresh.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelvoNia;
using ZCVector = TrueSync.TSVector2;
using tsfloat = TrueSync.FP;

public class PickableEquip : GraphicItem
{
    /// <summary>
    /// May be the same object a spawner holds, which is why pickedUp and removeSelf write
    /// hasrefersh on it.
    /// </summary>
    public Levelinfo.RandomEquipmentInfo PropsInfo;

    public GameObject ExplosionParticle;


    public bool _stopAtInitialY;
    public Vector2 _spawnPoint = Vector2.zero;

    /// <summary>
    /// Raised from removeSelf, after the pickup animation has finished.
    /// </summary>
    public event onItemPicked EventPick;

    void Start()
    {
    }

    /// <summary>
    /// A fixture is only created for round bodies, and the lines after it use the fixture, so this
    /// override needs bodyIsRound true. The radius is half of pickUpDistance, turned into physics
    /// units.
    /// </summary>
    public override FarseerPhysics.Dynamics.Body _b2BodyToWorld(GameObject sizeFromSprite, Vector2 bodyScale, tsfloat friction, int bodyType, bool bodyIsRound, bool isPickable)
    {

        FarseerPhysics.Dynamics.Body body = FarseerPhysics.Factories.BodyFactory.CreateBody(SceneSingletonRequireExisting<PhysicWorld>.Instance.World);
        FarseerPhysics.Dynamics.Fixture fixture = null;
        if (bodyIsRound)
        {
            FarseerPhysics.Collision.Shapes.CircleShape circleShape = new FarseerPhysics.Collision.Shapes.CircleShape(pickUpDistance / ZCPhysicHelper.PTM_RATIO_FP *0.5f , 1f);
            fixture = body.CreateFixture(circleShape);
        }
        fixture.Friction = friction;
        // Body type 2 gets a 0.4 bounce.
        if (bodyType == 2)
        {
            fixture.Restitution = 0.4f;
        }

        // A pickable becomes a static sensor in the player category that collides only with
        // players, so it detects them without pushing them.
        if (isPickable)
        {
            body.BodyType = FarseerPhysics.Dynamics.BodyType.Static;

            fixture.CollisionCategories = ZCPhysicHelper.CATEGORY_PLAYER;
            fixture.CollidesWith = ZCPhysicHelper.CATEGORY_PLAYER;
            fixture.IsSensor = true;
        }

        return body;
    }
    public bool initWithWorld(Levelinfo.RandomEquipmentInfo itemInfo, ZCVector spawnPoint, ZCVector speedInMPS, bool stopAtInitialY)
    {
        PropsInfo = itemInfo;
        GameObject spritePrefab = null;
        // The sprite is a child found by name from the cover id. The id must match one of the
        // listed cases, or spritePrefab stays null and the SetActive call below fails.
        if (itemInfo.equipmentType == EquipmentType.Weapon)
        {
            // The cast reads the int cover id as a weapon id, such as the EquipId that ItemChassis
            // copies from WeaponDataList.
            switch ((EquipmentIds)itemInfo.coverEquipmentIds)
            {
                case EquipmentIds.kEquipmentId_weaponGrenadeGun:
                    spritePrefab = this.transform.Find("bomb_gun").gameObject;
                    break;
                case EquipmentIds.kEquipmentId_weaponShotgunsGun:
                    spritePrefab = this.transform.Find("shotguns_gun").gameObject;
                    break;
                case EquipmentIds.kEquipmentId_ManeuverDart:
                    spritePrefab = this.transform.Find("maneuver_dart").gameObject;
                    break;
                case EquipmentIds.kEquipmentId_BombChicken:
                    spritePrefab = this.transform.Find("bomb_chicken").gameObject;
                    break;
                case EquipmentIds.kEquipmentId_LaserGun:
                    spritePrefab = this.transform.Find("laser_gun").gameObject;
                    break;
                case EquipmentIds.kEquipmentId_ultrasonicGun:
                    spritePrefab = this.transform.Find("ultrasonic_gun").gameObject;
                    break;
                case EquipmentIds.kEquipmentId_FlameGun:
                    spritePrefab = this.transform.Find("flame_gun").gameObject;
                    break;
                case EquipmentIds.kEquipmentId_AirGun:
                    spritePrefab = this.transform.Find("air_gun").gameObject;
                    break;
                case EquipmentIds.kEquipmentId_ResidentEvil:
                    spritePrefab = this.transform.Find("net_gun").gameObject;
                    break;
                default:
                    break;
            }
        }
        else if (itemInfo.equipmentType == EquipmentType.Item)
        {
            // The same id is read as an item id here, matching the ItemId that ItemChassis copies
            // from ItemDataList.
            switch ((ItemIds)itemInfo.coverEquipmentIds)
            {
                case ItemIds.kItemId_TimeBomb:
                    spritePrefab = this.transform.Find("zombie_weapon_2").gameObject;
                    break;
                case ItemIds.kItemId_ConfusionPotion:
                    spritePrefab = this.transform.Find("confusion_potion").gameObject;
                    break;
                case ItemIds.kItemId_GrowBlindPotion:
                    spritePrefab = this.transform.Find("growblind_potion").gameObject;
                    break;
                case ItemIds.kItemId_Portal:
                    spritePrefab = this.transform.Find("portal").gameObject;
                    break;
                case ItemIds.kItemId_WheelJack:
                    spritePrefab = this.transform.Find("wheeljack").gameObject;
                    break;
                case ItemIds.kItemId_IronDrum:
                    spritePrefab = this.transform.Find("irondrum").gameObject;
                    break;
                case ItemIds.kItemId_SoberPotion:
                    spritePrefab = this.transform.Find("sober_potion").gameObject;
                    break;
                case ItemIds.kItemId_FirePotion:
                    spritePrefab = this.transform.Find("fire_potion").gameObject;
                    break;
                case ItemIds.kItemId_AprilFoolGift:
                    spritePrefab = this.transform.Find("aprilfoolgift").gameObject;
                    break;
                case ItemIds.kItemId_SuckBloodPotion:
                    spritePrefab = this.transform.Find("suckblood_potion").gameObject;
                    break;
                case ItemIds.kItemId_GazeOfLaden:
                    spritePrefab = this.transform.Find("gazeofladen").gameObject;
                    break;
                case ItemIds.kItemId_Ultrasonic:
                    spritePrefab = this.transform.Find("ultrasonic").gameObject;
                    break;
                case ItemIds.kItemId_EnemyDetector:
                    spritePrefab = this.transform.Find("enemyDetector").gameObject;
                    break;
                case ItemIds.kItemId_InvisibleCloak:
                    spritePrefab = this.transform.Find("invisiblecloak").gameObject;
                    break;

            }
        }
        spritePrefab.SetActive(true);
        // The chosen sprite is passed as the size source for the base item setup.
        initWithWorld(spritePrefab, new Vector2(1f, 1f), spawnPoint, 0, speedInMPS, 0, 0.95f, 2, true, true, false, 0f);
        this.hasAngleLimit = false;
        this.doNotRotate = true;
        // Rotation is locked and damping removed on the body the base init created.
        this.body.FixedRotation = true;
        this.body.LinearDamping = 0;
        _spawnPoint = FSHelper.TSVector2ToVector2(spawnPoint);

        _stopAtInitialY = stopAtInitialY;



        pickableItemInfo = itemInfo;
        // The GameObject is moved to the spawn point in Unity units, matching the body position.
        ZCUtility.SetPosition(this.gameObject, this._spawnPoint);

        return true;
    }
    public static PickableEquip createWithWorld(Levelinfo.RandomEquipmentInfo itemInfo, ZCVector spawnPoint, ZCVector speedInMPS, bool stopAtInitialY)
    {
        // Loads the prefab from Resources at Bullets/PickableEquip and instantiates a copy.
        PickableEquip asteroid = Resources.Load<PickableEquip>("Bullets/PickableEquip");
        PickableEquip _asteroid = (PickableEquip)GameObject.Instantiate(asteroid);
        _asteroid.initWithWorld(itemInfo, spawnPoint, speedInMPS, stopAtInitialY);
        return _asteroid;
    }

    /// <summary>
    /// The shared flag is cleared first, so a linked spawner can resume its timer.
    /// </summary>
    public override void pickedUp()
    {
        PropsInfo.hasrefersh = false;
        base.pickedUp();
        // UserData is cleared and the body removed from the world before it is dropped, so no more
        // contacts reach this item during the exit animation.
        body.UserData = null;
        SceneSingletonRequireExisting<PhysicWorld>.Instance.World.RemoveBody(this.body);
        this.body = null;
        SceneSingletonRequireExisting<GameLayer>.Instance.pickableUp(PropsInfo, this.Owner);
        
        this.ExplosionParticle.SetActive(true);
        // Scales to zero over 0.3. The sequence runs removeSelf only after the scaling step.
        IEnumerator action = ZCUtility.CreateScaleToAction(this, true, this.transform, 0, 0.3f, EaseType.normal);
        IEnumerator callback = ZCUtility.CreateCallbackAction(this, () => { removeSelf(); });

        IEnumerator sequence = ZCUtility.CreateSequenceAction(this, true, new List<IEnumerator>() { action, callback }, AnimationTags.ACTION_TAG_NO_ANIMATION);
        ZCUtility.StartAction(this, true, sequence, null);
    }
    public void removeSelf()
    {
        // Clears the flag again, since removeSelf can also run on its own.
        PropsInfo.hasrefersh = false;
        if (EventPick!=null)
        {
            EventPick();
        }
        this.gameObject.SetActive(false);
        this.PropsInfo = null;
        this.Owner = null;
        UnityEngine.GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Takes no arguments, so subscribers learn only that a pick happened.
    /// </summary>
    public delegate void onItemPicked();
}
