// Stand-in for the platform SDK's key-value store (com.BoomSDKPlatform.BoomPrefs): string values kept as a
// JSON object in BoomPrefs.json under Application.persistentDataPath, read at first use and written on each set.
using System.IO;
using Weldarix.JSON;

namespace com.BoomSDKPlatform
{
    public static class BoomPrefs
    {
        private static JSONObject values;

        private static string FilePath
        {
            get { return Path.Combine(UnityEngine.Application.persistentDataPath, "BoomPrefs.json"); }
        }

        private static JSONObject Values
        {
            get
            {
                if (values == null)
                {
                    values = (File.Exists(FilePath) ? JSONObject.Parse(File.ReadAllText(FilePath)) : null) ?? new JSONObject();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        /// <summary>The stored string, or null when the key was never set.</summary>
        public static string GetString(string key)
        {
            return Values.GetString(key);
        }

        public static void SetString(string key, string value)
        {
            Values.Add(key, value);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, Values.ToString());
        }
    }
}
