/*
 * Maps each ObjectType to a prefab name and a Resources path, and hands out pooled instances of
 * those prefabs through ObjectPool. Instance creates a GameObject with the spawner on first access
 * and positions it at (-1000, -1000); the constructor fills the table. GetObjectByType asks the
 * pool by prefab name. If that yields null, it loads the prefab from its path, registers it as a
 * pool default and asks again. Pregenerate asks the pool for five of every entry, Return hands
 * objects back with this transform, and OnDestroy calls the pool's Release.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Table entry pairing a key with its prefab name, which serves as the pool key, and the Resources
/// path the prefab is loaded from.
/// </summary>
public class SpawnebleObject
{
    public ObjectType type;
    public System.Type objectType;
    /// <summary>
    /// GetObjectByType passes this to ObjectPool.Get as the pool key.
    /// </summary>
    public string name;
    /// <summary>
    /// Given to Resources.Load, so it is relative to a Resources folder and has no extension.
    /// </summary>
    public string path;

    public SpawnebleObject(ObjectType type, System.Type objectType, string name, string path)
    {
        this.type = type;
        this.objectType = objectType;
        this.name = name;
        this.path = path;
    }
}

public class ObjectSpawner : MonoBehaviour
{
    /// <summary>
    /// Filled once in the constructor; every lookup and Pregenerate reads from it.
    /// </summary>
    private Dictionary<ObjectType, SpawnebleObject> objectDic;
    private static ObjectSpawner instance = null;

    public static ObjectSpawner Instance
    {
        get
        {
            // A scene without a spawner gets one on first access, on a new GameObject named
            // ObjectSpawner.
            if (instance == null)
            {
                GameObject go = new GameObject("ObjectSpawner");
                instance = go.AddComponent<ObjectSpawner>();
                ZCUtility.SetPosition(instance, -1000, -1000);
            }
            return instance;
        }
    }


    /// <summary>
    /// Unity runs this when AddComponent creates the component, so the table exists before Instance
    /// returns. Dictionary.Add throws on a repeated key, so each ObjectType can be added only once.
    /// </summary>
    public ObjectSpawner() {
      Dictionary<ObjectType, SpawnebleObject> dic = new Dictionary<ObjectType, SpawnebleObject>();
      // E.g. HarpoonBullet is pooled under harpoonBullet and loaded from Bullets/harpoonBullet.
      dic.Add(ObjectType.HarpoonBullet, new SpawnebleObject(ObjectType.HarpoonBullet, typeof(HarpoonBullet), "harpoonBullet", "Bullets/harpoonBullet"));
      dic.Add(ObjectType.GrenadeBullet, new SpawnebleObject(ObjectType.GrenadeBullet, typeof(GrenadeBullet), "grenadeBullet", "Bullets/grenadeBullet"));
      dic.Add(ObjectType.ParticleGround, new SpawnebleObject(ObjectType.ParticleGround, typeof(Box2DParticle), "ParticleGroundSwamp", "Particles/ParticleGroundSwamp"));
      dic.Add(ObjectType.ParticleSmoke, new SpawnebleObject(ObjectType.ParticleSmoke, typeof(Box2DParticle), "ParticleSmoke", "Particles/ParticleSmoke"));
      dic.Add(ObjectType.Explotion, new SpawnebleObject(ObjectType.Explotion, typeof(HitAnimationParticle), "BoomExplosionOrigin", "fx/BoomExplosionOrigin"));
      dic.Add(ObjectType.ShotgunsBullet, new SpawnebleObject(ObjectType.ShotgunsBullet, typeof(ShotgunsBullet), "ShotgunsBullet", "Bullets/ShotgunsBullet"));
      dic.Add(ObjectType.ManeuverDart, new SpawnebleObject(ObjectType.ManeuverDart, typeof(ManeuverDart), "ManeuverDart", "Bullets/ManeuverDart"));
      dic.Add(ObjectType.LaserBullet, new SpawnebleObject(ObjectType.LaserBullet, typeof(LaserBullet), "LaserBullet", "Bullets/LaserBullet"));
      dic.Add(ObjectType.FlameBullet, new SpawnebleObject(ObjectType.FlameBullet, typeof(FlameBullet), "FlameBullet", "Bullets/FlameBullet"));
      dic.Add(ObjectType.UltrasonicBullet, new SpawnebleObject(ObjectType.UltrasonicBullet, typeof(UltrasonicBullet), "UltrasonicBullet", "Bullets/UltrasonicBullet"));
      dic.Add(ObjectType.BombChicken, new SpawnebleObject(ObjectType.BombChicken, typeof(BombChicken), "BombChicken", "Bullets/BombChicken"));
      // Several keys share one component type, as both zombies do, yet keep separate prefabs and
      // pool names.
      dic.Add(ObjectType.Zombie1, new SpawnebleObject(ObjectType.Zombie1, typeof(Zombie), "zombie1_yellow", "Zombies/zombie1_yellow"));
      dic.Add(ObjectType.Zombie5, new SpawnebleObject(ObjectType.Zombie5, typeof(Zombie), "zombie5_white", "Zombies/zombie5_white"));
      dic.Add(ObjectType.GraphicItem, new SpawnebleObject(ObjectType.GraphicItem, typeof(GraphicItem), "GraphicItem", "GameObj/GraphicItem"));
      dic.Add(ObjectType.HitSpark, new SpawnebleObject(ObjectType.HitSpark, typeof(HitAnimationSpark), "HitAnimationSpark", "fx/HitAnimationSpark"));
      dic.Add(ObjectType.HazardHitSpark, new SpawnebleObject(ObjectType.HazardHitSpark, typeof(HitAnimationHazardSpark), "HitAnimationHazardSpark", "fx/HitAnimationHazardSpark"));
      dic.Add(ObjectType.HarpoonGun, new SpawnebleObject(ObjectType.HarpoonGun, typeof(HarpoonGun), "HarpoonGun", "Weapons/HarpoonGun"));
      dic.Add(ObjectType.GrenadeGun, new SpawnebleObject(ObjectType.GrenadeGun, typeof(GrenadeGun), "GrenadeGun", "Weapons/GrenadeGun"));
      dic.Add(ObjectType.ShotGun, new SpawnebleObject(ObjectType.GrenadeGun, typeof(ShotGun), "ShotGun", "Weapons/ShotGun"));
      dic.Add(ObjectType.ManeuverDartLauncher, new SpawnebleObject(ObjectType.ManeuverDartLauncher, typeof(ManeuverDartLauncher), "ManeuverDartLauncher", "Weapons/ManeuverDartLauncher"));
      dic.Add(ObjectType.LaserGun, new SpawnebleObject(ObjectType.LaserGun, typeof(LaserGun), "LaserGun", "Weapons/LaserGun"));
      dic.Add(ObjectType.ResidentEvilLauncher, new SpawnebleObject(ObjectType.ResidentEvilLauncher, typeof(ResidentEvilLauncher), "ResidentEvilLauncher", "Weapons/ResidentEvilLauncher"));
      dic.Add(ObjectType.FlameThrower, new SpawnebleObject(ObjectType.FlameThrower, typeof(LaserGun), "FlameThrower", "Weapons/FlameThrower"));
      dic.Add(ObjectType.HandGrenadeLauncher, new SpawnebleObject(ObjectType.HandGrenadeLauncher, typeof(HandGrenadeLauncher), "HandGrenadeLauncher", "Weapons/HandGrenadeLauncher"));
      dic.Add(ObjectType.FirePotionEffect, new SpawnebleObject(ObjectType.FirePotionEffect, typeof(BindObjectEffect), "FirePotionEffect", "fx/FirePotionEffect"));
      dic.Add(ObjectType.IronDrumEffect, new SpawnebleObject(ObjectType.IronDrumEffect, typeof(IronDrumEffect), "IronDrumEffect", "fx/IronDrumEffect"));
      dic.Add(ObjectType.EnemyDetectorEffect, new SpawnebleObject(ObjectType.EnemyDetectorEffect, typeof(BindObjectEffect), "EnemyDetectorEffect", "fx/EnemyDetectorEffect"));
      dic.Add(ObjectType.LaserAttackedEffect, new SpawnebleObject(ObjectType.LaserAttackedEffect, typeof(LaserAttackedEffect), "LaserAttackedEffect", "fx/LaserAttackedEffect"));
      dic.Add(ObjectType.PortalEffect, new SpawnebleObject(ObjectType.PortalEffect, typeof(BaseEffect), "PortalEffect", "fx/PortalEffect"));
      dic.Add(ObjectType.ConfusionEffect, new SpawnebleObject(ObjectType.ConfusionEffect, typeof(BindObjectEffect), "ConfusionEffect", "fx/ConfusionEffect"));
      dic.Add(ObjectType.GazeOfLadenEffect, new SpawnebleObject(ObjectType.GazeOfLadenEffect, typeof(BindObjectEffect), "GazeOfLadenEffect", "fx/GazeOfLadenEffect"));
      dic.Add(ObjectType.SmokeEffect, new SpawnebleObject(ObjectType.SmokeEffect, typeof(BaseEffect), "SmokeEffect", "fx/SmokeEffect"));
      dic.Add(ObjectType.HazardSwampBat, new SpawnebleObject(ObjectType.HazardSwampBat, typeof(HazardSwampBat), "HazardSwampBat", "levelres/hazard/HazardSwampBat"));
      dic.Add(ObjectType.HazardSwampSnake, new SpawnebleObject(ObjectType.HazardSwampSnake, typeof(HazardSwampSnake), "HazardSwampSnake", "levelres/hazard/HazardSwampSnake"));

      // These entries pool Unity's own ParticleSystem component rather than a game class.
      dic.Add(ObjectType.ParticlePlayerDeathGhost, new SpawnebleObject(ObjectType.ParticlePlayerDeathGhost, typeof(ParticleSystem), "PlayerDeathParticleGhost", "fx/PlayerDeathParticleGhost"));
      dic.Add(ObjectType.ParticlePlayerDeathDust, new SpawnebleObject(ObjectType.ParticlePlayerDeathGhost, typeof(ParticleSystem), "PlayerDeathParticleDust", "fx/PlayerDeathParticleDust"));
      dic.Add(ObjectType.ParticlePlayerDeathSmoke, new SpawnebleObject(ObjectType.ParticlePlayerDeathSmoke, typeof(ParticleSystem), "PlayerDeathParticleSmoke", "fx/PlayerDeathParticleSmoke"));
      dic.Add(ObjectType.MetalSpark, new SpawnebleObject(ObjectType.MetalSpark, typeof(HitAnimationParticle), "ParticleSpark", "fx/ParticleSpark"));
      dic.Add(ObjectType.WoodSplinter, new SpawnebleObject(ObjectType.WoodSplinter, typeof(HitAnimationParticle), "ParticleWoodSplinter", "fx/ParticleWoodSplinter"));
      objectDic = dic;
    }

    /// <summary>
    /// Returns null for a type that is not in the table. On a null result from the pool, the prefab
    /// is registered and the request is retried once. That second result is returned even if it is
    /// still null.
    /// </summary>
    public T GetObjectByType<T>(ObjectType type) where T : Component
    {
        if (objectDic.ContainsKey(type))
        {
            SpawnebleObject s_Object = objectDic[type];
            T ret = ObjectPool.Get<T>(s_Object.name);
            if (ret == null)
            {
                SetDefaultByType(type);
                ret = ObjectPool.Get<T>(s_Object.name);
            }
            return ret;
        }
        return null;
    }

    /// <summary>
    /// Goes straight to the pool by name, with no table lookup and no fallback load.
    /// </summary>
    public T GetObjectByName<T>(string objectName) where T : Component
    {
        T ret = ObjectPool.Get<T>(objectName);
        return ret;
    }

    /// <summary>
    /// Unknown types are ignored; the prefab is loaded from disk again on each call before being
    /// passed to SetDefault.
    /// </summary>
    public void SetDefaultByType(ObjectType type)
    {
        if (!objectDic.ContainsKey(type)) return;

        SpawnebleObject s_Object = objectDic[type];

        Component prefab = Resources.Load<Component>(s_Object.path);
        ObjectPool.SetDefault(prefab);
    }

    /// <summary>
    /// Loads every entry's prefab and asks the pool for 5 instances of each, passing this spawner's
    /// transform.
    /// </summary>
    public void Pregenerate()
    {
        foreach (var item in objectDic)
        {
            SpawnebleObject s_Object = item.Value;
            Component prefab = Resources.Load<Component>(s_Object.path);
            ObjectPool.Pregenerate<Component>(prefab, 5, transform);
        }
    }

    /// <summary>
    /// obj goes by ref, so the pool can change the caller's variable; retain and this transform are
    /// forwarded unchanged.
    /// </summary>
    public void Return<T>(ref T obj, bool retain = true) where T : Component
    {
        ObjectPool.Return(ref obj, retain, transform);
    }

    /// <summary>
    /// Unity calls this when the spawner is destroyed, and the pool's Release runs then.
    /// </summary>
    public void OnDestroy()
    {
        ObjectPool.Release();
    }
}
