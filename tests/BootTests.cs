using System;
using System.Net;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The first scene's start, login and its error paths, the server check, analytics.</summary>
    public class BootTests
    {
        /// <summary>
        /// The first scene, as at the program's start. The game's plain singletons outlive the engine's
        /// reset: they are made again, as a new process would (the platform bridge the GameManager holds
        /// and the request dispatcher the handler reports network errors to belong to the new engine).
        /// </summary>
        internal static void StartGame()
        {
            TestHost.Load("Splash");
            typeof(GameManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(HttpRequestHandler).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, new HttpRequestHandler());
        }

        /// <summary>The first scene from the start, through the splash and login, to the hall's main menu.</summary>
        internal static MainUI BootToHall()
        {
            StartGame();
            Assert.True(TestHost.RunUntil(() => TestHost.Find<MainUI>() != null && TestHost.Find<MainUI>()._PlayerName.text.Length > 0, 20), TestHost.Log);
            return TestHost.Find<MainUI>();
        }

        private static string Toast()
        {
            MessageTips tip = TestHost.Find<MessageTips>();
            return tip == null ? null : tip.text.text;
        }

        [Fact]
        public void Login_LoadsTheHallWithThePlayersNameAndCurrency()
        {
            MainUI main = BootToHall();

            UserData self = Singleton<UserDataManager>.Instance.SelfData;
            Assert.NotEqual(0, self.UserId);
            // The SDK's nickname at the first login; the server keeps the player's name after that.
            Assert.NotEmpty(self.NickName);
            Assert.Equal(self.NickName, main._PlayerName.text);
            Assert.Equal(self.CoinNum.ToString(), UIManager.Instance.indicator.CoinNum.text);
            Assert.NotNull(HttpRequestHandler.Instance.SessionToken);
            // The splash is gone; the managers of the first scene came along.
            Assert.Null(TestHost.Find<Splash>());
            Assert.NotNull(TipsManager.Instance);
            Assert.NotNull(NetworkModule.Instance);
            Assert.Null(Loading.Instance.CurrentLoadingUI);
            Assert.True(TestHost.Logged("[http] session/withSDK"));
        }

        [Fact]
        public void Login_WithTheServerDown_ReportsTheNetworkErrorAndStaysOnTheSplash()
        {
            TestHost.StopHttp();
            try
            {
                StartGame();
                // The login is answered: its failure shows, as for a refused login.
                Assert.True(TestHost.RunUntil(() => Toast() != null, 15), TestHost.Log);
                Assert.Equal("登录失败", Toast());
                Assert.True(TestHost.Logged("sending request network error"), TestHost.Log);
                Assert.Null(TestHost.Find<CommonConfig>());
                Assert.NotNull(TestHost.Find<Splash>());
            }
            finally
            {
                TestHost.StartHttp();
            }
        }

        [Fact]
        public void Login_WhenTheSdkNeverAnswersInit_RetriesFiveTimesThenToasts()
        {
            StartGame();
            EngineHost.Step();
            // The SDK answers on the next frame by a message to the bridge object: with the object
            // inactive, the answer finds no one, as if the SDK never called back.
            AndroidBridge.Instance.gameObject.SetActive(false);
            Assert.True(TestHost.RunUntil(() => Toast() != null, 20), TestHost.Log);
            Assert.Equal("初始化失败", Toast());
            // 8.4 s of splash, then the first try and five more one second apart.
            Assert.InRange(Time.time, 13.3f, 13.6f);
            Assert.Null(TestHost.Find<CommonConfig>());
        }

        [Theory]
        [InlineData("{\"error\":{\"code\":\"maintenance\",\"message\":\"down\"}}", "maintenance", "服务器维护中")]
        [InlineData("{\"error\":{\"code\":\"version\",\"message\":\"old\"}}", "version", "第一次测试已结束，感谢您的参与和支持")]
        [InlineData("{\"error\":{\"code\":\"forbidden\",\"message\":\"closed\"}}", "forbidden", "每日10:00~24:00开放测试")]
        [InlineData("{\"error\":{\"code\":\"token\",\"message\":\"bad\"}}", "token", "登录失败")]
        // A code without a message is not read: it counts as unknown.
        [InlineData("{\"error\":{\"code\":\"maintenance\"}}", "unkonwn", "登录失败")]
        public void Login_ServerErrorCodes_ShowTheirToast(string reply, string code, string toast)
        {
            HttpListener server = ServeOnly(reply);
            try
            {
                StartGame();
                Assert.True(TestHost.RunUntil(() => Toast() != null, 15), TestHost.Log);
                Assert.Equal(toast, Toast());
                Assert.Equal(code, HttpRequestHandler.Instance.LastServerErrorCode);
                Assert.Null(TestHost.Find<CommonConfig>());
            }
            finally
            {
                Restore(server);
            }
        }

        /// <summary>In place of the servers' stand-in, a server that gives every request this reply.</summary>
        internal static HttpListener ServeOnly(string reply)
        {
            TestHost.StopHttp();
            HttpListener server = new HttpListener();
            server.Prefixes.Add(TestHost.HttpPrefix);
            server.Start();
            server.BeginGetContext(ar => Answer(server, ar, reply), null);
            return server;
        }

        internal static void Restore(HttpListener server)
        {
            server.Close();
            TestHost.StartHttp();
        }

        private static void Answer(HttpListener server, IAsyncResult ar, string reply)
        {
            HttpListenerContext context;
            try
            {
                context = server.EndGetContext(ar);
                server.BeginGetContext(next => Answer(server, next, reply), null);
            }
            catch (Exception)
            {
                return; // closed
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        [Fact]
        public void ServerCheck_CallsBackWhenTheServerIsUp()
        {
            StartGame();
            bool up = false;
            HttpRequestHandler.Instance.DoUpRequest(() => up = true);
            Assert.True(TestHost.RunUntil(() => up, 5), TestHost.Log);
            Assert.True(TestHost.Logged("[http] up -> {\"status\":\"up\"}"));
        }

        [Fact]
        public void Analytics_LoginAndMenuEventsGoToTheSdk()
        {
            MainUI main = BootToHall();
            int id = Singleton<UserDataManager>.Instance.SelfID;
            Assert.True(TestHost.Logged("TalkingDataHandler.SetAccountId(" + id + ", 1)"), TestHost.Log);
            Assert.True(TestHost.Logged("TalkingDataHandler.LogCommon(0002)"));

            main.onStartButtonClick();
            Assert.True(TestHost.Logged("TalkingDataHandler.LogCommon(0101)"));
        }
    }
}
