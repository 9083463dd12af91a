using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The local player's buttons (jump, jetpack, fire, weapon switch, item throw), and
    /// death, revive and their feedback, in an offline match (GAME_NETWORK=mock).
    /// </summary>
    public class PlayerTests : IDisposable
    {
        public PlayerTests()
        {
            Environment.SetEnvironmentVariable("GAME_NETWORK", "mock");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_NETWORK", null);
        }

        private static Player StartMatch()
        {
            Player self = TestHost.StartOfflineMatch();
            TestHost.Run(2);
            return self;
        }

        // A press and release of an on-screen button, as the host delivers the player's.
        private static void Tap(string button)
        {
            Assert.Equal("", TestHost.Command("down Canvas/Controls/" + button));
            TestHost.Run(0.3f);
            Assert.Equal("", TestHost.Command("up Canvas/Controls/" + button));
            TestHost.Run(0.7f);
        }

        [Fact]
        public void Buttons_walk_jump_fly_fire_switch_weapon_and_throw_an_item()
        {
            Player self = StartMatch();
            ProtoBuf.Controls controls = TestHost.Find<ProtoBuf.Controls>();
            TestHost.Command("down Canvas/Controls/rightbtn");
            TestHost.Run(0.5f);
            // The walk cycle (LegWalk1/2 of the player prefab) runs while walking.
            Assert.True(self.legWalkTarget1.isPlaying && self.legWalkTarget2.isPlaying);
            TestHost.Command("up Canvas/Controls/rightbtn");
            float y = self.transform.position.y;
            TestHost.Command("down Canvas/Controls/upbtn");
            TestHost.Run(0.1f);
            Assert.True(self.IsJumping && self.Body.LinearVelocity.Y > 0);
            // Holding jump in the air lights the jetpack: the fuel bar starts to empty.
            TestHost.Run(0.5f);
            Assert.InRange(self.jetpackBarController.sliceContainer.localScale.y, 0.01f, 0.9f);
            Assert.True(self.transform.position.y > y + 100, y + " -> " + self.transform.position.y);
            TestHost.Command("up Canvas/Controls/upbtn");
            Assert.True(TestHost.RunUntil(() => self.IsTouchingGround, 5));

            // A weapon pickup switches the gun and its button; a fire press and release shoots once.
            SceneSingletonRequireExisting<GameLayer>.Instance.pickableUp(new Levelinfo.RandomEquipmentInfo
            {
                equipmentType = EquipmentType.Weapon, coverEquipmentIds = (int)EquipmentIds.kEquipmentId_weaponGrenadeGun, Number = 5,
            }, self);
            TestHost.Run(0.5f);
            Assert.Equal(EquipmentIds.kEquipmentId_weaponGrenadeGun, self.weapon.currentWeaponId);
            // The weapon indicator shows the pickup by its weapon id.
            Assert.Equal(0, self._itemchangeIndicator.type);
            Assert.Equal("Grenade", self._itemchangeIndicator.text.text);
            Assert.True(controls.grenadeButton.gameObject.activeSelf);
            Assert.False(controls.weaponButton.gameObject.activeSelf);
            Tap("grenadeButton");
            Assert.Equal(4, self.weaponControl.bulletNumber);
            Assert.Equal("4", controls.weaponNum.text);

            // An item pickup fills the item button; a press and release throws one.
            SceneSingletonRequireExisting<GameLayer>.Instance.pickableUp(new Levelinfo.RandomEquipmentInfo
            {
                equipmentType = EquipmentType.Item, coverEquipmentIds = (int)ItemIds.kItemId_TimeBomb, Number = 2,
            }, self);
            TestHost.Run(0.5f);
            Assert.True(controls._itemButton.gameObject.activeSelf);
            Assert.Equal(1, self._itemchangeIndicator.type);
            Assert.Equal("Time bomb", self._itemchangeIndicator.text.text);
            Tap("itembtn");
            Assert.Equal(1, self.equipControl.ThrownNumber);
            Assert.Equal("1", controls._itemNum.text);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
        }

        [Fact]
        public void Jetpack_runs_out_of_fuel_then_refills_on_the_ground()
        {
            Player self = StartMatch();
            ProtoBuf.Controls controls = TestHost.Find<ProtoBuf.Controls>();
            controls.OnMouseDown("upbtn");
            // PackageTime 60 ticks of fuel, two ticks a logic frame: about a second of flight.
            Assert.True(TestHost.RunUntil(() => !self.RocketFillUp && self.jetpackBarController.sliceContainer.localScale.y == 0, 3), TestHost.Log);
            Assert.True(TestHost.RunUntil(() => self.Body.LinearVelocity.Y < 0, 2));
            TestHost.Command("up Canvas/Controls/upbtn");
            Assert.True(TestHost.RunUntil(() => self.IsTouchingGround, 5));
            Assert.False(self.RocketFillUp);
            // After the cooldown on the ground it refills completely.
            Assert.True(TestHost.RunUntil(() => self.RocketFillUp, 3));
            Assert.Equal(1f, self.jetpackBarController.sliceContainer.localScale.y);
        }

        [Fact]
        public void A_killed_player_loses_its_health_bar_and_revives_five_seconds_later()
        {
            Player self = StartMatch();
            Player robot = ActorManager.Instance.GetPlayer(1);
            HealthBar bar = TestHost.Find<GameCamera>().targetPlayer._healthBar;
            Assert.Same(self, TestHost.Find<GameCamera>().targetPlayer);
            // A player has 4 health points (initHp), one dot each.
            self.DamageDone(robot, 1, true);
            Assert.Equal(3, self.hitPoints);
            self.DamageDone(robot, self.hitPoints, true);
            TestHost.Run(0.5f);
            Assert.True(self.IsDead);
            Assert.True(GameController.Instance.gameState.DiedMyself);
            Assert.False(bar.gameObject.activeSelf);
            Assert.Equal(1, robot.playKillData.numOfPlayerKill);
            Assert.Equal(1, self.playKillData.numOfDeath);
            Assert.True(TestHost.Find<MutiKillTips>().gameObject.activeSelf);
            Assert.False(self.Control.isEnable(GameInput.GameButton.Left));
            TestHost.Run(4);
            Assert.True(self.IsDead);
            // Revived at a spawn point with full health; the droid drops it in and gives the buttons back.
            Assert.True(TestHost.RunUntil(() => !self.IsDead, 1.5f));
            Assert.Equal(self.hitPointsMax, self.hitPoints);
            Assert.False(GameController.Instance.gameState.DiedMyself);
            Assert.Equal(0, (int)Math.Round(self.transform.position.x) % 200);
            Assert.True(TestHost.RunUntil(() => self.Control.isEnable(GameInput.GameButton.Left), 3));
            Assert.True(bar.gameObject.activeSelf);
            Assert.False(self.Invincible);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
        }

        [Theory]
        [InlineData(3, 3, -15, -10)]
        [InlineData(5, 5, -30, -10)]
        [InlineData(7, 7, -7.5f, -25)]
        [InlineData(10, 10, 24, -22)]
        public void Health_bar_shows_one_dot_per_point_in_rows(int health, int dots, float sixthOrLastX, float sixthOrLastY)
        {
            TestHost.Load("load");
            HealthBar bar = HealthBar.create();
            bar.createHealhBarWithMaxHealth(health, false);
            Assert.Equal(dots, bar.dot.FindAll(d => d.activeSelf).Count);
            // Rows of 5 (3 for 3, 6 and 9 points), centred; 12 px apart from 10 points on.
            GameObject probe = bar.dot[Math.Min(dots, 6) - 1];
            Assert.Equal(sixthOrLastX, probe.transform.localPosition.x, 3);
            Assert.Equal(sixthOrLastY, probe.transform.localPosition.y, 3);
        }
    }
}
