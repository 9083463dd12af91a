/*
 * Checks that a recorded match replays to the same result, and that the physics debug view draws
 * the live world. The replay test plays a match for four seconds and saves its frame count and
 * player positions. On quit the match is taped. The test then loads the game scene in replay mode
 * and compares frames and positions once the tape runs out.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The match tape and its replay, the physics debug view.</summary>
    public class ReplayTests
    {
        private static string[] Positions()
        {
            // Gives one string per player index from 0 to PlayerCount − 1, so the two runs are
            // compared in the same player order.
            return Enumerable.Range(0, RoomManager.Instance.PlayerCount).Select(i => ActorManager.Instance.GetPlayer(i).Body.Position.ToString()).ToArray();
        }

        [Fact]
        public void A_recorded_match_replays_to_the_same_positions()
        {
            NetworkTests.StartMatchFromHall("dramevo");
            TestHost.Run(4);
            uint frames = GameController.Instance.logicFrame.CurrentFrameCount;
            string[] positions = Positions();
            EngineHost.Quit(); // FrameCassette.Save on quit

            // A fresh game scene with replayMode set plays the saved tape instead of a live match.
            TestHost.Load("game");
            GameController.Instance.replayMode = true;
            Assert.True(TestHost.RunUntil(() => GameController.Instance.logicFrame.CurrentFrameCount >= frames, 30), TestHost.Log);
            TestHost.Run(1); // the tape has ended: no frame runs past it
            Assert.Equal(frames, GameController.Instance.logicFrame.CurrentFrameCount);
            Assert.Equal(positions, Positions());
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
            EngineHost.Reset();
        }

        [Fact]
        public void Physics_debug_view_on_the_camera_draws_the_running_world()
        {
            NetworkTests.StartMatchFromHall("dramevo");
            ZCPhysicsDebug debug = Camera.main.GetComponent<ZCPhysicsDebug>();
            debug.enabled = true;
            TestHost.Run(0.5f);
            // debugView is a private field, so it is read through reflection.
            ZCDebugViewUnity view = (ZCDebugViewUnity)typeof(ZCPhysicsDebug).GetField("debugView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(debug);
            int bodies = SceneSingletonRequireExisting<PhysicWorld>.Instance.World.BodyList.Count;
            // a cross (two lines) on each body's centre of mass, and more for contacts
            Assert.True(view.Lines.Count >= 2 * bodies, view.Lines.Count + " lines for " + bodies + " bodies");
            Assert.StartsWith("Bodies: " + bodies, view.PanelText);
            Assert.False(TestHost.Logged("Exception"), TestHost.Log);
            EngineHost.Reset();
        }
    }
}
