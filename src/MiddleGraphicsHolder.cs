/*
 * Keeps one shared holder that parents spawned bullets and hazards under a single child node, each
 * at a fixed depth. Awake and Init both set the static reference that sharedHolder returns. Init
 * must run before addBatchNodeItem, because it creates the node that items are parented to.
 * shootBulletType and AddHazardItem each take a pooled object from ObjectSpawner, place it under
 * that node through addBatchNodeItem and initialise it.
 */
using UnityEngine;
using TrueSync;

public class MiddleGraphicsHolder : MonoBehaviour {
	[SerializeField] private GameObject middleGraphicsBatchNode;
	public GameObject ropeContainer;

	/// <summary>
	/// Holds whichever instance last ran Awake or Init, so with several holders in a scene the
	/// latest one wins.
	/// </summary>
	private static MiddleGraphicsHolder _sharedHolder = null;
	
	// Use this for initialization
	void Start () {
	}

	void Awake(){
		_sharedHolder = this;
	}

	public static MiddleGraphicsHolder sharedHolder()
	{
		return _sharedHolder;
	}

	/// <summary>
	/// Each call creates a fresh node. After a second call, the earlier node stays under this
	/// transform but later items go to the new one.
	/// </summary>
	public void Init(){
		_sharedHolder = this;
		middleGraphicsBatchNode = new GameObject("middleGraphicsBatchNode");
		middleGraphicsBatchNode.transform.SetParent(transform);		
	}

	/// <summary>
	/// Maps an equipment id to a pooled projectile, puts it at depth 6 and only then calls Init, so
	/// Init sees the object already under the batch node. Any id without a case returns null, so
	/// callers must check the result.
	/// </summary>
	public Bullet shootBulletType(EquipmentIds bulletType, FP chargeRatio, TSVector2 point, FP angleInRads, HumanoidWithGun shooter, FarseerPhysics.Dynamics.World gameWorld, bool levelHasWater, float waterLevel){
		switch (bulletType) {
			case EquipmentIds.kEquipmentId_weaponHarpoonGunV1:
				ShotgunsBullet harpoonBullet = ObjectSpawner.Instance.GetObjectByType<ShotgunsBullet>(ObjectType.ShotgunsBullet);
				addBatchNodeItem(harpoonBullet.gameObject, 6);
				harpoonBullet.Init(point, angleInRads, chargeRatio, shooter);
				return harpoonBullet;
			case EquipmentIds.kEquipmentId_weaponGrenadeGun:
				GrenadeBullet grenadeBullet = ObjectSpawner.Instance.GetObjectByType<GrenadeBullet>(ObjectType.GrenadeBullet);
				addBatchNodeItem(grenadeBullet.gameObject, 6);
				grenadeBullet.Init(point, angleInRads, chargeRatio, shooter);
				return grenadeBullet;
			case EquipmentIds.kEquipmentId_weaponShotgunsGun:
				ShotgunsBullet shutgunBullet = ObjectSpawner.Instance.GetObjectByType<ShotgunsBullet>(ObjectType.ShotgunsBullet);
				addBatchNodeItem(shutgunBullet.gameObject, 6);
				shutgunBullet.Init(point, angleInRads, chargeRatio, shooter);
				return shutgunBullet;
			case EquipmentIds.kEquipmentId_ManeuverDart:
				ManeuverDart maneuverDart = ObjectSpawner.Instance.GetObjectByType<ManeuverDart>(ObjectType.ManeuverDart);
				addBatchNodeItem(maneuverDart.gameObject, 6);
				maneuverDart.Init(point, angleInRads, chargeRatio, shooter);
				return maneuverDart;
			case EquipmentIds.kEquipmentId_BombChicken:
				BombChicken bombChicken = ObjectSpawner.Instance.GetObjectByType<BombChicken>(ObjectType.BombChicken);
				addBatchNodeItem(bombChicken.gameObject, 6);
				bombChicken.Init(point, angleInRads, chargeRatio, shooter);
				return bombChicken;
			case EquipmentIds.kEquipmentId_LaserGun:
				LaserBullet laserBullet = ObjectSpawner.Instance.GetObjectByType<LaserBullet>(ObjectType.LaserBullet);
				addBatchNodeItem(laserBullet.gameObject, 6);
				laserBullet.Init(point, angleInRads, chargeRatio, shooter);
				return laserBullet;
			case EquipmentIds.kEquipmentId_ultrasonicGun:
				UltrasonicBullet ultrasonicBullet = ObjectSpawner.Instance.GetObjectByType<UltrasonicBullet>(ObjectType.UltrasonicBullet);
				addBatchNodeItem(ultrasonicBullet.gameObject, 6);
				ultrasonicBullet.Init(point, angleInRads, chargeRatio, shooter);
				return ultrasonicBullet;
			case EquipmentIds.kEquipmentId_FlameGun:
				FlameBullet flameBullet = ObjectSpawner.Instance.GetObjectByType<FlameBullet>(ObjectType.FlameBullet);
				addBatchNodeItem(flameBullet.gameObject, 6);
				flameBullet.Init(point, angleInRads, chargeRatio, shooter);
				return flameBullet;
			case EquipmentIds.kEquipmentId_AirGun:
				AirBullet airBullet = ObjectSpawner.Instance.GetObjectByType<AirBullet>(ObjectType.AirBullet);
				addBatchNodeItem(airBullet.gameObject, 6);
				airBullet.Init(point, angleInRads, chargeRatio, shooter);
				return airBullet;
		}
		return null;
	}
	
	/// <summary>
	/// itemInfo.type must be Bat or Snake, because hazard is dereferenced after the branches.
	/// </summary>
	public Hazard AddHazardItem(Levelinfo.RandomHazardInfo itemInfo){
		Hazard hazard = null;		
		if (itemInfo.type == Levelinfo.HazardTypes.Bat)
		{
			hazard = ObjectSpawner.Instance.GetObjectByType<HazardSwampBat>(ObjectType.HazardSwampBat);
			hazard.Init(itemInfo.Position);
		}
		else if (itemInfo.type == Levelinfo.HazardTypes.Snake)
		{
			hazard = ObjectSpawner.Instance.GetObjectByType<HazardSwampSnake>(ObjectType.HazardSwampSnake);
			hazard.Init(itemInfo.Position);
		}

		// Hazards sit at depth 0, behind bullets at depth 6, and their scale is reset to 1 because
		// pooled objects may come back with another scale.
		addBatchNodeItem(hazard.gameObject, 0);
		ZCUtility.SetScale(hazard.gameObject, 1);
		return hazard;
	}
	
	/// <summary>
	/// Unity's one-argument SetParent keeps the world position and recomputes the local one. The
	/// code therefore reapplies the local x and y saved beforehand and replaces only z. For
	/// example, local (3, 4, 1) becomes (3, 4, z) under the batch node.
	/// </summary>
	public void addBatchNodeItem(GameObject sprite, int z){
		Vector3 position = sprite.transform.localPosition;
		sprite.transform.SetParent(middleGraphicsBatchNode.transform);
		sprite.transform.localPosition = new Vector3(position.x, position.y, z);
	}
}
