// Stand-in for the Unity engine (UnityEngine.Resources): loads files under the Resources folder.
// <path>.json is a prefab (see PrefabLoader for the format): a GameObject template kept out of the scene, or the
// component of the asked type on its root; for a ScriptableObject type it is that object's fields.
// <path>.bytes / <path>.txt is a TextAsset. A missing Sprite is a new blank Sprite; anything else missing is null.
// The folder: env GAME_RESOURCES, else the first "Resources" folder found walking up from the current
// directory, then from the program's directory.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static string root;

        internal static string Root
        {
            get
            {
                if (root == null)
                {
                    root = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                    if (string.IsNullOrEmpty(root))
                    {
                        root = FindUp(Directory.GetCurrentDirectory()) ?? FindUp(AppContext.BaseDirectory);
                    }
                    if (root == null)
                    {
                        Debug.LogError("No Resources folder found (set GAME_RESOURCES).");
                        root = "";
                    }
                }
                return root;
            }
        }

        private static string FindUp(string dir)
        {
            for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                string candidate = Path.Combine(d.FullName, "Resources");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        internal static Object Load(string path, Type type)
        {
            bool dataObject = typeof(ScriptableObject).IsAssignableFrom(type);
            string key = (dataObject ? type.FullName + ":" : "") + path;
            Object asset;
            if (!cache.TryGetValue(key, out asset))
            {
                asset = LoadFile(path, type, dataObject);
                if (asset != null)
                {
                    asset.name = Path.GetFileName(path);
                    cache[key] = asset;
                }
            }
            GameObject prefab = asset as GameObject;
            if ((object)prefab != null && typeof(Component).IsAssignableFrom(type))
            {
                return prefab.GetComponent(type);
            }
            if (asset == null && type == typeof(Sprite))
            {
                if (!cache.TryGetValue("blank sprite:" + path, out asset))
                {
                    asset = new Sprite();
                    asset.name = Path.GetFileName(path);
                    cache["blank sprite:" + path] = asset;
                }
            }
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        private static Object LoadFile(string path, Type type, bool dataObject)
        {
            if (Root.Length == 0)
            {
                return null;
            }
            string file = Path.Combine(Root, path);
            if (File.Exists(file + ".json"))
            {
                return dataObject ? PrefabLoader.LoadObject(file + ".json", type) : PrefabLoader.LoadPrefab(file + ".json");
            }
            if (File.Exists(file + ".bytes"))
            {
                return new TextAsset(File.ReadAllBytes(file + ".bytes"));
            }
            if (File.Exists(file + ".txt"))
            {
                return new TextAsset(File.ReadAllBytes(file + ".txt"));
            }
            return null;
        }

        // Nothing is unloaded: loaded assets stay cached. The operation is already done.
        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true, progress = 1f };
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }
    }
}
