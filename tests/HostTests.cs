using Xunit;

namespace Game.Tests
{
    /// <summary>The host delivers the player's input: a click on a wired control, a held key.</summary>
    public class HostTests
    {
        [Fact]
        public void Commands_ClickTheHallsStartButtonAndHoldAKeyInAMatch()
        {
            BootTests.BootToHall();
            Assert.Equal("", TestHost.Command("click GameHall/MainUI/BottomList/Mask/Buttons/Start"));
            Assert.NotNull(TestHost.Find<LevelPrepareUI>());
            Assert.Null(TestHost.Find<MainUI>());
            // A path that finds nothing and an unknown command say so in one line; the game goes on.
            Assert.Equal("click: no active object at GameHall/MainUI", TestHost.Command("click GameHall/MainUI").Trim());
            Assert.StartsWith("unknown command: jump", TestHost.Command("jump"));

            Player self = TestHost.StartOfflineMatch();
            TestHost.Run(1);
            float x = self.transform.position.x;
            TestHost.Command("key RightArrow down");
            TestHost.Run(0.5f);
            Assert.True(self.transform.position.x > x + 50, x + " -> " + self.transform.position.x);
            TestHost.Command("key RightArrow up");
        }
    }
}
