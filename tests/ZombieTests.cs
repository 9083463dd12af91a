/*
 * Offline-match tests of zombie behaviour, built on TestHost and the CombatTests helpers. They
 * cover a player turned zombie by the resident evil weapon, a pooled zombie's own AI reacting when
 * it sees a player, and the harpoon sticking in actors and ground. They also cover the zombie's
 * vision ray filter and the enemy detector item. Each test starts its own match, and the tests run
 * one at a time because TestHost disables parallelization. Positions are set either on transforms,
 * in metres times PTM_RATIO, or directly on physics bodies in TSVector2 units.
 */
using System;
using System.Collections.Generic;
using TrueSync;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Inside an offline match: the zombie form of the resident evil launcher (the only way the
    /// game brings a zombie into a match), the zombie's own AI as the spawner pool hands it out, the
    /// harpoon's hit and weld, and the enemy detector.
    /// </summary>
    public class ZombieTests
    {
        /// <summary>The harpoon in flight or stuck; null once none is out.</summary>
        private static HarpoonBullet Harpoon()
        {
            // Tests call this again after each step rather than keeping the first result. If
            // several harpoons are out, FindObjectOfType decides which one comes back.
            return TestHost.Find<HarpoonBullet>();
        }

        /// <summary>A zombie from the spawner's pool, started with its own AI at metres ahead of the player.</summary>
        private static Zombie ZombieAhead(Player self, float metres)
        {
            Zombie zombie = ObjectSpawner.Instance.GetObjectByType<Zombie>(ObjectType.Zombie1);
            // Metres become transform units through PTM_RATIO, so 8 metres puts the zombie 8 *
            // PTM_RATIO along x at the player's height. The position is set before Init.
            zombie.transform.position = self.transform.position + new Vector3(metres * ZCPhysicHelper.PTM_RATIO, 0, 0);
            zombie.Init();
            return zombie;
        }

        /// <summary>Puts the players not in the test far off, at rest.</summary>
        private static void MoveAwayAllBut(params Player[] kept)
        {
            foreach (Player player in ActorManager.Instance.GetAllPlayers())
            {
                // Players passed in kept stay where they are; every other player is sent to the
                // same spot.
                if (Array.IndexOf(kept, player) < 0)
                {
                    player.Body.Position = new TSVector2(70, 1);
                    // The torso is a separate physics body, so it is moved to the main body's new
                    // position along with it.
                    player.physicComponent.TorsoBody.Position = player.Body.Position;
                }
            }
        }

        [Fact]
        public void A_player_turned_zombie_walks_bites_the_player_in_front_and_takes_a_harpoon()
        {
            Player self = TestHost.StartOfflineMatch();
            Player other = CombatTests.PlaceOtherAhead(self, 30);
            MoveAwayAllBut(self, other);
            // A single resident evil charge; firing it turns self into the zombie that
            // Find<Zombie> then returns.
            CombatTests.PickUp(self, EquipmentType.Weapon, (int)EquipmentIds.kEquipmentId_ResidentEvil, 1);
            TestHost.Run(0.5f);
            CombatTests.Press("weaponbtn", 0.3f);
            Zombie zombie = null;
            // The lambda stores the found zombie in the local, so the later asserts use the same
            // object.
            Assert.True(TestHost.RunUntil(() => (zombie = TestHost.Find<Zombie>()) != null, 2), TestHost.Log);
            Assert.Equal(FaceTypes.kFaceType_happy, zombie.zombieHead.currentDefaultFaceType);

            float x = zombie.transform.position.x;
            // The player's own right button drives the zombie, which must gain more than 20
            // transform units in half a second.
            CombatTests.Press("rightbtn", 0.5f);
            Assert.True(zombie.transform.position.x > x + 20, x + " -> " + zombie.transform.position.x);
            TestHost.Run(1);

            other = CombatTests.PlaceOtherAhead(self, 1.5f);
            int health = other.hitPoints;
            // As a zombie, the weapon button bites. Other is placed 1.5 metres ahead so it is in
            // reach.
            CombatTests.Press("weaponbtn", 0.2f);
            Assert.True(TestHost.RunUntil(() => other.hitPoints < health, 1), health + " " + other.hitPoints + TestHost.Log);

            // The bitten player gets his footing back a few metres off and shoots his harpoon at the zombie.
            TestHost.Run(1);
            other = CombatTests.PlaceOtherAhead(self, 4);
            // Other stands ahead of self, so facing left aims its harpoon back at the
            // zombie-controlled self.
            other.IsGoingRight = false;
            TestHost.Run(0.2f);
            health = self.hitPoints;
            other.pullGunTriggerOrDoMeleeAttack();
            // The shot counts only once the harpoon is stuck in self, and that hit must also have
            // cost self health.
            Assert.True(TestHost.RunUntil(() => Harpoon() != null && Harpoon().stuckedActor == self, 1), TestHost.Log);
            Assert.True(self.hitPoints < health, health + " " + self.hitPoints);
            // The harpoon's weld carries it along with the zombie.
            TestHost.Run(0.1f);
            float harpoonX = Harpoon().transform.position.x;
            CombatTests.Press("leftbtn", 0.5f);
            // Walking left for half a second drags the stuck harpoon more than 20 units left with
            // the zombie.
            Assert.True(Harpoon().transform.position.x < harpoonX - 20, harpoonX + " -> " + Harpoon().transform.position.x);
            // The pattern is a regular expression of class names; any exception logged from those
            // classes fails the test.
            CombatTests.NoExceptionIn(@"Zombie|ZombieHead|HarpoonBullet|MeleeAttackQuaryCallBack");
        }

        [Fact]
        public void A_zombie_that_sees_a_player_panics_runs_and_bites_him_in_reach()
        {
            Player self = TestHost.StartOfflineMatch();
            Zombie zombie = ZombieAhead(self, 8);
            SpriteRenderer face = zombie.zombieHead.GetComponent<SpriteRenderer>();
            Assert.Equal(FaceTypes.kFaceType_happy, zombie.zombieHead.currentDefaultFaceType);
            // The face starts happy. The zombie, 8 metres ahead, must switch to scared, then run
            // faster than 1 unit per second, then swap its sprite.
            Assert.True(TestHost.RunUntil(() => zombie.zombieHead.currentDefaultFaceType == FaceTypes.kFaceType_scared, 2), TestHost.Log);
            Assert.True(TestHost.RunUntil(() => TSMath.Abs(zombie.Body.LinearVelocity.X) > 1, 2), zombie.Body.LinearVelocity.ToString());
            Assert.True(TestHost.RunUntil(() => face.sprite == zombie.zombieHead.zombieFaceScared, 3));

            // A player just ahead of the running zombie gets bitten.
            int health = self.hitPoints;
            Assert.True(TestHost.RunUntil(() =>
            {
                // The zombie keeps moving, so self is re-placed 0.8 units in front of it each
                // frame. RunUntil evaluates this before every step.
                self.Body.Position = zombie.Body.Position + new TSVector2((FP)(zombie.IsGoingRight ? 0.8f : -0.8f), FP.Zero);
                // The torso goes below the body by the torso joint's lower limit.
                self.physicComponent.TorsoBody.Position = self.Body.Position - new TSVector2(FP.Zero, self.physicComponent.TorsoJoint.LowerLimit);
                return self.hitPoints < health;
            }, 3), TestHost.Log);
            CombatTests.NoExceptionIn("Zombie|ZombieHead|MeleeAttackQuaryCallBack");
        }

        [Fact]
        public void A_harpoon_sticks_in_a_zombie_and_kills_it_and_the_pool_takes_it_back()
        {
            Player self = TestHost.StartOfflineMatch();
            MoveAwayAllBut(self);
            // The shot goes off as the button is let go, before the new zombie takes fright.
            ProtoBuf.Controls controls = TestHost.Find<ProtoBuf.Controls>();
            // The button is held 0.2 s before the zombie exists and released after it is placed 3
            // metres ahead, so the shot leaves at once.
            controls.OnMouseDown("weaponbtn");
            TestHost.Run(0.2f);
            Zombie zombie = ZombieAhead(self, 3);
            controls.OnMouseUp("weaponbtn");
            Assert.True(TestHost.RunUntil(() => zombie.hitPoints == 0, 1), TestHost.Log);
            Assert.Same(zombie, Harpoon().stuckedActor);
            // A killed zombie keeps no body parts.
            Assert.Empty(zombie.BodyParts);
            // The pool takes the zombie back by deactivating it, not destroying it, so the same
            // object reports inactive.
            Assert.True(TestHost.RunUntil(() => !zombie.gameObject.activeSelf, 3), TestHost.Log);
            CombatTests.NoExceptionIn("Zombie|HarpoonBullet|Bullet");
        }

        [Fact]
        public void A_harpoon_stuck_in_a_player_stays_when_another_player_dies()
        {
            Player self = TestHost.StartOfflineMatch();
            Player other = CombatTests.PlaceOtherAhead(self, 4);
            MoveAwayAllBut(self, other);
            // Facing opposite to self makes other, standing ahead, face back toward self.
            other.IsGoingRight = !self.IsGoingRight;
            TestHost.Run(0.2f);
            other.pullGunTriggerOrDoMeleeAttack();
            Assert.True(TestHost.RunUntil(() => Harpoon() != null && Harpoon().stuckedActor == self, 1), TestHost.Log);
            Player third = ActorManager.Instance.GetAllPlayers().Find(p => p != self && p != other);
            // The third player dies with no attacker. The harpoon's body must stay enabled through
            // that death.
            third.DamageDone(null, third.hitPoints, false);
            Assert.True(TestHost.RunUntil(() => third.IsDead, 3), TestHost.Log);
            Assert.True(Harpoon().bulletBody.Enabled);
        }

        [Fact]
        public void A_harpoon_hitting_the_ground_throws_up_swamp_particles()
        {
            Player self = TestHost.StartOfflineMatch();
            MoveAwayAllBut(self);
            // With the others moved away, nothing stands in the harpoon's path but the ground.
            CombatTests.Press("weaponbtn", 0.2f);
            Assert.True(TestHost.RunUntil(() => Harpoon() != null && Harpoon().hasHit, 4), TestHost.Log);
            HarpoonBullet harpoon = Harpoon();
            Assert.Null(harpoon.stuckedActor);
            Assert.Equal(LevelMaterialTypes.Ground, harpoon.lastHitMaterial);
            Box2DParticle particle = TestHost.Find<Box2DParticle>();
            Assert.IsType<ParticlekParticleTypeSwamp>(particle);
            CombatTests.NoExceptionIn(@"HarpoonBullet|Bullet|FrontGraphicsHolder|Box2DParticle|Particle\w*");
        }

        [Fact]
        public void A_zombie_does_not_see_a_player_under_the_ground()
        {
            Player self = TestHost.StartOfflineMatch();
            MoveAwayAllBut(self);
            Zombie zombie = ZombieAhead(self, 6);
            // Held well below the ground, where the zombie's line of sight runs into the level.
            TSVector2 under = self.Body.Position - new TSVector2(FP.Zero, 10);
            Assert.False(TestHost.RunUntil(() =>
            {
                self.Body.Position = under;
                // Zeroing velocity each frame keeps self from falling or being pushed back out of
                // the ground.
                self.Body.LinearVelocity = TSVector2.Zero;
                self.physicComponent.TorsoBody.Position = under;
                // RunUntil must run out its 2 s without the zombie turning scared.
                return zombie.zombieHead.currentDefaultFaceType == FaceTypes.kFaceType_scared;
            }, 2));
        }

        [Fact]
        public void The_zombie_vision_ray_passes_actors_and_areas_and_stops_at_level_bodies()
        {
            Player self = TestHost.StartOfflineMatch();
            Zombie zombie = ZombieAhead(self, 2);
            TestHost.Run(0.1f);
            // From above the zombie down through the player below the ground.
            TSVector2 from = self.Body.Position + new TSVector2(FP.Zero, 3);
            TSVector2 to = self.Body.Position - new TSVector2(FP.Zero, 3);
            Dictionary<string, bool> stops = new Dictionary<string, bool>();
            PhysicWorld.Instance.World.RayCast((fixture, point, normal, fraction) =>
            {
                // In the Box2D convention, a callback that returns the fraction clips the ray
                // there. Matching the fraction therefore counts as a stop.
                FP result = zombie.ZombieVisionRayCast(fixture, point, normal, fraction);
                // Fixtures are keyed by the type name of their body's user data, or "none" for
                // null. A later fixture of the same type overwrites the earlier entry.
                stops[fixture.Body.UserData == null ? "none" : fixture.Body.UserData.GetType().Name] = result == fraction;
                // Returning one lets the ray continue, so every fixture along it is recorded.
                return FP.One;
            }, from, to);
            Assert.False(stops["ActorBodyPart"]);
            Assert.True(stops["LevelBodyData"]);
            // An area body need not lie on this ray, so it is checked only when one was hit.
            if (stops.ContainsKey("AreaBodyData"))
            {
                Assert.False(stops["AreaBodyData"]);
            }
        }

        [Fact]
        public void The_enemy_detector_points_at_every_other_player_until_its_time_ends()
        {
            Player self = TestHost.StartOfflineMatch();
            CombatTests.PickUp(self, EquipmentType.Item, (int)ItemIds.kItemId_EnemyDetector, 1);
            // The bait button uses the picked-up item.
            CombatTests.Press("baitbtn", 0.2f);
            GameUI ui = GameController.Instance.gameUI;
            Assert.True(TestHost.RunUntil(() => ui.IsShowPlayerIndicator, 1), TestHost.Log);
            List<Player> shown = ui.ListPlayerIndicator.ConvertAll(i => i._linkPlayer);
            List<Player> others = ActorManager.Instance.GetAllPlayers().FindAll(p => p != self);
            // Exactly one indicator for each other player, and every other player among them.
            Assert.Equal(others.Count, shown.Count);
            Assert.All(others, p => Assert.Contains(p, shown));
            Assert.NotNull(TestHost.Find<BindObjectEffect>());
            // The item's Time (5 s in the game data) counted in frames.
            Assert.True(TestHost.RunUntil(() => !ui.IsShowPlayerIndicator, 8), TestHost.Log);
            // When the item's time ends, the indicator list is emptied and the bound effect object
            // is gone.
            Assert.Empty(ui.ListPlayerIndicator);
            Assert.Null(TestHost.Find<BindObjectEffect>());
        }
    }
}
