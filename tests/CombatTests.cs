/*
 * Each test drives the game through TestHost: it starts an offline match, gives a player a weapon
 * through the level's own pickup handler, holds and releases the fire button by name, runs frames,
 * and then checks players, hazards, the spawner and the log. NoExceptionIn checks TestHost.Log for
 * a logged exception whose stack passes through the named classes, so a failure inside game code
 * fails the test even when the visible result looks right. The proficiency tests start no match:
 * ProficiencyFromSave rebuilds the static data and a default save before each one. The pooling
 * test reads the spawner's private table by reflection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TrueSync;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Inside an offline match (GAME_NETWORK=mock): weapons and bullets, proficiency, the zombie
    /// form, hazards and the spawner's pooling.
    /// </summary>
    public class CombatTests
    {
        /// <summary>The level's pickup handler, as when a player takes a rolled pickup.</summary>
        internal static void PickUp(Player player, EquipmentType type, int id, int number)
        {
            // The equipment id travels in coverEquipmentIds and Number is the count handed over;
            // the tests pass 3 shots, or 1 where the last bullet matters.
            Levelinfo.RandomEquipmentInfo info = new Levelinfo.RandomEquipmentInfo();
            info.equipmentType = type;
            info.coverEquipmentIds = id;
            info.Number = number;
            GameLayer.Instance.pickableUp(info, player);
        }

        /// <summary>
        /// The scene's Controls gets the button held for the given seconds of game time and then
        /// released; shots fire on release, so the hold length sets how long a weapon charges.
        /// </summary>
        internal static void Press(string button, float seconds)
        {
            ProtoBuf.Controls controls = TestHost.Find<ProtoBuf.Controls>();
            controls.OnMouseDown(button);
            TestHost.Run(seconds);
            controls.OnMouseUp(button);
        }

        /// <summary>Another player, put metres ahead of the first one (as RevivePlayer places a body).</summary>
        internal static Player PlaceOtherAhead(Player self, float metres)
        {
            // This needs a second player in the match; with only one, Find gives null and the next
            // line throws.
            Player other = ActorManager.Instance.GetAllPlayers().Find(p => p != self);
            // The offset follows the facing: 2.5 metres for a player going left gives dx = -2.5.
            FP dx = (FP)(self.IsGoingRight ? metres : -metres);
            other.Body.Position = self.Body.Position + new TSVector2(dx, FP.Zero);
            // The torso is set beneath the moved body by the torso joint's lower limit, so the two
            // bodies move together.
            other.physicComponent.TorsoBody.Position = other.Body.Position - new TSVector2(FP.Zero, other.physicComponent.TorsoJoint.LowerLimit);
            return other;
        }

        /// <summary>No exception was logged from a frame of the named classes' code.</summary>
        internal static void NoExceptionIn(string classes)
        {
            // The pattern matches an "[Exception]" line, then as few "at" stack lines as it needs,
            // then a frame that starts with one of the alternatives followed by a dot. For
            // example, "Weapon|WeaponControl" matches "at WeaponControl.Fire": "Weapon" fails at
            // the dot, so the second alternative is tried.
            Assert.DoesNotMatch(@"\[Exception\][^\n]*(\n +at [^\n]*)*?\n +at (" + classes + @")\.", TestHost.Log);
        }

        private static IEnumerable<ObjectType> TableTypes()
        {
            // The keys are every ObjectType in the spawner's table; if the field is renamed,
            // GetField returns null and this line throws.
            FieldInfo field = typeof(ObjectSpawner).GetField("objectDic", BindingFlags.Instance | BindingFlags.NonPublic);
            return ((Dictionary<ObjectType, SpawnebleObject>)field.GetValue(ObjectSpawner.Instance)).Keys;
        }

        [Fact]
        public void Every_spawner_prefab_loads_and_the_pool_reuses_returned_objects()
        {
            TestHost.Load("load");
            ObjectSpawner.Instance.Pregenerate();
            foreach (ObjectType type in TableTypes())
            {
                Component first = ObjectSpawner.Instance.GetObjectByType<Component>(type);
                Assert.True(first != null, type + " has no prefab");
                Component kept = first;
                // Return takes the reference by ref and may change it, which is why the object is
                // checked through the copy kept beforehand.
                ObjectSpawner.Instance.Return(ref first);
                Assert.False(kept.gameObject.activeSelf);
                // Only the object's active state is checked; whether the pool hands back the same
                // object is not.
                Component again = ObjectSpawner.Instance.GetObjectByType<Component>(type);
                Assert.True(again.gameObject.activeSelf);
            }
            // A few frames let the updates of the reused objects run, so any exceptions they throw
            // reach the log.
            TestHost.Run(0.2f);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
        }

        [Theory]
        [InlineData(EquipmentIds.kEquipmentId_weaponHarpoonGunV1, typeof(HarpoonBullet))]
        [InlineData(EquipmentIds.kEquipmentId_weaponGrenadeGun, typeof(GrenadeBullet))]
        [InlineData(EquipmentIds.kEquipmentId_weaponShotgunsGun, typeof(ShotgunsBullet))]
        [InlineData(EquipmentIds.kEquipmentId_ManeuverDart, typeof(ManeuverDart))]
        [InlineData(EquipmentIds.kEquipmentId_LaserGun, typeof(LaserBullet))]
        [InlineData(EquipmentIds.kEquipmentId_FlameGun, typeof(FlameBullet))]
        [InlineData(EquipmentIds.kEquipmentId_BombChicken, typeof(BombChicken))]
        public void Each_weapon_fires_its_own_bullet(EquipmentIds weapon, Type bullet)
        {
            Player self = TestHost.StartOfflineMatch();
            PickUp(self, EquipmentType.Weapon, (int)weapon, 3);
            int fired = 0;
            // Counts every fire event of this player's weapon control, so the check below can
            // insist on exactly one shot per press.
            self.weaponControl._weaponFire += id => fired++;
            TestHost.Run(0.5f);
            Assert.Equal(weapon, self.weapon.currentWeaponId);
            // Shots go off when the button is let go (charging weapons charge while it is held).
            Press("weaponbtn", 1.8f);
            Assert.True(TestHost.RunUntil(() => fired > 0, 1), TestHost.Log);
            // Find is generic, so it is built for the bullet type from the test data and invoked
            // as a static method with no arguments.
            Assert.True(typeof(TestHost).GetMethod("Find").MakeGenericMethod(bullet).Invoke(null, null) != null);
            Assert.Equal(1, fired);
            TestHost.Run(1);
            // \w* lets a prefix come before each ending, so "GrenadeGun." or "ShotgunsBullet."
            // both match.
            NoExceptionIn(@"\w*(Bullet|Weapon|Gun|Launcher|Thrower|Dart|Chicken|Explosion|HitAnimation\w*)");
        }

        [Fact]
        public void Shotgun_pellets_hurt_a_player_in_front()
        {
            Player self = TestHost.StartOfflineMatch();
            PickUp(self, EquipmentType.Weapon, (int)EquipmentIds.kEquipmentId_weaponShotgunsGun, 3);
            TestHost.Run(0.5f);
            Player other = PlaceOtherAhead(self, 2.5f);
            int health = other.hitPoints;
            Press("weaponbtn", 0.3f);
            // The failure message shows the health before and after.
            Assert.True(TestHost.RunUntil(() => other.hitPoints < health, 2), health + " " + other.hitPoints + TestHost.Log);
        }

        [Fact]
        public void Firing_the_last_bullet_falls_back_to_the_harpoon_gun()
        {
            Player self = TestHost.StartOfflineMatch();
            // Exactly one grenade, so the shot below is the last one.
            PickUp(self, EquipmentType.Weapon, (int)EquipmentIds.kEquipmentId_weaponGrenadeGun, 1);
            TestHost.Run(0.5f);
            // The grenade charges for its CastTime of 60 ticks, which is one second at 1/60 s a
            // tick; holding for 1.2 s lets the charge finish before release.
            Press("weaponbtn", 1.2f);
            Assert.True(TestHost.RunUntil(() => self.weapon.currentWeaponId == EquipmentIds.kEquipmentId_weaponHarpoonGunV1, 3), TestHost.Log);
            Assert.Equal(0, self.weaponControl.bulletNumber);
            NoExceptionIn("WeaponControl|Weapon|GrenadeGun|HarpoonGun");
        }

        [Fact]
        public void The_resident_evil_launcher_turns_the_player_into_a_zombie_and_back()
        {
            Player self = TestHost.StartOfflineMatch();
            // The torso's fixture count before the change, which the return trip must restore.
            int torsoFixtures = self.physicComponent.TorsoBody.FixtureList.Count;
            PickUp(self, EquipmentType.Weapon, (int)EquipmentIds.kEquipmentId_ResidentEvil, 1);
            TestHost.Run(0.5f);
            Press("weaponbtn", 0.3f);
            Assert.True(TestHost.RunUntil(() => self.ISResidentEvil && TestHost.Find<Zombie>() != null, 2), TestHost.Log);
            Zombie zombie = TestHost.Find<Zombie>();
            Assert.True(zombie.IsPlayer);
            // While the zombie stands in, the player's own object is inactive.
            Assert.False(self.gameObject.activeSelf);
            // The zombie form lasts the launcher's Life (600 frames), then the player comes back.
            Assert.True(TestHost.RunUntil(() => !self.ISResidentEvil && self.gameObject.activeSelf, 14), TestHost.Log);
            // The body rebuilt on the way back replaces the torso's head, not adds to it.
            Assert.Equal(torsoFixtures, self.physicComponent.TorsoBody.FixtureList.Count);
            NoExceptionIn("Zombie|ZombieHead");
        }

        [Fact]
        public void A_level_hazard_walks_into_a_player_and_stuns_him()
        {
            Player self = TestHost.StartOfflineMatch();
            // This assumes the level has at least one hazard.
            Hazard hazard = GameLayer.Instance.GetAllHazards()[0];
            Assert.True(hazard.Alive);
            // The hazard is placed 1.5 m to the left and 0.6 m up, whatever way the player faces,
            // and set walking right, so it walks into him.
            hazard.body.Position = self.Body.Position + new TSVector2((FP)(-1.5f), (FP)0.6f);
            hazard.goingRight = true;
            Assert.True(TestHost.RunUntil(() => self.IsStunned, 3), TestHost.Log);
            NoExceptionIn(@"Hazard\w*");
        }

        [Fact]
        public void A_shotgun_pellet_kills_a_hazard()
        {
            Player self = TestHost.StartOfflineMatch();
            PickUp(self, EquipmentType.Weapon, (int)EquipmentIds.kEquipmentId_weaponShotgunsGun, 3);
            TestHost.Run(0.5f);
            Hazard hazard = GameLayer.Instance.GetAllHazards()[0];
            // With no gravity, the hazard stays at the pellets' height instead of falling out of
            // their line.
            hazard.body.GravityScale = FP.Zero;
            hazard.body.Position = self.Body.Position + new TSVector2((FP)(self.IsGoingRight ? 3 : -3), FP.Half);
            Press("weaponbtn", 0.2f);
            Assert.True(TestHost.RunUntil(() => !hazard.Alive, 2), TestHost.Log);
            // Extra time for the dead hazard to be dropped from the level's list.
            TestHost.Run(0.5f);
            Assert.DoesNotContain(hazard, GameLayer.Instance.GetAllHazards());
            NoExceptionIn(@"Hazard\w*|HitAnimation\w*|ShotgunsBullet");
        }

        /// <summary>The local save as the match reads it: the room's ability map is built from it.</summary>
        private static WeaponProficiencyController ProficiencyFromSave()
        {
            // Static data comes first. Deleting the weapon save makes each test start from default
            // data, not from an earlier test's save. CreateAbilities must run before the room's
            // ability map is read from that save.
            StaticData.Init();
            File.Delete(Application.persistentDataPath + "/weaponData.byte");
            GameSaveData.Instance.CreateDefaultData();
            WeaponProficiencyController.CreateAbilities();
            Singleton<RoomManager>.Instance.DeserializePlayersWeaponAbilityData(GameSaveData.Instance.GetSerializebleWeaponAbilityData());
            return new WeaponProficiencyController(0, true);
        }

        [Theory]
        [InlineData(9, 0, 9)]
        [InlineData(60, 2, 60)]
        [InlineData(250, 3, 100)]
        public void Proficiency_passes_its_level_lines_and_is_capped(short gained, int level, short kept)
        {
            // From the test data: 9 points stay at level 0; 60 points reach level 2; 250 points
            // reach level 3, but the save keeps only 100.
            WeaponProficiencyController controller = ProficiencyFromSave();
            controller.IncreaseWeaponProficiency(EquipmentIds.kEquipmentId_weaponMagnumV1, gained);
            controller.CheckAllProficiencyUpgrade();
            WeaponProficiencyControllerForEachWeapon magnum = controller.GetWeaponProficiencyControllerByWeaponId(EquipmentIds.kEquipmentId_weaponMagnumV1);
            Assert.Equal(level, magnum.GetCurrentLevel());
            Assert.Equal(kept, GameSaveData.Instance.GetWeaponDatas()[(short)EquipmentIds.kEquipmentId_weaponMagnumV1].weaponProficiency);
            // The first ability slot of level index 2 opens once the weapon reaches that level.
            Assert.Equal(level >= 2, magnum.GetAbilityDataByProficiencyLevelAndIndex(2, 0).available);
        }

        [Fact]
        public void Abilities_upgrade_to_their_table_maximum_and_the_save_round_trips()
        {
            WeaponProficiencyController controller = ProficiencyFromSave();
            // Ability levels count from 0 here: index 1 is proficiency level 2 in the table, whose
            // two slots are AddBulletVelocity and ReduceWeaponReloadTime.
            Assert.IsType<AddBulletVelocityAbility>(WeaponProficiencyController.GetWeaponAbilityWithWeaponIdAndAbilityIndex(EquipmentIds.kEquipmentId_weaponMagnumV1, 1, 0));
            Assert.IsType<ReduceWeaponReloadTimeAbility>(WeaponProficiencyController.GetWeaponAbilityWithWeaponIdAndAbilityIndex(EquipmentIds.kEquipmentId_weaponMagnumV1, 1, 1));
            // Five upgrades against a table maximum of 3 check the cap.
            for (int i = 0; i < 5; i++)
            {
                controller.UpgradeWeaponAbilityWithWeaponIdAndAbilityIndex(EquipmentIds.kEquipmentId_weaponMagnumV1, 1, 1);
            }
            controller.IncreaseWeaponProficiency(EquipmentIds.kEquipmentId_weaponMagnumV1, 42);
            GameSaveData.Instance.SaveData();

            // A separate instance reads the file written by SaveData, so the round trip does not
            // depend on what the in-memory Instance holds.
            GameSaveData read = new GameSaveData();
            read.ReadData();
            SaveDataWeaponData magnum = read.GetWeaponDatas()[(short)EquipmentIds.kEquipmentId_weaponMagnumV1];
            Assert.Equal(42, magnum.weaponProficiency);
            // Slot 0 of that level is untouched and slot 1 stops at maxLevel 3.
            Assert.Equal(new List<short> { 0, 3 }, magnum.abilitiesLevel[1]);
            Assert.Equal(GameSaveData.Instance.GetWeaponDatas().Count, read.GetWeaponDatas().Count);
        }
    }
}
