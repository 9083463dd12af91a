using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The source of Resources/gameData.bytes. Units follow the code that reads each value: times
    /// in 1/60 s ticks (a logic frame adds 2), item times in seconds, speeds in metres per second,
    /// explosion and item ranges in pixels (32 to the metre).
    /// </summary>
    public static class GameDataSource
    {
        public static GameConfigData Build()
        {
            GameConfigData data = new GameConfigData();

            // Harpoon, shotgun, grenade and chicken get shooting back from the reload (Finished);
            // dart, laser and flame get it from their bullet. Laser, grenade and chicken charge
            // (CastTime). A harpoon hits only above 500 px/s, so its speed is 22 m/s.
            // Attack and AttackAdd are health points (a player has initHp 4, like a time bomb's
            // blast of 2): each pellet, laser frame and flame pass hits for its Attack.
            data.WeaponDataList = new List<WeaponData>
            {
                Weapon(EquipmentIds.kEquipmentId_weaponHarpoonGunV1, 1, 0, 22, 0, 300, 0, 0, 30),
                Weapon(EquipmentIds.kEquipmentId_weaponGrenadeGun, 1, 1, 10, 6, 180, 120, 60, 40),
                Weapon(EquipmentIds.kEquipmentId_weaponShotgunsGun, 1, 0, 25, 0, 20, 0, 0, 40),
                Weapon(EquipmentIds.kEquipmentId_ManeuverDart, 1, 0, 15, 0, 100, 0, 0, 0),
                Weapon(EquipmentIds.kEquipmentId_BombChicken, 2, 1, 8, 5, 240, 150, 60, 40),
                Weapon(EquipmentIds.kEquipmentId_LaserGun, 1, 0, 0, 0, 40, 0, 90, 0),
                Weapon(EquipmentIds.kEquipmentId_ultrasonicGun, 1, 0, 12, 0, 60, 0, 0, 0),
                Weapon(EquipmentIds.kEquipmentId_FlameGun, 1, 0, 0, 0, 120, 0, 0, 0),
                Weapon(EquipmentIds.kEquipmentId_AirGun, 1, 0, 15, 0, 30, 100, 0, 0),
                // Zombie form: melee damage (an AI zombie bites for 1), running speed and how long
                // it lasts; its own health is 10 (Zombie.InitPlayer).
                Weapon(EquipmentIds.kEquipmentId_ResidentEvil, 2, 0, 8, 0, 600, 0, 0, 0),
            };

            // In ItemIds order, so each row's index is its id.
            data.ItemDataList = new List<ItemData>
            {
                Item(ItemIds.kItemId_TimeBomb, 3, 0),
                Item(ItemIds.kItemId_ConfusionPotion, 5, 320),
                Item(ItemIds.kItemId_GrowBlindPotion, 5, 320),
                Item(ItemIds.kItemId_Portal, 0, 0),
                Item(ItemIds.kItemId_WheelJack, 4, 320),
                Item(ItemIds.kItemId_IronDrum, 10, 0),
                Item(ItemIds.kItemId_SoberPotion, 0, 0),
                Item(ItemIds.kItemId_FirePotion, 5, 0),
                Item(ItemIds.kItemId_AprilFoolGift, 10, 0),
                Item(ItemIds.kItemId_SuckBloodPotion, 8, 0),
                Item(ItemIds.kItemId_GazeOfLaden, 3, 0),
                Item(ItemIds.kItemId_Ultrasonic, 0, 0),
                Item(ItemIds.kItemId_EnemyDetector, 5, 0),
                Item(ItemIds.kItemId_InvisibleCloak, 5, 0),
            };

            // One row per ability slot of the default weapon save (GameSaveData): slots per
            // proficiency level 1, 1, 2, 1 for the water cannon and 1, 2, 2, 1 for the others.
            // Damage additions are health points, reload cuts and lifetime additions ticks.
            data.WeaponAbilitySettingDataList = new List<WeaponAbilitySettingData>
            {
                Ability(EquipmentIds.kEquipmentId_weaponWaterCannonV1, 1, WeaponAbilityType.AddBulletDamage, new List<float> { 1, 2, 3 }),
                Ability(EquipmentIds.kEquipmentId_weaponWaterCannonV1, 2, WeaponAbilityType.SlowDownWhenBulletHit, new List<float> { 0.2f, 0.3f, 0.4f }, new List<float> { 1, 1.5f, 2 }, new List<float> { 0.8f, 0.7f, 0.6f }),
                Ability(EquipmentIds.kEquipmentId_weaponWaterCannonV1, 3, WeaponAbilityType.AddBulletShapeSize, new List<float> { 0.1f, 0.2f, 0.3f }, new List<float> { 0.1f, 0.2f, 0.3f }),
                Ability(EquipmentIds.kEquipmentId_weaponWaterCannonV1, 3, WeaponAbilityType.AddBulletVelocity, None(), new List<float> { 0.1f, 0.2f, 0.3f }),
                Ability(EquipmentIds.kEquipmentId_weaponWaterCannonV1, 4, WeaponAbilityType.BlindWhenBulletHit, new List<float> { 0.1f, 0.2f, 0.3f }, new List<float> { 1, 2, 3 }),
            };
            EquipmentIds[] guns =
            {
                EquipmentIds.kEquipmentId_weaponMagnumV1, EquipmentIds.kEquipmentId_weaponLmgV1,
                EquipmentIds.kEquipmentId_weaponArRifleV1, EquipmentIds.kEquipmentId_weaponLauncherV1,
                EquipmentIds.kEquipmentId_weaponSniperRifleV1,
            };
            foreach (EquipmentIds gun in guns)
            {
                data.WeaponAbilitySettingDataList.Add(Ability(gun, 1, WeaponAbilityType.AddBulletDamage, new List<float> { 1, 2, 3 }));
                data.WeaponAbilitySettingDataList.Add(Ability(gun, 2, WeaponAbilityType.AddBulletVelocity, None(), new List<float> { 0.1f, 0.2f, 0.3f }));
                data.WeaponAbilitySettingDataList.Add(Ability(gun, 2, WeaponAbilityType.ReduceWeaponReloadTime, new List<float> { 2, 4, 6 }));
                data.WeaponAbilitySettingDataList.Add(Ability(gun, 3, WeaponAbilityType.AddBulletLifeTime, new List<float> { 10, 20, 30 }));
                data.WeaponAbilitySettingDataList.Add(Ability(gun, 3, WeaponAbilityType.DoubleShot, new List<float> { 0.1f, 0.2f, 0.3f }));
                data.WeaponAbilitySettingDataList.Add(Ability(gun, 4, WeaponAbilityType.AddBullet, new List<float> { 1, 2, 3 }));
            }

            // Rows 0-6: the weapons a chest can give (index into WeaponDataList, ammo); rows
            // 7-20: every item once, in ItemIds order. All equally likely.
            data.RefreshInfoList = new List<RefreshInfo>
            {
                Refresh(EquipmentType.Weapon, 1, 3),
                Refresh(EquipmentType.Weapon, 2, 5),
                Refresh(EquipmentType.Weapon, 3, 3),
                Refresh(EquipmentType.Weapon, 4, 2),
                Refresh(EquipmentType.Weapon, 5, 3),
                Refresh(EquipmentType.Weapon, 7, 3),
                Refresh(EquipmentType.Weapon, 9, 1),
            };
            for (int i = 0; i < data.ItemDataList.Count; i++)
            {
                data.RefreshInfoList.Add(Refresh(EquipmentType.Item, i, 1));
            }

            // A level's chest PId 1, 2 and 3: anything every 10 s, a weapon every 15 s, an item
            // every 10 s.
            data.RefreshDataList = new List<RefreshData>
            {
                Chest(600, 0, 21),
                Chest(900, 0, 7),
                Chest(600, 7, 14),
            };

            // Avatar id = row index; id 0 means none. The fashion screen lists rows 15-19.
            data.equipDataList = new List<equipData>();
            for (int i = 0; i < 20; i++)
            {
                data.equipDataList.Add(new equipData
                {
                    AvtFashoionObj = "Fashion/Fashion" + i,
                    AvtLevel = 1 + i % 3,
                    AvtName = "Fashion " + i,
                    AvtShowImage = "fashion_icon_" + i,
                    index = i,
                });
            }

            data.MapDataList = new List<MapData>
            {
                new MapData { Themes = WorldThemes.Swamp, levelNumber = "1" },
            };

            // Health in points, one health-bar dot each (Humanoid.Init also gives 4; 2 or less is
            // danger). Jetpack: 60 ticks (1 s) of fuel, refuelling starts 30 ticks after landing.
            data.PlayerDataInfo = new PlayerData
            {
                initHp = 4,
                Speed = 2f,
                PackageSpeed = 0.5f,
                PackMaxSpeed = 8f,
                PackageTime = 60f,
                PackChargeCoolDownFrame = 30,
            };

            // Rank levels below 5 match at level 0, 5-9 at 1, 10-19 at 2, from 20 at 3.
            data.MatchRuleDataInfo = new MatchRuleData { levelTops = new List<int> { 5, 10, 20 } };

            return data;
        }

        private static WeaponData Weapon(EquipmentIds id, int attack, int attackAdd, float speed, float speedAdd, int life, int explosionRange, int castTime, int finished)
        {
            return new WeaponData
            {
                EquipId = id, Attack = attack, AttackAdd = attackAdd, Speed = speed, SpeedAdd = speedAdd,
                Life = life, LifeAdd = 0, ExplosionRange = explosionRange, CastTime = castTime, Finished = finished,
            };
        }

        private static ItemData Item(ItemIds id, float time, int range)
        {
            return new ItemData { ItemId = id, Time = time, range = range };
        }

        // A lone -1 marks a parameter list the ability does not use.
        private static List<float> None()
        {
            return new List<float> { -1 };
        }

        private static WeaponAbilitySettingData Ability(EquipmentIds weapon, short proficiencyLevel, WeaponAbilityType type,
            List<float> parameters1, List<float> parameters2 = null, List<float> parameters3 = null)
        {
            return new WeaponAbilitySettingData
            {
                weaponId = weapon, proficiencyLevel = proficiencyLevel, type = type, maxLevel = 3,
                parameters1 = parameters1, parameters2 = parameters2 ?? None(), parameters3 = parameters3 ?? None(),
            };
        }

        private static RefreshInfo Refresh(EquipmentType type, int index, int number)
        {
            return new RefreshInfo { EquipType = type, itIndex = index, Number = number, Roll = 10 };
        }

        private static RefreshData Chest(int rtime, int firstInfo, int count)
        {
            List<int> ids = new List<int>();
            for (int i = firstInfo; i < firstInfo + count; i++)
            {
                ids.Add(i);
            }
            return new RefreshData { idlist = ids, rtime = rtime };
        }

        public static byte[] Serialize(GameConfigData data)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, data);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Resources/gameData.bytes must be exactly the serialized Build(). With GAME_WRITE_DATA=1
        /// the test writes the file instead.
        /// </summary>
        private static string SourceDirectory([System.Runtime.CompilerServices.CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        [Fact]
        public static void Shipped_gameData_is_built_from_its_source()
        {
            string path = Path.Combine(SourceDirectory(), "..", "Resources", "gameData.bytes");
            byte[] bytes = Serialize(Build());
            if (Environment.GetEnvironmentVariable("GAME_WRITE_DATA") == "1")
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, bytes);
            }
            Assert.Equal(bytes, File.ReadAllBytes(path));
        }
    }
}
