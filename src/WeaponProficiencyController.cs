/*
 * Tracks weapon proficiency and the abilities tied to each proficiency tier. The static
 * CreateAbilities builds, once per process, a shared table from weapon id to a 0-based level and
 * then to ability instances, taken from the static settings. Each instance, in Init, creates one
 * per-weapon controller for every weapon in the room's ability map for a player. For the local
 * player (isSelf), Init also loads save data and derives each starting tier from saved
 * proficiency. IncreaseWeaponProficiency, CheckProficiencyUpgrade and
 * UpgradeWeaponAbilityWithWeaponIdAndAbilityIndex all index weaponSaveData, which is filled only
 * when isSelf is true, so they need such an instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponProficiencyController  {
    /// <summary>
    /// The last threshold, 100, also serves as the proficiency cap in IncreaseWeaponProficiency.
    /// </summary>
    protected short[] proficiencyLevelLines = new short[4] {0, 10, 50, 100};//熟练度分级的下限值

    /// <summary>
    /// Starts empty and is replaced by the save data only for the local player.
    /// </summary>
    protected Dictionary<short, SaveDataWeaponData> weaponSaveData = new Dictionary<short, SaveDataWeaponData>();

    protected Dictionary<short, WeaponProficiencyControllerForEachWeapon> weaponProficiencyAbilitys = new Dictionary<short, WeaponProficiencyControllerForEachWeapon>();

    /// <summary>
    /// Once set, CreateAbilities returns immediately, so settings are read into the table only once
    /// for all instances.
    /// </summary>
    private static bool initialed = false;

    /// <summary>
    /// The outer key is the weapon id, the inner key is the settings' proficiency level minus one,
    /// and each list keeps the settings' order.
    /// </summary>
    public static Dictionary<short, Dictionary<short, List<WeaponAbility>>> weaponAbilityList = new Dictionary<short, Dictionary<short, List<WeaponAbility>>>();

    public WeaponProficiencyController(uint playerId, bool isSelf = false)
    {
        Init(playerId,isSelf);
    }

    public static void CreateAbilities()
    {
        if(initialed){return;}

        List<WeaponAbilitySettingData> tempList = StaticData.GetWeaponAbilitySettings();
        weaponAbilityList.Clear();

        for(int i = 0;i < tempList.Count; i++)
        {
            WeaponAbilitySettingData tempData = tempList[i];
            
            short weaponId = (short)tempData.weaponId;
            if(!weaponAbilityList.ContainsKey(weaponId))
            {
                weaponAbilityList.Add(weaponId, new Dictionary<short, List<WeaponAbility>>());
            }
            
            
            Dictionary<short, List<WeaponAbility>> tempabilityList = weaponAbilityList[weaponId];

            // Settings levels are 1-based and stored 0-based, so level 1 becomes key 0.
            short tempLevel = (short)(tempData.proficiencyLevel - 1);

            // The level list is created before the type switch, so a NoAbility or unknown entry
            // still leaves an empty list for its level.
            if(!tempabilityList.ContainsKey(tempLevel))
            {
                tempabilityList.Add(tempLevel, new List<WeaponAbility>());
            }
            
            // Each ability type maps to its own class, built from maxLevel and the three
            // parameters. Its position in the list is the index that
            // GetWeaponAbilityWithWeaponIdAndAbilityIndex later uses.
            switch(tempData.type)
            {
                case WeaponAbilityType.AddBullet:
                    tempabilityList[tempLevel].Add(new AddBulletAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.AddBulletCountInOnShot:
                    tempabilityList[tempLevel].Add(new AddBulletCountInOneShotAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.AddBulletDamage:
                    tempabilityList[tempLevel].Add(new AddBulletDamageAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.AddBulletLifeTime:
                    tempabilityList[tempLevel].Add(new AddBulletLifeTimeAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.AddBulletShapeSize:
                    tempabilityList[tempLevel].Add(new AddBulletShapeSizeAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.AddBulletVelocity:
                    tempabilityList[tempLevel].Add(new AddBulletVelocityAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.AddExplosionRange:
                    tempabilityList[tempLevel].Add(new AddExplosionRangeAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.BackShootWhenBulletSpawned:
                    tempabilityList[tempLevel].Add(new BackShootWhenBulletSpawnedAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.BlindWhenBulletHit:
                    tempabilityList[tempLevel].Add(new BlindWhenBulletHitAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.ChangeBulletCategory:
                    tempabilityList[tempLevel].Add(new ChangeBulletCategoryAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.DoubleShot:
                    tempabilityList[tempLevel].Add(new DoubleShotAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.GetBarrelWhenGunShot:
                    tempabilityList[tempLevel].Add(new GetBarrelWhenGunShotAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.ReduceChargeTime:
                    tempabilityList[tempLevel].Add(new ReduceChargeTimeAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.ReduceWeaponReloadTime:
                    tempabilityList[tempLevel].Add(new ReduceWeaponReloadTimeAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.SlowDownWhenBulletHit:
                    tempabilityList[tempLevel].Add(new SlowDownWhenBulletHitAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.ResidentEvilAddHealthWhenHitPlayer:
                    tempabilityList[tempLevel].Add(new ResidentEvilAddHealthWhenHitPlayerAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.ResidentEvilAddDamage:
                    tempabilityList[tempLevel].Add(new ResidentEvilAddDamageAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.ResidentEvilAddHitPoint:
                    tempabilityList[tempLevel].Add(new ResidentEvilAddHitPointAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.ResidentEvilAddLifeTime:
                    tempabilityList[tempLevel].Add(new ResidentEvilAddLifeTimeAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.ResidentEvilAddVelocity:
                    tempabilityList[tempLevel].Add(new ResidentEvilAddVelocityAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.ResidentEvilIncreaseStateWhenKillPlayer:
                    tempabilityList[tempLevel].Add(new ResidentEvilIncreaseStateWhenKillPlayerAbility(tempData.maxLevel,tempData.parameters1,tempData.parameters2,tempData.parameters3));
                    break;
                case WeaponAbilityType.NoAbility:
                    break;
                default:
                    break;
            }
        }

        // Set only after the whole loop, so if an exception occurs partway through, a later call
        // clears the table and rebuilds it.
        initialed = true;
    }

    protected void Init(uint playerId, bool isSelf = false)
    {
        

        List<WeaponAbilitySettingData> tempList = StaticData.GetWeaponAbilitySettings();

        if(isSelf){
            // Every weapon id in the room's map must have an entry here, or the lookup below
            // throws KeyNotFoundException.
            weaponSaveData = GameSaveData.Instance.GetWeaponDatas();
        }

        // Its inner dictionary is passed through to the per-weapon controller, and the inner
        // dictionary's count is passed as well.
        Dictionary<short, Dictionary<short, List<short>>> weaponAbilityMap = Singleton<RoomManager>.Instance.GetPlayerWeaponAbilityDataByPlayerId(playerId);
        
        foreach(KeyValuePair<short, Dictionary<short, List<short>>> tempKV in weaponAbilityMap)
        {
            WeaponProficiencyControllerForEachWeapon tempController = new WeaponProficiencyControllerForEachWeapon(EquipmentIds.kEquipmentId_noWeapon, 0, 0, new Dictionary<short, List<short>>());
            // Players other than the local one start at the top tier, index 3.
            short level = (short)(proficiencyLevelLines.Length - 1);
            if(isSelf){
                short weaponProficiency = weaponSaveData[tempKV.Key].weaponProficiency;
                // Finds the first threshold above the saved proficiency and takes the tier below
                // it. Proficiency 30 passes 10 but not 50, giving tier 1. At 100 or more no
                // threshold is higher, so the tier stays 3.
                for(short i = 1; i < proficiencyLevelLines.Length ; i++){
                    if(proficiencyLevelLines[i] > weaponProficiency){
                        level = (short)(i - 1);
                        break;
                    }
                }
            }
            tempController = new WeaponProficiencyControllerForEachWeapon((EquipmentIds)tempKV.Key, (short)tempKV.Value.Count, level, tempKV.Value);
            
            // Add throws on a duplicate key, but keys from one dictionary are unique and Init runs
            // only from the constructor.
            weaponProficiencyAbilitys.Add(tempKV.Key, tempController);
        }
    }

    public WeaponProficiencyControllerForEachWeapon GetWeaponProficiencyControllerByWeaponId(EquipmentIds weaponId)
    {
        // An unknown weapon id returns null instead of throwing.
        if(weaponProficiencyAbilitys.ContainsKey((short)weaponId))
        {
            return weaponProficiencyAbilitys[(short)weaponId];
        }

        return null;
    }

    public void IncreaseWeaponProficiency(EquipmentIds weaponId, short proficiencyAdded)
    {
        short tempWeapinId = (short)weaponId;
        SaveDataWeaponData tempData = weaponSaveData[tempWeapinId];
        // The sum is taken as an int and capped at 100 before the cast to short; for example, 95 +
        // 20 gives 100. A negative amount lowers the value with no floor. The tier is not changed
        // here, so CheckProficiencyUpgrade must run afterward.
        weaponSaveData[tempWeapinId].weaponProficiency = (short)Mathf.Min(weaponSaveData[tempWeapinId].weaponProficiency + proficiencyAdded,
            proficiencyLevelLines[proficiencyLevelLines.Length - 1]);


        
    }

    public void CheckAllProficiencyUpgrade()
    {
        foreach( KeyValuePair<short, WeaponProficiencyControllerForEachWeapon> tempKV in weaponProficiencyAbilitys)
        {
            CheckProficiencyUpgrade(tempKV.Key);
        }
    }

    public void CheckProficiencyUpgrade(short weaponId)
    {
        WeaponProficiencyControllerForEachWeapon tempController = weaponProficiencyAbilitys[weaponId];
        // Upgradeble is tested first, so the threshold at GetCurrentLevel() + 1 is read only when
        // it returns true. At tier 0 with proficiency 60, threshold 10 raises the tier to 1 and
        // threshold 50 raises it to 2, and the loop stops at 100.
        while(tempController.Upgradeble() && weaponSaveData[weaponId].weaponProficiency >= proficiencyLevelLines[tempController.GetCurrentLevel() + 1])
        { 
            tempController.UpgradeProficiencyLevel(proficiencyLevelLines[tempController.GetCurrentLevel() + 1]);
        }
    }

    #region Rules
    public void UpgradeWeaponAbilityWithWeaponIdAndAbilityIndex(EquipmentIds weaponId, short proficiencyLevel, int index)
    {
        WeaponProficiencyControllerForEachWeapon tempController = weaponProficiencyAbilitys[(short)weaponId];
        bool upgradeSucceed = tempController.UpgradeAbilityLevel(proficiencyLevel, index);

        // Save data changes only when the controller reports success, which keeps the two in step.
        if(upgradeSucceed)
        {
            SaveDataWeaponData tempData = weaponSaveData[(short)weaponId];
            tempData.AbilityUpgrade(proficiencyLevel, index);
        }

        
    }

    /// <summary>
    /// The proficiency level here is the 0-based key built in CreateAbilities. A missing weapon,
    /// level or index returns null, while a negative index passes the count test and makes the list
    /// indexer throw.
    /// </summary>
    public static WeaponAbility GetWeaponAbilityWithWeaponIdAndAbilityIndex(EquipmentIds weaponId, short proficiencyLevel, int index)
    {
        Dictionary<short, List<WeaponAbility>> tempWeaponAbilityList = null;
        List<WeaponAbility> tempAbilityList = null;
        WeaponAbility weaponAbility = null;

        weaponAbilityList.TryGetValue((short)weaponId,out tempWeaponAbilityList);
        if(tempWeaponAbilityList != null)
            tempWeaponAbilityList.TryGetValue(proficiencyLevel, out tempAbilityList);
        
        if(tempAbilityList != null && tempAbilityList.Count > index)
        {
            return tempAbilityList[index];
        }

        return null;
    }
    #endregion
}
