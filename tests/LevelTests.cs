/*
 * Runs offline Swamp matches through TestHost and checks the level's parts by moving players
 * straight onto their physics bodies, stepping time with Run or RunUntil, then reading back state:
 * the bush id a player is in, name opacity, body positions, joint motor settings and particle
 * activity. Each test starts its own match. The element theory instead loads the "load" scene and
 * builds a bare CatchSwamp on a new World. Every RunUntil result is asserted with TestHost.Log as
 * its message, so a timeout shows the game's log.
 */
using System.Linq;
using FarseerPhysics.Dynamics;
using TrueSync;
using UnityEngine;
using Weldarix.JSON;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The level's own parts, in an offline match on the Swamp level (levelres/swamp/1.json): its bush
    /// area, one-way platform, wooden stump, branch on a joint and ground-splash particles (hazards are in CombatTests).
    /// </summary>
    public class LevelTests
    {
        /// <summary>Puts a player's feet at a point of the level, in pixels, at rest.</summary>
        private static void Put(Player player, float x, float y)
        {
            // Body positions are in metres, so pixels go through toMeters: at 32 px to the metre,
            // x = 120 becomes 3.75.
            player.Body.Position = ZCPhysicHelper.toMeters(new Vector2(x, y));
            // Clearing the velocity means the player lands at the point at rest instead of keeping
            // whatever speed he had before the move.
            player.Body.LinearVelocity = TSVector2.Zero;
            // The torso is moved with the body, offset on y by its joint's lower limit, so the
            // pair arrives together rather than the torso being left where it was.
            player.physicComponent.TorsoBody.Position = player.Body.Position - new TSVector2(FP.Zero, player.physicComponent.TorsoJoint.LowerLimit);
        }

        /// <summary>How others see a player: the opacity of his health bar's name.</summary>
        private static float Alpha(Player player)
        {
            // In these tests 0 means hidden from this viewer, 0.5 seen inside a shared bush and 1
            // fully shown.
            return player._healthBar.playerName.color.a;
        }

        [Fact]
        public void A_bush_hides_the_players_in_it_and_shows_them_to_each_other()
        {
            // The game keeps the local player's bush in a static: a match before this one may have left it set.
            Player.myselfHaystackGid = -1;
            Player self = TestHost.StartOfflineMatch();
            Player other = ActorManager.Instance.GetAllPlayers().Find(p => p != self);
            LevelItemBush bush = GameLayer.Instance.Level.levelActionAreas[0].linkedBushList[0];
            Put(other, 130, 5);
            // HaystackGid 1 is the id of this level's bush; the other player at x = 130 is inside
            // it within one second.
            Assert.True(TestHost.RunUntil(() => other.HaystackGid == 1, 1), TestHost.Log);
            Assert.Equal(0, Alpha(other));
            Assert.Equal(1, bush.GetComponent<SpriteRenderer>().color.a);

            // Inside, this player sees himself, the bush and the one hiding with him half transparent.
            Put(self, 120, 5);
            Assert.True(TestHost.RunUntil(() => self.HaystackGid == 1, 1), TestHost.Log);
            // With the local player in the same bush, the bush itself turns half transparent as
            // well as both players.
            Assert.Equal(0.5f, bush.GetComponent<SpriteRenderer>().color.a);
            Assert.Equal(0.5f, Alpha(self));
            Assert.Equal(0.5f, Alpha(other));

            // x = 2000 is far from the bush, so the local player leaves it (id -1); the other is
            // hidden again because he is still inside.
            Put(self, 2000, 5);
            Assert.True(TestHost.RunUntil(() => self.HaystackGid == -1, 1), TestHost.Log);
            Assert.Equal(1, bush.GetComponent<SpriteRenderer>().color.a);
            Assert.Equal(1, Alpha(self));
            Assert.Equal(0, Alpha(other));
            // The classes that took part are passed joined by '|'.
            CombatTests.NoExceptionIn("LevelItemBush|CatchLevel|AreaBodyData|PlayerUnitily");
        }

        [Theory]
        [InlineData("GroundBlock", "swamp_groundplat_1", "Platform Ground")]
        [InlineData("Element", "swamp_game_trailer_house", "Ground Ground, Ground Metal")]
        [InlineData("Element", "swamp_game_grill", "Ground Rock, Ground Metal, Ground Metal")]
        [InlineData("Element", "swamp_groundplat_1", "")]
        [InlineData("Haystack", "swamp_game_log_1", "")]
        public void The_level_builds_an_element_by_its_type_and_art_name(string type, string file, string fixtures)
        {
            // A bare scene: only the level built below exists, with gravity of -25 on y and a 2400
            // by 960 px border.
            TestHost.Load("load");
            CatchSwamp level = new GameObject("level").AddComponent<CatchSwamp>();
            level.createWithWorld(new World(new TSVector2(0, -25)), null, new Levelinfo { rightTopBorder = new Vector2(2400, 960) });
            // The ground's fixture count before the element is kept so that Skip takes only the
            // fixtures the element adds.
            int ground = level.groundBody.FixtureList.Count;
            Levelinfo.ElementInfo element = new Levelinfo.ElementInfo();
            element.readJson(JSONObject.Parse("{\"type\": \"" + type + "\", \"file\": \"" + file + "\", \"flip\": false, \"posx\": 640, \"posy\": 96}"));
            level.addLevelBoxParts(element);
            LevelFixtureData[] built = level.groundBody.FixtureList.Skip(ground).Select(f => (LevelFixtureData)f.UserData).ToArray();
            // An empty string means this type and art name pair adds no ground fixture at all.
            Assert.Equal(fixtures, string.Join(", ", built.Select(d => d.fixtrueCollisionTypes + " " + d.fixtureMaterialType)));
            // posx 640 and posy 96 px are 20 and 3 m at 32 px to the metre.
            Assert.All(built, d => Assert.Equal(new TSVector2(20, 3), d.position));
        }

        [Fact]
        public void A_player_jumps_up_through_a_platform_and_lands_on_it()
        {
            Player self = TestHost.StartOfflineMatch();
            ProtoBuf.Controls controls = TestHost.Find<ProtoBuf.Controls>();
            // The platform (swamp_groundplat_1 at 2120, 110) is a line 102.5 px up; the player is 45 px tall.
            Put(self, 2120, 5);
            TestHost.Run(0.5f);
            controls.OnMouseDown("upbtn");
            TestHost.Run(0.3f);
            controls.OnMouseUp("upbtn");
            // Above 103 px the body has passed up through the one-way line.
            Assert.True(TestHost.RunUntil(() => ZCPhysicHelper.toPixels(self.Body.Position).y > 103, 1), TestHost.Log);
            TestHost.Run(2);
            // The feet end 5 px under the body.
            Assert.InRange(ZCPhysicHelper.toPixels(self.Body.Position).y, 105, 110);
            Assert.True(self.IsTouchingGround);
        }

        [Fact]
        public void Standing_on_the_stump_gives_the_player_its_wood()
        {
            Player self = TestHost.StartOfflineMatch();
            ProtoBuf.Controls controls = TestHost.Find<ProtoBuf.Controls>();
            // Dropped from 120 px onto the stump and left a second to settle before a short hop.
            Put(self, 2330, 120);
            TestHost.Run(1);
            controls.OnMouseDown("upbtn");
            TestHost.Run(0.1f);
            controls.OnMouseUp("upbtn");
            Assert.Equal(LevelMaterialTypes.Wood, self.physicComponent.GetLastTouchedLevelMaterialType());
        }

        [Fact]
        public void A_swung_branch_is_driven_back_by_its_capped_motor_and_comes_to_rest_on_its_joint()
        {
            TestHost.StartOfflineMatch();
            SceneryItem branch = TestHost.Find<SceneryItem>();
            TSVector2 pivot = ZCPhysicHelper.toMeters(new Vector2(2280, 160));
            Assert.Equal(pivot, branch.body.Position);
            branch.body.Rotation = 3;
            Assert.True(TestHost.RunUntil(() => branch.groundJoint.MotorSpeed == 25, 1), TestHost.Log);
            Assert.True(branch.groundJoint.MotorEnabled);
            // Rotation 3 rad reported by GetRotation as degrees of the opposite sign, 57.29578 per
            // radian, to two decimal places.
            Assert.Equal(-57.29578f * 3, ZCUtility.GetRotation(branch.gameObject), 2);
            branch.body.Rotation = (FP)0.01f;
            // A small angle of 0.01 rad turns the motor off and sets its speed to 0.
            Assert.True(TestHost.RunUntil(() => !branch.groundJoint.MotorEnabled && branch.groundJoint.MotorSpeed == 0, 1), TestHost.Log);
            Assert.Equal(FP.Zero, branch.body.Rotation);
            Assert.Equal(pivot, branch.body.Position);
        }

        [Fact]
        public void A_ground_splash_throws_particles_that_land_on_the_ground_fade_and_go_back_to_the_pool()
        {
            TestHost.StartOfflineMatch();
            // Thrown down from 10 px up: each stops on the level's ground (no bounce ratio), then fades out.
            FrontGraphicsHolder.sharedHolder().AddGroundSplashAtPosition(new Vector2(1000, 10), -Mathf.PI / 2);
            Box2DParticle particle = TestHost.Find<ParticlekParticleTypeSwamp>();
            // The lowest y starts at the throw height; a minimum near 0 shows the particle stopped
            // on the ground and did not go through.
            float low = 10;
            Assert.True(TestHost.RunUntil(() =>
            {
                low = Mathf.Min(low, particle.GetPositionY());
                // An inactive particle is one that has faded and gone back to the pool.
                return !particle.gameObject.activeSelf;
            }, 5), TestHost.Log);
            Assert.True(particle.hasParticleStopped);
            Assert.InRange(low, -1, 1);
            CombatTests.NoExceptionIn("Box2DParticle|ParticlekParticleTypeSwamp|FrontGraphicsHolder");
        }
    }
}
