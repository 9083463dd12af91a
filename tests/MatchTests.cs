/*
 * Runs whole matches through the game's real flow and checks the lockstep loop, the robots, the
 * game-over balance and the helpers the match relies on. The constructor sets GAME_NETWORK to
 * "mock" and Dispose clears it, and xUnit builds a new instance for each test, so every test
 * starts offline unless it clears the variable itself, as the TCP test does. Matches start either
 * from the hall's preparation screen or through TestHost.StartOfflineMatch. Server messages are
 * fed straight into NetworkModule.HandleMessage, and their effects are read back from
 * GameController, ActorManager, RoomManager and the host log.
 */
using System;
using static MessageDefinition;
using NetworkMessage;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A match from the start request through loading, lockstep frames,
    /// player control and robots to game over, offline (GAME_NETWORK=mock) and over TCP.
    /// </summary>
    public class MatchTests : IDisposable
    {
        public MatchTests()
        {
            Environment.SetEnvironmentVariable("GAME_NETWORK", "mock");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("GAME_NETWORK", null);
        }

        /// <summary>From the program's start through login to the hall, then the match screen's start button.</summary>
        private static void StartMatchFromHall()
        {
            BootTests.BootToHall();
            TestHost.Run(0.5f);
            UIManager.Instance.ShowUIByName("LevelPrepareUI");
            TestHost.Find<LevelPrepareUI>().onStartButtonClick();
            // A match counts as started once the game controller exists and its logic frame count
            // has passed zero, with a 20-second limit.
            Assert.True(TestHost.RunUntil(() => GameController.Instance != null && GameController.Instance.logicFrame.CurrentFrameCount > 0, 20), TestHost.Log);
        }

        [Fact]
        public void Game_over_shows_the_ranking_and_the_balance_then_returns_to_the_match_screen()
        {
            StartMatchFromHall();
            int score = Singleton<UserDataManager>.Instance.SelfData.RankScore;
            ProtoBuf.Controls controls = TestHost.Find<ProtoBuf.Controls>();
            // Stamping the game-over message with the current server frame lets the frame loop
            // take it as the next update.
            PACK_SC_FRAME_UPD_GOVER over = new PACK_SC_FRAME_UPD_GOVER { frameNo = GameController.Instance.logicFrame.ServerFrameCount };
            NetworkModule.HandleMessage(over);
            Assert.True(TestHost.RunUntil(() => TestHost.Find<GameEndPanel>() != null && TestHost.Find<GameEndPanel>().aggregateScore.text.Length > 0, 10), TestHost.Log);
            GameEndPanel panel = TestHost.Find<GameEndPanel>();
            // The points follow from the shown rank: rank 1 earns 30 points and rank 2 earns 20.
            // The stored rank score must rise by the same amount.
            int rank = int.Parse(panel.selfRank.text);
            // The stand-in server gives 30 points for first place and 10 less a place behind.
            Assert.Equal((30 - 10 * (rank - 1)).ToString(), panel.aggregateScore.text);
            Assert.Equal(score + 30 - 10 * (rank - 1), Singleton<UserDataManager>.Instance.SelfData.RankScore);
            Assert.Equal("me", panel.selfName.text);
            Assert.Equal("me", ActorManager.Instance.SelfPlayer().Name);
            Assert.False(controls.gameObject.activeSelf);
            // Analytics: match found, game start and balance reach the SDK.
            foreach (string id in new[] { "0202", "0302", "0401" })
            {
                Assert.True(TestHost.Logged("TalkingDataHandler.LogCommon(" + id + ")"), id);
            }
            // Confirming returns to the preparation screen, and nothing in the whole run may have
            // logged an exception.
            panel.onConfirmBtnCilck();
            Assert.True(TestHost.RunUntil(() => TestHost.Find<LevelPrepareUI>() != null, 10), TestHost.Log);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
        }

        [Fact]
        public void Over_tcp_the_server_fills_the_room_with_robots_and_drives_the_frames()
        {
            // Clearing the variable after the constructor has set it sends this one match over
            // TCP. The server fills the four places, three of them with robots.
            Environment.SetEnvironmentVariable("GAME_NETWORK", null);
            StartMatchFromHall();
            Assert.Equal(4, RoomManager.Instance.PlayerCount);
            Assert.Equal(3, ActorManager.Instance.GetAllPlayers().FindAll(p => p.IsRobot).Count);
            Assert.True(TestHost.RunUntil(() => GameController.Instance.logicFrame.CurrentFrameCount > 30, 20), TestHost.Log);
            Assert.True(TestHost.Logged("[tcp] match"), TestHost.Log);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
        }

        [Fact]
        public void Start_request_loads_the_game_and_starts_the_run()
        {
            TestHost.StartOfflineMatch();
            Assert.Equal(4, ActorManager.Instance.GetAllPlayers().Count);
            Assert.True(ActorManager.Instance.SelfPlayer().IsMyself);
            Assert.Null(Loading.Instance.CurrentLoadingUI);
            TestHost.Run(3);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
        }

        [Fact]
        public void Pressing_right_moves_the_player_right()
        {
            TestHost.StartOfflineMatch();
            Player self = ActorManager.Instance.SelfPlayer();
            TestHost.Run(3);
            float x = self.transform.position.x;
            TestHost.Find<ProtoBuf.Controls>().OnMouseDown("rightbtn");
            TestHost.Run(1);
            Assert.True(self.transform.position.x > x + 20, x + " -> " + self.transform.position.x + TestHost.Log);
            Assert.True(self.IsGoingRight);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
        }

        [Fact]
        public void Server_frames_advance_the_logic_frames_and_send_checksum_samples()
        {
            TestHost.StartOfflineMatch();
            LogicFrame frames = GameController.Instance.logicFrame;
            uint start = frames.CurrentFrameCount;
            TestHost.Run(2);
            // Two seconds must add 55 to 65 frames, about 30 per second. The current frame stays
            // one ahead of the last server frame.
            Assert.InRange(frames.CurrentFrameCount - start, 55u, 65u);
            Assert.Equal(frames.ServerFrameCount + 1, frames.CurrentFrameCount);
            // The pool hands back the last sample sent, with its values.
            PACK_CS_CHECK_SAMPLE_NTF sample = MsgAllocator.Allocator<PACK_CS_CHECK_SAMPLE_NTF>.Alloc();
            // Samples are sent on frames that are multiples of 5. With the current frame at 61,
            // the last sample is frame 60.
            Assert.Equal((frames.CurrentFrameCount - 1) / 5 * 5, sample.frameNo);
            Assert.NotEqual(0u, sample.checksum);
        }

        [Fact]
        public void Ai_change_hands_players_to_the_robot_brain()
        {
            TestHost.StartOfflineMatch();
            Player robot = ActorManager.Instance.GetPlayer(1);
            float x = robot.transform.position.x;
            PACK_SC_FRAME_UPD_AICHG msg = new PACK_SC_FRAME_UPD_AICHG { frameNo = GameController.Instance.logicFrame.ServerFrameCount };
            // Slots 1 to 3 are set to the robot value and slot 0, the local player, is left at 0.
            // After ten seconds only player 1 is checked to have become a robot and moved.
            msg.aiStatus.array[1] = msg.aiStatus.array[2] = msg.aiStatus.array[3] = 1;
            msg.aiStatus.Length = 4;
            NetworkModule.HandleMessage(msg);
            TestHost.Run(10);
            Assert.True(robot.IsRobot);
            Assert.False(ActorManager.Instance.SelfPlayer().IsRobot);
            Assert.NotEqual(x, robot.transform.position.x);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
        }

        [Theory]
        [InlineData(0, 0)]
        [InlineData(4, 0)]
        [InlineData(5, 1)]
        [InlineData(19, 2)]
        [InlineData(20, 3)]
        [InlineData(99, 3)]
        public void Match_level_is_the_number_of_level_tops_reached(int rankLevel, byte matchLevel)
        {
            // With rank level 5 the match level is 1, and with 20 it is 3. Below 5 it is 0, and
            // above the last threshold it stays 3.
            StaticData.Init();
            Assert.Equal(matchLevel, StaticData.GetMatchLevel(rankLevel));
        }

        [Fact]
        public void Checksum_is_fletcher16_of_the_given_length()
        {
            byte[] data = System.Text.Encoding.ASCII.GetBytes("abcdeXYZ");
            // Only the first 5 bytes, "abcde", are summed. The rest of the array is ignored, which
            // gives the known Fletcher-16 value 0xC8F0.
            Assert.Equal(0xC8F0, CheckSum.Fletcher16(data, 5));
            byte[] longer = new byte[1000];
            for (int i = 0; i < longer.Length; i++)
            {
                longer[i] = 255;
            }
            // All-255 data sums to 0 mod 255 but folds to 255: no ushort overflow on long input.
            Assert.Equal(0xFFFF, CheckSum.Fletcher16(longer, longer.Length));
        }

        [Fact]
        public void Weapon_ability_data_is_kept_per_player_weapon_and_level_zero_padded()
        {
            RoomManager room = new RoomManager();
            room.DeserializePlayersWeaponAbilityData(new[]
            {
                new WeaponAbilitySerializebleData { playerId = 2, weaponId = 5, proficiencyLevel = 1, abilityIndex = 3, abilityLevel = 2 },
                new WeaponAbilitySerializebleData { playerId = 2, weaponId = 5, proficiencyLevel = 1, abilityIndex = 1, abilityLevel = 1 },
                new WeaponAbilitySerializebleData { playerId = 2, weaponId = 5, proficiencyLevel = 1, abilityIndex = 1, abilityLevel = 3 },
            });
            // The array is indexed by ability index and padded with zeros up to the highest index,
            // so indices 1 and 3 give length 4. The later entry for index 1, level 3, replaces
            // level 1. A player with no data returns null.
            Assert.Equal(new short[] { 0, 3, 0, 2 }, room.GetPlayerWeaponAbilityDataByPlayerId(2)[5][1]);
            Assert.Null(room.GetPlayerWeaponAbilityDataByPlayerId(0));
        }
    }
}
