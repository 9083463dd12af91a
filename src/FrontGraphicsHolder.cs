/*
 * Keeps the scene's front rendering layer. Init builds three child containers (level objects at
 * local z 0, effects at z -1, UI items at z -2) and a hidden weapon shoot line, and the add
 * methods reparent sprites, pickups, hazards, health bars and jetpack bars into those containers.
 * The hit and effect methods take pooled objects from ObjectSpawner, add them to the effects
 * container with a fixed z, place them with ZCUtility.SetPosition and start their animation, so
 * callers pass only a position and an angle. Awake and Init both store this instance for
 * sharedHolder, and Init replaces any serialized container references, so it must run before any
 * add method.
 */
using System;
using System.Collections.Generic;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using UnityEngine;


public class FrontGraphicsHolder : MonoBehaviour
{
	/// <summary>
	/// Assigned in Init only when the prefab loads; ShowWeaponShootLineWithSpeed and
	/// HideWeaponShootLine call through it without a check.
	/// </summary>
	public  WeaponShootLine weaponShootLine;

	/// <summary>
	/// Set by both Awake and Init, so sharedHolder returns whichever holder ran either of them
	/// last.
	/// </summary>
	private static  FrontGraphicsHolder _sharedHolder = null;
	
	private  World gameWorld;
	
	#region internal class LevelMaterialInfo
	private class LevelMaterialInfo
	{
		private Rect materialPosition = Rect.zero;
	}
	#endregion
	
	/// <summary>
	/// Parent for level objects, created by Init at the holder's origin.
	/// </summary>
	[SerializeField]
	private  GameObject _levelFrontGraphicsBatchNode;
	
	/// <summary>
	/// Parent for hit effects and particles; addBatchNodeItem writes each child's z directly, so z
	/// here works as a draw order.
	/// </summary>
	[SerializeField]
	private  GameObject frontGraphicsBatchNode;

    /// <summary>
    /// Parent for UI items such as health bars, one unit lower in z than the effects container.
    /// </summary>
    [SerializeField]
    private GameObject uiFrontGraphicsBatchNode;
	
	[SerializeField]
	private  GameObject smellRenderTextureSource; // toxic effect
	
	private  List<LevelMaterialInfo>  _levelMaterialInfoArray;
	
	private  bool _leftFootSound;

	#region Initialization
	private void Awake()
	{
		_sharedHolder = this;
	}
	
	public static FrontGraphicsHolder sharedHolder()
	{
		return _sharedHolder;
	}
	
	public void Init()
	{
		_sharedHolder = this; // force shared instance to this
		
		//存放LEVEL 中的物件子节点 比如左右推拉箱子之类
		_levelFrontGraphicsBatchNode = new GameObject("_levelFrontGraphicsBatchNode");
		// Parenting first and then zeroing localPosition pins the container to the holder's
		// origin, wherever the holder sits in the world.
		_levelFrontGraphicsBatchNode.transform.SetParent(gameObject.transform);
		_levelFrontGraphicsBatchNode.transform.localPosition = new Vector3(0,0,0);
        //存放各种FX的物件 比如烟，水花等等
		frontGraphicsBatchNode = new GameObject("frontGraphicsBatchNode");
		frontGraphicsBatchNode.transform.SetParent(gameObject.transform);
		// One unit lower z than the level container; the UI container below is a further unit
		// lower, giving a fixed layer order.
		frontGraphicsBatchNode.transform.localPosition = new Vector3(0,0,-1);
        //存放位置类似血量的货物栏
        uiFrontGraphicsBatchNode = new GameObject("uiFrontGraphicsBatchNode");
        uiFrontGraphicsBatchNode.transform.SetParent(gameObject.transform);
        uiFrontGraphicsBatchNode.transform.localPosition = new Vector3(0, 0, -2);
        
        //这个节点的位置无所谓，点线是别的节点管理器创造出来的
		WeaponShootLine weaponShootLinePrefab = Resources.Load<WeaponShootLine>("fx/WeaponLine");
		// When the prefab can't be loaded, weaponShootLine keeps whatever value it already had.
		if (weaponShootLinePrefab != null)
		{
			weaponShootLine = GameObject.Instantiate(weaponShootLinePrefab);
			weaponShootLine.Init();
			// The line starts inactive and is parented to the holder at the origin.
			weaponShootLine.gameObject.SetActive(false);
			weaponShootLine.transform.parent = transform;
			ZCUtility.SetPosition(weaponShootLine, Vector2.zero);
		}
	}
	#endregion
	
	//Level中各种物件的节点，比如左右推拉箱子
	public  void addLevelBatchNodeItem(GameObject sprite,int zoder)
	{
		// SetParent keeps the world position by default, which changes the local one, so the local
		// position is saved and restored: a sprite at local (3,4,0) ends up at (3,4,0) inside the
		// level container.
		Vector3 batchItemPosition = sprite.transform.localPosition;
		
        sprite.transform.SetParent(_levelFrontGraphicsBatchNode.transform);
		
		sprite.transform.localPosition = batchItemPosition;
	}
	public  void addGraphicItem (GameObject sprite)
	{
		// Same save-and-restore of localPosition as addLevelBatchNodeItem, but into the effects
		// container.
		Vector3 batchItemPosition = sprite.transform.localPosition;
		
		sprite.transform.SetParent(frontGraphicsBatchNode.transform);
		
		sprite.transform.localPosition =batchItemPosition;
	}
	public void addBatchNodeItem(GameObject sprite,int zOrder)
	{
		Vector3 batchItemPosition = sprite.transform.localPosition;
		// The z of the saved local position is replaced by zOrder, e.g. 8 for sparks and the
		// jetpack bar, 10 for particles, smoke and explosions, -1 for hit sparks.
		batchItemPosition.z = zOrder;
        
        sprite.transform.SetParent(frontGraphicsBatchNode.transform);
		sprite.transform.localPosition =batchItemPosition;
		
	}

    public void testaddGraphicItem(Levelinfo.RandomEquipmentInfo itemInfo)
    {
        // The level position is converted to a TrueSync vector before the pickup is created in the
        // physics world.
        PickableEquip pickableEquip = PickableEquip.createWithWorld(itemInfo, FSHelper.Vector2ToTSVector2(itemInfo.Position),new TrueSync.TSVector2(2, 5),true);
        addGraphicItem(pickableEquip.gameObject);
    }
    void Start()
    {
    }
	public  Hazard testadHazardItem(Levelinfo.RandomHazardInfo itemInfo)
	{
       
		Hazard pickableEquip = null;
		// Only Bat and Snake hazard types get a pooled object and an Init at the level position.
		if( itemInfo.type == Levelinfo.HazardTypes.Bat )
		{
			pickableEquip = ObjectSpawner.Instance.GetObjectByType<HazardSwampBat>(ObjectType.HazardSwampBat);
		    pickableEquip.Init(itemInfo.Position);
		}
		else if( itemInfo.type == Levelinfo.HazardTypes.Snake )
		{
			pickableEquip = ObjectSpawner.Instance.GetObjectByType<HazardSwampSnake>(ObjectType.HazardSwampSnake);
            pickableEquip.Init(itemInfo.Position);
		}
        addGraphicItem(pickableEquip.gameObject);
		
		return pickableEquip;

	}

    /// <summary>
    /// Health bars go into the UI container, keeping whatever local position HealthBar.create gave
    /// them.
    /// </summary>
    public HealthBar addHealthBar()
    {
        HealthBar bar = HealthBar.create();
        addUIBatchNodeItem(bar.gameObject);
        return bar;
    }

    public void addUIBatchNodeItem(GameObject sprite, int zOrder = 0)
    {
        Vector3 batchItemPosition = sprite.transform.localPosition;

        sprite.transform.SetParent(uiFrontGraphicsBatchNode.transform);
        
        sprite.transform.localPosition = batchItemPosition;
    }
	//这个方法是子弹和每个Actor的碰撞产生效果的关键
	
	public  void bulletHit (int hitType, Bullet bullet, Vector2 position, float angle,Actor actor = null)
	{
		string soundFile = string.Empty;
		// Degrees become radians with the sign flipped: 90 gives -π/2.
		float angleInRads = -Mathf.Deg2Rad * angle;
		UnityEngine.Vector2 bulletHitPosition = new UnityEngine.Vector2(position.x, position.y);
		bullet.bulletHitPosition = bulletHitPosition;
		
		// Bullets whose type is the enum's default value are made pickable and run BulletHit
		// before any effect is chosen.
		if ( bullet.bulletType == default(EquipmentIds) )
		{
			bullet.canBePickedUp = true;
			bullet.BulletHit();
		}

		// hitType 0 picks an effect from the bullet's last hit material, 1 and 2 only set a sound
		// file name, 3 always adds sparkles, and 4 and other values add nothing.
		switch (hitType) {
		case 0:
			if (bullet.lastHitMaterial == LevelMaterialTypes.Rock || bullet.lastHitMaterial == LevelMaterialTypes.Metal)
			{
				addSparklesAtPosition(position,angle);
			}
			else if (bullet.lastHitMaterial == LevelMaterialTypes.Wood)
			{
				addWoodSplintersAtPosition(position,angle);
			}
			else if (bullet.lastHitMaterial == LevelMaterialTypes.Ground)
			{
				// The splash is pushed 8 units along the flipped angle: for angle 0 it is at (x+8,
				// y), for angle 90 at (x, y-8).
				AddGroundSplashAtPosition(new UnityEngine.Vector2(position.x + Mathf.Cos(angleInRads)* 8,position.y + Mathf.Sin(angleInRads) * 8),angleInRads);
			}
			break;
		case 2:
			soundFile = "bullet_hit.mp3";
			break;
		case 1:
			soundFile = "bullet_hit.mp3";
			break;
		case 3:
			addSparklesAtPosition(position,angleInRads);
			break;
		case 4:
			break;
		default:
			break;
		}
		// Every bullet type except the Tesla gun runs BulletHit after the effect.
		if( bullet.bulletType != EquipmentIds.kEquipmentId_weaponTeslaGun )
		{
			bullet.BulletHit();
		}
		
	}

    public void AddHitSparkAtPosition(Vector2 position, Humanoid owner)
    {
        var hitSpark = ObjectSpawner.Instance.GetObjectByType<HitAnimationSpark>(ObjectType.HitSpark);

        // Hit sparks sit at z -1 in the effects container and are linked to the humanoid passed as
        // owner.
        addBatchNodeItem(hitSpark.gameObject, -1);
        hitSpark.SetLinkedActor(owner);
        
        ZCUtility.SetPosition(hitSpark, position);
        
        hitSpark.PlayHitAnimation();
    }

    public void AddHazardHitSparkAtPosition(Vector2 position)
    {
        var hitSpark = ObjectSpawner.Instance.GetObjectByType<HitAnimationHazardSpark>(ObjectType.HazardHitSpark);

        addBatchNodeItem(hitSpark.gameObject, -1);
        
        ZCUtility.SetPosition(hitSpark, position);
        
        hitSpark.PlayHitAnimation();
    }
    #region fx method
    /// <summary>
    /// Sparks sit at z 8; only the z rotation is set, to angleInDegrees, and the x and y rotation
    /// are kept.
    /// </summary>
    public  void addSparklesAtPosition(Vector2 position,float angleInDegrees)
	{
		HitAnimationParticle effect = ObjectSpawner.Instance.GetObjectByType<HitAnimationParticle>(ObjectType.MetalSpark);
		addBatchNodeItem(effect.gameObject,8);
		
		ZCUtility.SetPosition(effect, position);
		effect.transform.localEulerAngles = new Vector3(effect.transform.localEulerAngles.x,effect.transform.localEulerAngles.y,angleInDegrees);
		effect.PlayHitAnimation();
        
	}

	public  void addWoodSplintersAtPosition(Vector2 position,float angleInDegrees)
	{
		HitAnimationParticle effect = ObjectSpawner.Instance.GetObjectByType<HitAnimationParticle>(ObjectType.WoodSplinter);
		addBatchNodeItem(effect.gameObject,8);
		
		ZCUtility.SetPosition(effect, position);
		effect.transform.localEulerAngles = new Vector3(effect.transform.localEulerAngles.x, effect.transform.localEulerAngles.y, angleInDegrees);
		effect.PlayHitAnimation();
	}
	
	public  void AddGroundSplashAtPosition(Vector2 position, float angleInRads)
	{
		// Plain ground hits use the smaller, slower burst.
		AddGroundSplashAtPosition(position, angleInRads, false);
	}
	
	/// <summary>
	/// Spawns 8 pooled ground particles, or 12 for explosions. Each one leaves along angleInRads
	/// plus a random deviation of up to ±0.6 rad at a speed of 1 to 5, or 6 to 14 for explosions.
	/// For example, angle 0, deviation 0.3 and speed 3 give a velocity of about (2.87, 0.89), with
	/// a constant (0, -0.2) second vector passed as well.
	/// </summary>
	public  void AddGroundSplashAtPosition(Vector2 position, float angleInRads, bool fromExplosion)
	{
		ParticleTypes groundParticleType = ParticleTypes.kParticleTypeGround;
		bool reorder = false;
		
		Box2DParticle particle;
		
		int numberOfParticle = 8;
		
		if(fromExplosion)
		{
			numberOfParticle = 12;
		}
		
		for (int i = 0; i < numberOfParticle; ++i)
		{
			float deviationAngle = UnityEngine.Random.Range(-1f, 1.0f) * 0.6f;
			float deviationSpeed = 1.0f + UnityEngine.Random.Range(0f, 1.0f) * 4f;
			
			if(fromExplosion)
			{
				deviationSpeed = 6 + UnityEngine.Random.Range(0f, 1.0f) * 8f;
			}
			
			particle = ObjectSpawner.Instance.GetObjectByType<Box2DParticle>(ObjectType.ParticleGround);
			particle.InitWithWorld(position, new UnityEngine.Vector2(UnityEngine.Mathf.Cos(angleInRads + deviationAngle) * deviationSpeed, UnityEngine.Mathf.Sin(angleInRads + deviationAngle) * deviationSpeed),
			                                 new UnityEngine.Vector2(0, -0.2f), 0.2f + UnityEngine.Random.Range(0f, 1.0f) * 1f, 0.95f, 0f);
			
			addBatchNodeItem(particle.gameObject,10);
		}
	}

	/// <summary>
	/// The smoke is positioned and started before it is reparented, and addBatchNodeItem then sets
	/// its z to 10.
	/// </summary>
	public void addSmokeGraphicsWithPosition(Vector2 position)
    {
        BaseEffect effect = ObjectSpawner.Instance.GetObjectByType<BaseEffect> (ObjectType.SmokeEffect);

        ZCUtility.SetPosition(effect, position);
        effect.StartEffect();
        addBatchNodeItem(effect.gameObject,10);
    }
	
	
	public  void ShowWeaponShootLineWithSpeed ( Vector2 speed, Vector2 startPoint, float gravity, float  speedStep, float speedDecreaseRatioX, float speedDecreaseRatioY,float ghostLineOffsetY)
	{		
		// Forwards all trajectory parameters unchanged to the shoot line created in Init.
		this.weaponShootLine.DrawWeaponLineWithSpeed(speed, startPoint, gravity, speedStep, speedDecreaseRatioX, speedDecreaseRatioY, ghostLineOffsetY);
	}
	
	public void HideWeaponShootLine()
	{
		this.weaponShootLine.HideWeaponLine();
	}
	
	
	/// <summary>
	/// Loads and instantiates a new bar on every call, puts it at z 8 in the effects container and
	/// links bar and player both ways.
	/// </summary>
	public  void AddJetpackBar(Player targetPlayer)
	{
	    JetpackBarController jetpackBarPrefab = Resources.Load<JetpackBarController>("GameUI/jetpackBar");

		JetpackBarController jetpackBar = GameObject.Instantiate<JetpackBarController>(jetpackBarPrefab);
	    addBatchNodeItem(jetpackBar.gameObject,8);
	    targetPlayer.jetpackBarController = jetpackBar;
	    jetpackBar.SetPlayer(targetPlayer);
	}
	#endregion
}
