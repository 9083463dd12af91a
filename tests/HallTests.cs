/*
 * Drives the game hall through its real screens and checks what the player sees and hears. Each
 * test boots to the hall with BootTests.BootToHall, then calls button handlers directly or sends
 * "click" commands through TestHost, advancing time with TestHost.Run or TestHost.RunUntil until a
 * screen, a server reply or a tween has settled. Player state is read back from the
 * UserDataManager singleton, and rankings and renames go through the HTTP request handler to the
 * game server. One ranking test swaps in a fixed server reply and restores the server in a finally
 * block. Sound and animation tests read FMOD state and sample the hall avatar's transforms over
 * time.
 */
using System.Linq;
using System.Net;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The hall's screens, its sounds and its avatar's animations.</summary>
    public class HallTests
    {
        /// <summary>
        /// Reads the singleton on every access rather than caching the object, so the assertions
        /// see whatever SelfData holds after a rename or an equip.
        /// </summary>
        private static UserData Self
        {
            get { return Singleton<UserDataManager>.Instance.SelfData; }
        }

        /// <summary>
        /// Returns the text of the current message tip, or null when no MessageTips object is
        /// active, so a test can compare it directly against an expected toast.
        /// </summary>
        private static string Toast()
        {
            MessageTips tip = TestHost.Find<MessageTips>();
            return tip == null ? null : tip.text.text;
        }

        [Fact]
        public void MainMenu_FoldsItsButtonListAndSwitchesScreens()
        {
            MainUI main = BootTests.BootToHall();
            CurrencyIndicator indicator = UIManager.Instance.indicator;
            // The server's account: a new one holds 100 coins and 10 gems, and no request changes them.
            GameServer.Player account = new GameServer.Player();
            Assert.Equal(account.Coin.ToString(), indicator.CoinNum.text);
            Assert.Equal(account.Gem.ToString(), indicator.DiamondNum.text);

            MainUIBottomList list = main.BottomList;
            // The list starts unfolded, so the first toggle folds the mask to zero width. The
            // second toggle restores 900 and turns the arrow 180 degrees. Each half second of run
            // time lets the fold tween finish before the sizes are read.
            main.onToggleButtonClick();
            TestHost.Run(0.5f);
            Assert.Equal(0f, list._Mask.rectTransform.sizeDelta.x);
            Assert.True(list._Normal.activeSelf);
            Assert.Equal(0f, ZCUtility.GetRotation(list.Arrow), 3);
            main.onToggleButtonClick();
            TestHost.Run(0.5f);
            Assert.Equal(900f, list._Mask.rectTransform.sizeDelta.x);
            Assert.False(list._Normal.activeSelf);
            Assert.Equal(180f, ZCUtility.GetRotation(list.Arrow), 3);

            // Opening the match preparation screen hides both the hall and the currency indicator,
            // and its return button must bring both back.
            main.onStartButtonClick();
            LevelPrepareUI prepare = TestHost.Find<LevelPrepareUI>();
            Assert.False(main.gameObject.activeSelf);
            Assert.False(indicator.gameObject.activeSelf);
            Assert.Equal("开始游戏", prepare.StartGameText.text);
            Assert.Equal(Self.RankScore.ToString(), prepare.TestScoreText.text);
            prepare.onReturnClick();
            Assert.True(main.gameObject.activeSelf);
            Assert.True(indicator.gameObject.activeSelf);

            // A button for a feature that is not open only raises a toast. The hall stays where it
            // is.
            main.OnNoFunctionClick();
            Assert.Equal("未开启", Toast());
        }

        [Fact]
        public void Rename_StoresTheNewNameOnTheServerAndShowsIt()
        {
            MainUI main = BootTests.BootToHall();
            RenamePanel panel = main.renamePanel;
            main.OnPlayerInfoClicked();
            Assert.True(panel.gameObject.activeSelf);
            Assert.Equal(Self.NickName, panel.oldName.text);

            // Confirming with the field still empty must leave the panel open and show this error
            // text.
            panel.ConfirmButtonClicked();
            Assert.Equal("昵称不能为空", panel.errorText.text);

            panel.newNameField.text = "Renamed";
            panel.ConfirmButtonClicked();
            // The rename goes to the server, and the panel closes only after the reply arrives.
            // The wait is capped at 5 seconds, and the host log becomes the failure message.
            Assert.True(TestHost.RunUntil(() => !panel.gameObject.activeSelf, 5), TestHost.Log);
            Assert.Equal("Renamed", Self.NickName);
            Assert.Equal("Renamed", main._PlayerName.text);
            Assert.Equal("昵称修改成功", Toast());

            // The server's own store has the name: its ranking lists the player under it.
            bool ranked = false;
            // A separate ranking request reads the name back, so the check does not rely on the
            // local copy updated above.
            HttpRequestHandler.Instance.GetLevelRankDataRequset(ok => ranked = ok);
            Assert.True(TestHost.RunUntil(() => ranked, 5));
            Assert.Equal("Renamed", Singleton<UserDataManager>.Instance._levelRankDataList.Find(r => r.userid == Self.UserId).name);
        }

        /// <summary>
        /// The cases sit on both sides of the length limit: 14 Latin letters pass and 15 fail,
        /// while 7 of these characters pass and 8 fail. An apostrophe is rejected whatever the
        /// length. A null error means an empty error text and a stored name.
        /// </summary>
        [Theory]
        [InlineData("abcdefghijklmn", null)]
        [InlineData("abcdefghijklmno", "昵称过长")]
        [InlineData("七个汉字的名字", null)]
        [InlineData("八个汉字的新名字", "昵称过长")]
        [InlineData("it's", "昵称中含有非法字符")]
        public void Rename_NameRules(string name, string error)
        {
            MainUI main = BootTests.BootToHall();
            string before = Self.NickName;
            main.OnPlayerInfoClicked();
            main.renamePanel.newNameField.text = name;
            main.renamePanel.ConfirmButtonClicked();
            // Two seconds covers the server round trip for the accepted names. A rejected name
            // never leaves the panel.
            TestHost.Run(2);
            Assert.Equal(error ?? "", main.renamePanel.errorText.text);
            // On rejection the nickname must be exactly what it was before the attempt.
            Assert.Equal(error == null ? name : before, Self.NickName);
        }

        [Fact]
        public void Fashion_TriesOnAndEquipsAnOutfit()
        {
            MainUI main = BootTests.BootToHall();
            HumanoidAnimation avatar = UIManager.Instance.player;
            main.onChangeFashionClick();
            TestHost.Run(0.1f);
            FashionUI ui = TestHost.Find<FashionUI>();
            // The list is built from the fashion rows in order: five entries, the first named
            // "Fashion 15". Index 1 therefore holds row 16 and index 2 holds row 17.
            Assert.Equal(5, ui._fashionList.Count);
            Assert.Equal("Fashion 15", ui._fashionList[0].Name.text);
            // Row 16 has quality 2: the second frame.
            Assert.Same(CommonConfig.Instance.FashionQuailyImage[1], ui._fashionList[1].GetComponent<Image>().sprite);

            // The third outfit, through the host's command: all bear one name, the third is #3.
            FashionItem item = ui._fashionList[2];
            // An empty reply from the host means the click found its object and was delivered.
            // Trying on alone changes the avatar's current fashion and the selection mark, but not
            // the saved avatar ID.
            Assert.Equal("", TestHost.Command("click GameHall/FashionUI/Content/FashionItem(Clone)#3"));
            Assert.Equal("Fashion 17", avatar.CurFashion._Fashion.FashionName);
            Assert.Equal("Fashion 17", ui.FashionName.text);
            Assert.True(item.Select.gameObject.activeSelf);
            Assert.False(ui._fashionList[0].Select.gameObject.activeSelf);
            // This outfit adds a hat under the head and hides the left antenna ball, both done by
            // the try-on itself.
            Assert.NotNull(avatar.transform.Find("upperBodyContainer/head/hat"));
            Assert.False(avatar.alienAntennaBallLeft.gameObject.activeSelf);

            // Equipped: avatar/equip with its index, 17, and the server's gamestate has it.
            Assert.Equal("", TestHost.Command("click GameHall/FashionUI/Change"));
            // Only the Change button saves the outfit. The saved avatar ID changes once the server
            // has answered.
            Assert.True(TestHost.RunUntil(() => Self.AvatarID == 17, 5), TestHost.Log);
            ui.onReturnClick();
            TestHost.Run(0.1f);
            Assert.True(main.gameObject.activeSelf);
            Assert.Equal("Fashion 17", avatar.CurFashion._Fashion.FashionName);
            // After equipping and returning, the head holds exactly one child, so equipping the
            // outfit already tried on does not add a second hat.
            Assert.Single(avatar.transform.Find("upperBodyContainer/head").Cast<Transform>());
        }

        /// <summary>
        /// Reads the Text component at a scene path, so ranking rows are checked by their place in
        /// the hierarchy rather than through the screen's fields.
        /// </summary>
        private static string TextAt(string path)
        {
            return EngineHost.Find(path).GetComponent<Text>().text;
        }

        [Fact]
        public void Rankings_TheRankScreenListsThePlayersAndARowOpensTheirDetails()
        {
            BootTests.BootToHall();
            UserDataManager users = Singleton<UserDataManager>.Instance;
            TestHost.Command("click GameHall/MainUI/BottomList/Mask/Buttons/Rank");
            // The screen opens with the level ranking; its kill rows come when that ranking does.
            Assert.True(TestHost.RunUntil(() => EngineHost.Find("GameHall/RankUI/Kill/RankItem1") != null, 5), TestHost.Log);
            RankItemData first = users._levelRankDataList[0];
            Assert.Equal(first.name, TextAt("GameHall/RankUI/Level/RankItem1/name"));
            Assert.Equal(first.score.ToString(), TextAt("GameHall/RankUI/Level/RankItem1/score"));
            Assert.Equal(users._killRankDataList[0].name, TextAt("GameHall/RankUI/Kill/RankItem1/name"));
            RankItemData self = users._levelRankDataList.Find(r => r.userid == Self.UserId);
            // A row's rank is its one-based place in the level list: the player found at index 4
            // must carry rank 5.
            Assert.Equal(users._levelRankDataList.IndexOf(self) + 1, self.rank);
            Assert.Equal(self.rank.ToString(), TextAt("GameHall/RankUI/SelfLevel/rank"));
            // The player's own rows use the local nickname, not a name from the ranking reply.
            Assert.Equal(Self.NickName, TextAt("GameHall/RankUI/SelfKill/name"));

            // Clicking a row fetches that player's details and opens the info panel. Its match and
            // kill counts come from the fetched user data's DetailData.
            TestHost.Command("click GameHall/RankUI/Level/RankItem1");
            Assert.True(TestHost.RunUntil(() => TestHost.Find<PlayerInfoPanel>() != null, 5), TestHost.Log);
            UserData detail = users.getUserData(first.userid);
            Assert.Equal(first.name, TextAt("GameHall/PlayerInfoPanel/Name"));
            Assert.Equal(detail.DetailData["match_count"].ToString(), TextAt("GameHall/PlayerInfoPanel/Matches"));
            Assert.Equal(detail.DetailData["kill_count"].ToString(), TextAt("GameHall/PlayerInfoPanel/Kills"));
            TestHost.Command("click GameHall/PlayerInfoPanel/Close");
            Assert.Null(TestHost.Find<PlayerInfoPanel>());
            TestHost.Command("click GameHall/RankUI/Return");
            Assert.True(TestHost.Find<MainUI>() != null && TestHost.Find<RankUI>() == null);
        }

        [Fact]
        public void Rankings_ReadScoreBeforeLevelAndCacheUnknownPlayers()
        {
            BootTests.BootToHall();
            UserDataManager users = Singleton<UserDataManager>.Instance;
            // The server answers only this reply until Restore. Player 7 has a score of 300, while
            // player 8 has no score field, only level 3.
            HttpListener server = BootTests.ServeOnly("{\"tops\":[{\"userId\":7,\"level\":4,\"score\":300,\"icon\":2,\"nickName\":\"a\"},"
                + "{\"userId\":8,\"level\":3,\"icon\":0,\"nickName\":\"b\"}],\"userRank\":40}");
            try
            {
                bool done = false;
                HttpRequestHandler.Instance.GetLevelRankDataRequset(ok => done = ok);
                Assert.True(TestHost.RunUntil(() => done, 5), TestHost.Log);
            }
            finally
            {
                // Runs even when the wait fails, so the next test talks to the normal server
                // again.
                BootTests.Restore(server);
            }
            // Without a score the level stands in its place: 300 comes from player 7's score and 3
            // from player 8's level. Ranks follow list order, giving 1 and 2.
            Assert.Equal(new[] { 300, 3 }, users._levelRankDataList.ConvertAll(r => r.score));
            Assert.Equal(new[] { 1, 2 }, users._levelRankDataList.ConvertAll(r => r.rank));
            // A player not seen before is cached from the ranking entry, taking its nickname and
            // its level as the rank level.
            Assert.Equal("b", users.getUserData(8).NickName);
            Assert.Equal(3, users.getUserData(8).RankLevel);
            // userRank 40 becomes the player's own level rank, while the name comes from the local
            // data.
            Assert.Equal(40, users.SelfLevelRankData.rank);
            Assert.Equal(Self.NickName, users.SelfLevelRankData.name);
        }

        [Fact]
        public void Sound_MenuMusicPlaysMutesStackAndButtonsClick()
        {
            MainUI main = BootTests.BootToHall();
            MenuSoundManager sound = SoundManager<MenuSoundManager>.Instance;
            // The music event is a private field of the generic base class, so it is read through
            // reflection on SoundManager<MenuSoundManager> rather than on the derived type.
            FieldInfo bgmField = typeof(SoundManager<MenuSoundManager>).GetField("BGMEvent", BindingFlags.NonPublic | BindingFlags.Instance);
            FMOD.Studio.EventInstance bgm = (FMOD.Studio.EventInstance)bgmField.GetValue(sound);
            Assert.Equal("event:/Music/mainmenu", bgm.Path);
            Assert.True(bgm.IsPlaying);

            FMOD.Studio.VCA ui;
            FMODUnity.RuntimeManager.StudioSystem.getVCA("vca:/ui", out ui);
            // Mutes are counted: after two mutes, one unmute still leaves the ui VCA at 0, and
            // only the second unmute restores full level 1.
            sound.SetMute(true);
            sound.SetMute(true);
            sound.SetMute(false);
            Assert.Equal(0f, ui.FaderLevel);
            sound.SetMute(false);
            Assert.Equal(1f, ui.FaderLevel);

            // Clearing the log first ensures the click sound found afterwards came from this
            // button press.
            TestHost.ClearLog();
            main.transform.Find("BottomList/Mask/Buttons/Start").GetComponent<Button>().onClick.Invoke();
            Assert.True(TestHost.Logged("FMOD one-shot event:/UI_SFX/common/click"), TestHost.Log);
        }

        [Fact]
        public void Animation_TheHallAvatarWalksAndJumps()
        {
            BootTests.BootToHall();
            HumanoidAnimation avatar = UIManager.Instance.player;
            AnimationControllerInMainUI controller = avatar.GetComponent<AnimationControllerInMainUI>();
            AnimationPoint leg = avatar.legWalkTarget1;
            Vector2 rest = leg.GetDefaultPosition();

            // An animation name the controller does not know returns false and starts nothing.
            Assert.False(controller.PlayAnimationWithAnimationName("Dance"));
            Assert.True(controller.PlayAnimationWithAnimationName("LegWalk1"));
            // Waypoints (0,0) (6,4) (0,0) over 0.5 s, looping: a quarter of the way round is halfway out.
            TestHost.Run(0.125f);
            Vector2 offset = ZCUtility.GetPosition(leg) - rest;
            Assert.InRange(offset.x, 2.5f, 3.5f);
            Assert.InRange(offset.y, 1.6f, 2.4f);
            // Another half second runs a full loop more, and the animation must still be playing
            // until it is stopped.
            TestHost.Run(0.5f);
            Assert.True(leg.isPlaying);
            controller.StopAnimationWithAnimationName("LegWalk1");
            Assert.False(leg.isPlaying);

            // Sequence of a tween, a delay and a spawn of a tween and a move: the upper body
            // squashes and recovers, the torso moves.
            float lowest = 1;
            Assert.True(controller.PlayAnimationWithAnimationName("Jump", false));
            // The predicate always returns false, so the whole second runs while the smallest y
            // scale is recorded at every step.
            TestHost.RunUntil(() => { lowest = Mathf.Min(lowest, avatar.upperBodyContainer.localScale.y); return false; }, 1);
            Assert.InRange(lowest, 0.89f, 0.92f);
            // By the end the squash has fully recovered to scale 1 and the torso rests at (0, 2).
            Assert.Equal(1f, avatar.upperBodyContainer.localScale.y, 3);
            Assert.Equal(new Vector2(0, 2), ZCUtility.GetPosition(avatar.transform.Find("upperBodyContainer/torso")));
        }
    }
}
