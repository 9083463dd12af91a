/*
 * Builds and runs one level. createGameScene instantiates the level prefab picked from StaticData
 * by map index. LoadLeveInfo builds the physics level, box parts, haystack areas, scenery and
 * random pickups, and creates the hazard and explosion lists. update spawns hazards on a countdown
 * and plays the explosion animations queued since the last call. Explosions damage players in
 * range that a ray cast shows are not shielded by level geometry, and damage live hazards in range
 * without a ray check. LoadLeveInfo must run before update or AddExplosionAtPosition, because it
 * creates the lists they use.
 */
using FarseerPhysics;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics;
using UnityEngine;
using System.Collections.Generic;
using TrueSync;
using ProtoBuf;

public class GameLayer : SceneSingletonRequireExisting<GameLayer>,ISelectorProtocol
{
	
	[SerializeField]
	private   GameObject middleGraphicsNode;
	[SerializeField]
	private   GameObject frontGraphicsNode;
	[SerializeField]
	private   GameObject leveNode;
	
	[SerializeField]
	public Levelinfo levelinfo;
	
	/// <summary>序列化赋值</summary>
	[SerializeField]
	private CatchLevel level;
	[SerializeField]
	private MiddleGraphicsHolder middleGraphicsHolder;
	[SerializeField]
	private FrontGraphicsHolder frontGraphicsHolder;
	[HideInInspector]
	public Controls _controls;

	//存放Level 中的物体 像箱子，关卡文件有的那些东西
	public Levelinfo LevelInfo
    {
        get { return levelinfo; }
    }

    public CatchLevel Level
    {
        get { return level; }
    }

    /// <summary>
    /// Explosion positions in pixels, queued by AddExplosionAtPosition and drained in update.
    /// </summary>
    private List<UnityEngine.Vector2> explosions;
	/// <summary>
	/// Count of hazards spawned and not yet removed; UpdateHazardNumber stops spawning at 5.
	/// </summary>
	private   int HazardNumber;
	/// <summary>
	/// Starts at zero, so the first update that may spawn does so at once; after each spawn it is
	/// reset to 600.
	/// </summary>
	private   int HazardRefreshCountdown;
	private   List< Hazard > HazardList;
	
    public static GameLayer createGameScene(int index)
    {
        WorldThemes mapTheme = StaticData.Instance.MapDataList[index].Themes;
        string mapLevelString = StaticData.Instance.MapDataList[index].levelNumber;
        string levelPath = null;
        // Only the Swamp theme builds a resource path.
        switch (mapTheme)
        {
            case WorldThemes.Swamp:
                levelPath = string.Format("levelres/swamp/{0}", mapLevelString);
                break;

        }
        GameObject loadObject = (GameObject)Resources.Load(levelPath);
        GameObject gameLayerInstance = Instantiate(loadObject);
        GameLayer gameLayer = gameLayerInstance.GetComponent<GameLayer>();
        return gameLayer;
    }

        
    

    public Levelinfo LoadLeveInfo()
    {
//      处理箱子集 遍历levelinfo.ElementInforList把每个箱子加入到levelBoxSprite中创造出来
	    level.createWithWorld(PhysicWorld.Instance.World,middleGraphicsNode,levelinfo);
	    //循环加入每一个元素
	    for (int i = 0; i < levelinfo.ElementInforList.Count; i++)
	    {
	        addBoxTiem(levelinfo.ElementInforList[i]);
	    }
		
		level.CreateHaystackActionArea();
		
		level.CreateBoxSceneryItem();
		
	    for (int j = 0; j < levelinfo.randomPropsList.Count; j++)
	    {
	        Levelinfo.RandomEquipmentInfo cache = levelinfo.randomPropsList[j];
	        // PId is 1-based, so 3 becomes index 2; a PId of 0 or less is clamped to index 0.
	        int id = cache.PId;//PId从1开始
	        --id; // 1 -> 0
	        if(id < 0)
	        {
	        	id = 0;
	        }
	        cache.refreshData = StaticData.Instance.RefreshDataList[id];
			ItemChassis equipment = ItemChassis.createWithWorld(cache, FSHelper.Vector2ToTSVector2(cache.Position), new TrueSync.TSVector2(2, 5), true);
	        frontGraphicsHolder.addGraphicItem(equipment.gameObject);
	        // The chassis is stored back on the info so later code can reach the spawned object.
	        cache.Chassis = equipment;
	    }
	    
	    HazardList = new List<Hazard>();
	    explosions = new List<UnityEngine.Vector2>();

        return levelinfo;
    }

    public void addBoxTiem(Levelinfo.ElementInfo levelElementinfo)
    {
        level.addLevelBoxParts(levelElementinfo);
    }

    private void OnEnable()
    {
        // Registers this component with the Scheduler only while it is enabled.
        Singleton<Scheduler>.Instance.Schedule(this);
    }

    private void OnDisable()
    {
        Singleton<Scheduler>.Instance.Unschedule(this);
    }

    public void levelAreasUpdete(Player actor)
    {
        level.levelAreasUpdete(actor);
    }

	public List<Levelinfo.RandomEquipmentInfo> getPickableList()
	{
		return levelinfo.randomPropsList;
	}
    /// <summary>
    /// 主要是你拿到那些东西，比如子弹，药品
    /// </summary>
	public void pickableUp(Levelinfo.RandomEquipmentInfo elememt, Player onplayer)
	{
        // Weapons switch the weapon with the picked count and show indicator 0; items set the
        // thrown count, switch the throwable and show indicator 1. The on-screen controls are
        // updated only for the local player.
        switch (elememt.equipmentType)
        {
            case EquipmentType.Weapon:
                // Local switch to new weapon
                onplayer.weaponControl.SwitchToWeapon((EquipmentIds)elememt.coverEquipmentIds, elememt.Number);
                onplayer.ShowItemIndicatorAnimation(0, elememt.coverEquipmentIds);
                //use remote call instead here because always trigger after Pick method
                onplayer.Control.SwitchToWeapon();
                onplayer.SwitchToWeapon();
                
                if (onplayer.IsMyself)
                {
                    _controls.switchToWeapon((EquipmentIds)elememt.coverEquipmentIds);
                }
                break;
            case EquipmentType.Item:
                // Local switch ammo to new ammo-type
				onplayer.equipControl.ThrownNumber = elememt.Number;
				onplayer.equipControl.switchToWeapon((ItemIds)elememt.coverEquipmentIds);
				//refresh the quick throw button in the quickbar
				if(onplayer.IsMyself)
					_controls.switchToEquip((ItemIds)elememt.coverEquipmentIds);
                onplayer.ShowItemIndicatorAnimation(1, elememt.coverEquipmentIds);
                break;
        }
        //這是面部表情显示
        onplayer.MakeFace(FaceTypes.kFaceType_GetWeaponOrItem);
	}
	
	/// <summary>
	/// Returns true when no LevelBodyData body blocks the ray, or when one is hit within the first
	/// 0.1% of its length. Other bodies return 1 so the cast goes past them. A level hit records
	/// its fraction and clips the ray to it, so m_fraction ends up as the nearest level hit, or
	/// stays -1 when there is none. Identical endpoints return false.
	/// </summary>
	private bool SendExplosionRayCastFromPosition(TrueSync.TSVector2 position1, TrueSync.TSVector2 position2)
	{
		if( position1.Equals(position2))
		{
			return false;
		}

		FP m_fraction = -1f;
		
        PhysicWorld.Instance.World.RayCast((fixture,point,norma,fraction) =>
       {
           Body body = fixture.Body;

           if (body.UserData != null)
           {
               if (body.UserData is LevelBodyData)
               {

               }
               else
               {
                   return FP.One;
               }
           }
           else
           {
               return FP.One;
           }
           m_fraction = fraction;
           return fraction;
       }, position1, position2);

		if(m_fraction < FP.EN3 )
		{
					return true;
		}

		return false;
	}

	
	public void AddExplosionAtPosition (TrueSync.TSVector2 position,Player bdOwener,int damage,FP explosionRange)
	{
		var actorList = SceneSingletonRequireExisting<ActorManager>.Instance.GetAllPlayers();
		
		// The range is in pixels, so it is squared and divided twice by the pixel-to-meter ratio
		// to compare with squared physics distances; with a ratio R, a range of 100 covers players
		// within (100/R)² squared units.
		FP compareRadius = explosionRange.Square() / ZCPhysicHelper.PTM_RATIO_FP / ZCPhysicHelper.PTM_RATIO_FP;
		
		for (int i = 0; i < actorList.Count; i++)
		{
			var distance = TSVector2.DistanceSquared(actorList[i].Body.Position, position);
			
			if (distance <= compareRadius)
			{
				var actor = actorList[i] as Player;
			
				// The ray starts 10 pixels above the blast and aims 10 pixels above the player; if
				// that is blocked, a second ray aims 60 pixels above the player.
				TrueSync.TSVector2 position1 = position + TSVector2.up * ((FP)10f / ZCPhysicHelper.PTM_RATIO_FP);
				bool isExplosionOnActor = SendExplosionRayCastFromPosition(position1, actor.Body.Position+ new TrueSync.TSVector2(TrueSync.FP.Zero, (FP)10f / ZCPhysicHelper.PTM_RATIO_FP));
				
				if (!isExplosionOnActor)
				{
					isExplosionOnActor = SendExplosionRayCastFromPosition(position1, actor.Body.Position + new TrueSync.TSVector2(TrueSync.FP.Zero, (FP)60f / ZCPhysicHelper.PTM_RATIO_FP));
				}
				
				if (isExplosionOnActor)
				{

					// ExplosionTest runs even for the owner; only DamageDone is skipped for them,
					// with the direction flag true when the blast is left of the player.
					actor.ExplosionTest(position);
					// Attacker is not damaged
					if (actor != bdOwener)
					{
						actor.DamageDone(bdOwener, damage,position.X < actor.Body.Position.X, GetHitType.Normal);
					}
				}
			}
		}
		
		// Hazards get no ray check; any live one within the squared range takes the damage.
		foreach( var hazard in HazardList )
		{
			if ( hazard.Alive )
			{
				var distance = TSVector2.DistanceSquared(hazard.body.Position, position);
				
				if (distance <= compareRadius)
				{
					hazard.DamageDone(bdOwener, damage);
				}
			}
		}
	}
	
	/// <summary>
	/// Only dynamite deals damage; both kinds queue an animation at the pixel position for the next
	/// update.
	/// </summary>
	public void AddExplosionAtPosition(TrueSync.TSVector2 position,bool isDynamiteExplosion,Player bdOwener,int damage,FP explosionRange)
	{
		if (isDynamiteExplosion)
		{
			AddExplosionAtPosition(position,bdOwener,damage,explosionRange);
		}
		else 
		{


        }
		
		explosions.Add(ZCPhysicHelper.toPixels(position));
	}
	
    private void UpdateHazardNumber()
    {
		
		// No spawn once 5 hazards are out or when no hazard infos are left to draw from.
		if( HazardNumber >= 5 || levelinfo.randomHazardList.Count == 0)
		{
			return;
		}
		
		HazardRefreshCountdown -= FPSManager.sharedManager.LFPSRatioTS;
		if (HazardRefreshCountdown <= 0 )
		{
			// A random info is moved from the level's list onto the new hazard, so two live
			// hazards never share one.
			int index = PelvoNia.VKRandom.Range(0,levelinfo.randomHazardList.Count);
			var newHazard = middleGraphicsHolder.AddHazardItem(levelinfo.randomHazardList[index]);
			newHazard.HazardInfo = levelinfo.randomHazardList[index];
			this.HazardList.Add(newHazard);
			levelinfo.randomHazardList.RemoveAt(index);
			HazardRefreshCountdown =600;
			HazardNumber++;
		}
		
		
	}
	
	public void RemoveOneHazard(Hazard remove)
	{
		// The info goes back into the pool so UpdateHazardNumber can spawn it again, and the live
		// count drops.
		levelinfo.randomHazardList.Add(remove.HazardInfo);
		remove.HazardInfo = null;
		HazardList.Remove(remove);
		HazardNumber--;
	}

	public void update(float dt)
	{
		UpdateHazardNumber();
		
		if ( explosions.Count > 0)
		{
			// Each queued position gets a pooled explosion animation at z 10 in the front effects
			// container; the queue is then emptied so each plays once.
			for (int i = 0; i < explosions.Count; ++i)
			{
				var animation = ObjectSpawner.Instance.GetObjectByType<HitAnimationParticle>(ObjectType.Explotion);
				FrontGraphicsHolder.sharedHolder().addBatchNodeItem(animation.gameObject,10);
				
				ZCUtility.SetPosition(animation, explosions[i]);
				animation.PlayHitAnimation();
			}
			explosions.Clear ();
		}
	}

	
	public List< Hazard> GetAllHazards()
	{
		return this.HazardList;
	}
	
}
