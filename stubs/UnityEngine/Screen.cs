// Stand-in for the Unity engine (UnityEngine.Screen, SleepTimeout, SystemInfo, Input, KeyCode, LayerMask,
// NetworkReachability, Rigidbody): the device as seen by the game on a desktop without a window.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>Pixel size of the (virtual) screen; the host may change it.</summary>
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 96f; // a desktop monitor's
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }

        /// <summary>Stable per machine and user: a hash of the machine and user names.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    /// <summary>The keys the host says are held (EngineHost.SetKey); a change shows from the next frame on.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> wanted = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down)
            {
                wanted.Add(key);
            }
            else
            {
                wanted.Remove(key);
            }
        }

        // At the start of a frame: GetKeyDown/GetKeyUp answer true for the keys changed since the last one.
        internal static void NextFrame()
        {
            pressed.Clear();
            pressed.UnionWith(wanted);
            pressed.ExceptWith(held);
            released.Clear();
            released.UnionWith(held);
            released.ExceptWith(wanted);
            held.Clear();
            held.UnionWith(wanted);
        }

        internal static void Reset()
        {
            wanted.Clear();
            NextFrame();
        }
    }

    public enum KeyCode
    {
        UpArrow = 273,
        RightArrow = 275,
        LeftArrow = 276,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        O = 111,
        R = 114,
        T = 116,
        Y = 121,
    }

    public static class LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>
        /// Index of a named layer. The built-in layers keep their numbers; any other name is taken
        /// as a user layer of the project and gets the next free number from 8 on.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            int index = names.IndexOf(layerName);
            if (index >= 0 && layerName.Length > 0)
            {
                return index;
            }
            names.Add(layerName);
            return names.Count - 1;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    /// <summary>Only named in a cast of null; the game's physics is its own.</summary>
    public class Rigidbody : Component
    {
    }
}
