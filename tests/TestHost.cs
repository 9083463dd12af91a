using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep global state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Joins the game to the engine stand-in as host/ does, with the game servers' stand-in running
    /// in this process on free ports of 127.0.0.1, and keeps the engine's log for the tests to read.
    /// </summary>
    public static class TestHost
    {
        public static readonly string HttpPrefix;
        public static readonly int TcpPort;
        private static GameServer.HttpService http;
        private static readonly LogWriter log = new LogWriter();

        /// <summary>Game time runs this many times faster than real time while stepping.</summary>
        public static float Speed = 4;

        // Sets the servers' addresses before any test can touch the game's NetworkProperty.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Initialize()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(TestHost).TypeHandle);
        }

        static TestHost()
        {
            HttpPrefix = "http://127.0.0.1:" + FreePort() + "/zcgo/";
            TcpPort = FreePort();
            Environment.SetEnvironmentVariable("GAME_HTTP_SERVER", HttpPrefix);
            Environment.SetEnvironmentVariable("GAME_SERVER_IP", "127.0.0.1");
            Environment.SetEnvironmentVariable("GAME_SERVER_PORT", TcpPort.ToString());
            string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Process.GetCurrentProcess().Id);
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_RESOURCES")))
            {
                // The tests run from the build output, outside the repository: point the engine at its Resources.
                Environment.SetEnvironmentVariable("GAME_RESOURCES", Path.Combine(SourceDirectory(), "..", "Resources"));
            }
            Console.SetOut(log);
            StartHttp();
            new GameServer.LockstepServer(TcpPort, 4, 500, 20).Start();
        }

        public static void StartHttp()
        {
            http = new GameServer.HttpService(HttpPrefix);
            http.Start();
        }

        public static void StopHttp()
        {
            http.Stop();
        }

        /// <summary>A fresh engine with the named scene loaded, as the host starts it.</summary>
        public static void Load(string scene)
        {
            EngineHost.Reset();
            ClearLog();
            EngineHost.LoadFirstScene(scene);
        }

        /// <summary>
        /// An offline match (GAME_NETWORK=mock): the first scene's lasting objects, then the start request
        /// LevelPrepareUI sends once connected; runs until the match has started and one second more.
        /// </summary>
        public static Player StartOfflineMatch()
        {
            Environment.SetEnvironmentVariable("GAME_NETWORK", "mock");
            TestHost.Load("load");
            new GameObject("UIManager").AddComponent<UIManager>();
            new GameObject("Loading").AddComponent<Loading>();
            new GameObject("TipsManager").AddComponent<TipsManager>();
            new GameObject("NetworkModule").AddComponent<NetworkModule>();
            StaticData.Init();
            NetworkModule.Instance.Connect();
            NetworkModule.Instance.SendGameMsg(NetworkMessage.MsgAllocator.Allocator<MessageDefinition.PACK_CS_START_MATCH_REQ>.Alloc());
            Environment.SetEnvironmentVariable("GAME_NETWORK", null);
            Assert.True(TestHost.RunUntil(() => GameController.Instance != null && GameController.Instance.logicFrame.CurrentFrameCount > 0, 20), TestHost.Log);
            TestHost.Run(1);
            return ActorManager.Instance.SelfPlayer();
        }

        /// <summary>A player's command, as the host reads it from standard input; what it printed.</summary>
        public static string Command(string line)
        {
            StringWriter output = new StringWriter();
            Commands.Run(line, output);
            return output.ToString();
        }

        /// <summary>Steps the player loop until the condition holds; false if game time ran out first.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            float end = Time.time + maxSeconds;
            float start = Time.time;
            while (!condition())
            {
                if (Time.time >= end)
                {
                    return false;
                }
                EngineHost.Step();
                int ahead = (int)((Time.time - start) * 1000 / Speed - clock.ElapsedMilliseconds);
                if (ahead > 0)
                {
                    Thread.Sleep(ahead);
                }
            }
            return true;
        }

        public static void Run(float seconds)
        {
            RunUntil(() => false, seconds);
        }

        public static string Log
        {
            get { lock (log) { return log.Text.ToString(); } }
        }

        public static bool Logged(string text)
        {
            return Log.Contains(text);
        }

        public static void ClearLog()
        {
            lock (log)
            {
                log.Text.Clear();
            }
        }

        public static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        private static string SourceDirectory([CallerFilePath] string file = "")
        {
            return Path.GetDirectoryName(file);
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private class LogWriter : TextWriter
        {
            public readonly StringBuilder Text = new StringBuilder();

            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }

            public override void Write(char value)
            {
                lock (this)
                {
                    Text.Append(value);
                }
            }

            public override void Write(string value)
            {
                lock (this)
                {
                    Text.Append(value);
                }
            }
        }
    }
}
