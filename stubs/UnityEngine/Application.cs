// Stand-in for the Unity engine (UnityEngine.Application): facts about the running player.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string dataPath;

        // True while EngineHost runs the player loop.
        public static bool isPlaying { get; internal set; }

        public static bool isMobilePlatform
        {
            get { return false; }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        // GAME_DATA_DIR when set, otherwise a folder under the system temp dir; created on first use.
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Path.GetTempPath(), "game-data");
                    }
                    Directory.CreateDirectory(path);
                    dataPath = path;
                }
                return dataPath;
            }
        }
    }
}
