/*
 * Plays item use inside offline matches started by TestHost.StartOfflineMatch. UseItem is the
 * shared path: it places a second player 1.5 units ahead, gives the local player one item through
 * CombatTests.PickUp, presses the item button and waits until the item is spent. Then each test
 * checks the result. A buff is read from the runtime type name of currentBuff, and a spawned
 * object is looked up by type. CombatTests.NoExceptionIn checks the log against a pattern of
 * related type names. The last test waits for the level's first pickable slot to roll a pickup and
 * moves the player onto it.
 */
using System;
using TrueSync;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Inside an offline match: each item kind used through the item button, its buff
    /// or its object, buff lifetime, and the level's item chassis rolling a pickup that a player takes.
    /// </summary>
    public class ItemTests
    {
        /// <summary>Gives the local player one item, puts another player next to him and presses the item button.</summary>
        private static Player UseItem(ItemIds id, out Player other)
        {
            // Each call starts a fresh match, so every item test begins from the same state.
            Player self = TestHost.StartOfflineMatch();
            other = CombatTests.PlaceOtherAhead(self, 1.5f);
            CombatTests.PickUp(self, EquipmentType.Item, (int)id, 1);
            Assert.True(self.equipControl.HasItem());
            CombatTests.Press("baitbtn", 0.2f);
            // The item button is held for 0.2 s, and the item counts as used once the equip
            // control no longer holds it, allowing one second.
            Assert.True(TestHost.RunUntil(() => !self.equipControl.HasItem(), 1), TestHost.Log);
            return self;
        }

        private static string BuffName(Player player)
        {
            // Compares buffs by the runtime class name, so the theory data can name buff classes
            // as strings. Returns null when no buff is active.
            return player.currentBuff == null ? null : player.currentBuff.GetType().Name;
        }

        [Theory]
        [InlineData(ItemIds.kItemId_SuckBloodPotion, "SuckBloodBuff", false)]
        [InlineData(ItemIds.kItemId_FirePotion, "FirePotionBuff", false)]
        [InlineData(ItemIds.kItemId_InvisibleCloak, "InvisibleBuff", false)]
        [InlineData(ItemIds.kItemId_ConfusionPotion, "ConfusionBuff", true)]
        [InlineData(ItemIds.kItemId_GrowBlindPotion, "GrowBlindBuff", true)]
        [InlineData(ItemIds.kItemId_WheelJack, "SlowDownBuff", true)]
        public void A_potion_puts_its_buff_on_the_user_or_on_the_players_near_him(ItemIds id, string buff, bool onOthers)
        {
            Player other;
            Player self = UseItem(id, out other);
            // Gives the item 0.3 s to take effect before the buff is read. Debuffs land on the
            // other player, and the rest land on the user.
            TestHost.Run(0.3f);
            Assert.Equal(buff, BuffName(onOthers ? other : self));
            CombatTests.NoExceptionIn(@"\w*(Buff|Potion|Item|Effect)|WheelJack|InvisibleCloak|EquipControl");
        }

        [Theory]
        [InlineData(ItemIds.kItemId_TimeBomb, typeof(TimeBomb))]
        [InlineData(ItemIds.kItemId_AprilFoolGift, typeof(AprilFoolGiftItem))]
        [InlineData(ItemIds.kItemId_Ultrasonic, typeof(UltrasonicBullet))]
        [InlineData(ItemIds.kItemId_IronDrum, typeof(IronDrumEffect))]
        [InlineData(ItemIds.kItemId_EnemyDetector, typeof(BindObjectEffect))]
        [InlineData(ItemIds.kItemId_GazeOfLaden, typeof(BindObjectEffect))]
        [InlineData(ItemIds.kItemId_Portal, typeof(PortalEffect))]
        public void A_gadget_brings_its_object_into_the_level(ItemIds id, Type spawned)
        {
            Player other;
            UseItem(id, out other);
            // The expected type is only known at run time, so the generic TestHost.Find is closed
            // over it through reflection and invoked as a static method.
            Func<bool> appeared = () => typeof(TestHost).GetMethod("Find").MakeGenericMethod(spawned).Invoke(null, null) != null;
            Assert.True(TestHost.RunUntil(appeared, 1.5f), TestHost.Log);
            CombatTests.NoExceptionIn(@"\w*(Item|Effect|Bomb|Bullet)|Portal|Ultrasonic|IronDrum|GazeOfLaden|EnemyDetector|ApriFoolGift|EquipControl|GraphicItem");
        }

        [Fact]
        public void The_iron_drum_arms_the_player_and_the_portal_lifts_him_away()
        {
            Player other;
            Player self = UseItem(ItemIds.kItemId_IronDrum, out other);
            TestHost.Run(0.2f);
            Assert.True(self.Armor.ArmorActive);
            float y = self.transform.position.y;
            CombatTests.PickUp(self, EquipmentType.Item, (int)ItemIds.kItemId_Portal, 1);
            CombatTests.Press("baitbtn", 0.2f);
            // The portal must raise the player more than 100 units within 1.5 s, and he must be
            // invincible by then.
            Assert.True(TestHost.RunUntil(() => self.transform.position.y > y + 100, 1.5f), y + " -> " + self.transform.position.y);
            Assert.True(self.Invincible);
        }

        [Fact]
        public void A_sober_potion_clears_a_debuff_and_a_buff_ends_after_its_time()
        {
            Player other;
            Player self = UseItem(ItemIds.kItemId_SuckBloodPotion, out other);
            // The other player gets a 5-second confusion debuff and one thrown use. The sober
            // potion is then equipped and used directly, bypassing the button.
            other.currentBuff = new ConfusionBuff((FP)5);
            other.equipControl.ThrownNumber = 1;
            other.equipControl.switchToWeapon(ItemIds.kItemId_SoberPotion);
            other.equipControl.UseItem();
            Assert.Null(other.currentBuff);

            // SuckBlood lasts its item Time (8 s) counted in logic frames.
            float start = Time.time;
            Assert.True(TestHost.RunUntil(() => self.currentBuff == null, 10), TestHost.Log);
            // The buff must end between 7.5 and 10 seconds after the check starts, around its
            // 8-second item time.
            Assert.InRange(Time.time - start, 7.5f, 10f);
        }

        [Fact]
        public void A_chassis_rolls_a_pickup_and_the_player_walking_over_it_takes_it()
        {
            Player self = TestHost.StartOfflineMatch();
            Levelinfo.RandomEquipmentInfo props = GameLayer.Instance.getPickableList()[0];
            // The first pickable slot may take up to 30 seconds to roll. Its flag then marks a
            // pickup present, and that pickup must point back to this slot.
            Assert.True(TestHost.RunUntil(() => props.hasrefersh, 30), TestHost.Log);
            PickableEquip pickup = TestHost.Find<PickableEquip>();
            Assert.Same(props, pickup.PropsInfo);
            Assert.NotEqual(-3, props.coverEquipmentIds);
            self.Body.Position = pickup.body.Position;
            // The torso body is moved with the main body, offset by the torso joint's lower limit
            // on y, so both bodies arrive over the pickup together.
            self.physicComponent.TorsoBody.Position = self.Body.Position - new TSVector2(FP.Zero, self.physicComponent.TorsoJoint.LowerLimit);
            // Taking the pickup clears the slot's flag. The rolled id is then checked as a weapon
            // id or as an item id, depending on the slot's equipment type.
            Assert.True(TestHost.RunUntil(() => !props.hasrefersh, 2), TestHost.Log);
            if (props.equipmentType == EquipmentType.Weapon)
            {
                Assert.Equal((EquipmentIds)props.coverEquipmentIds, self.weapon.currentWeaponId);
            }
            else
            {
                Assert.Equal((ItemIds)props.coverEquipmentIds, self.equipControl.currentEquipCId);
            }
            CombatTests.NoExceptionIn(@"ItemChassis|PickableEquip|GraphicItem|BrokenObject|GameLayer");
        }
    }
}
