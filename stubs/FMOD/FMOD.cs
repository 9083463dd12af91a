// Stand-in for the FMOD Studio sound engine and its Unity integration (FMOD, FMOD.Studio, FMODUnity):
// no sound is played; event instances and VCAs only keep their state, and a one-shot is logged.
using System;
using UnityEngine;

namespace FMOD
{
    public enum RESULT
    {
        OK,
        ERR_INVALID_HANDLE,
    }
}

namespace FMOD.Studio
{
    public enum STOP_MODE
    {
        ALLOWFADEOUT,
        IMMEDIATE,
    }

    public class EventInstance
    {
        public EventInstance(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
        public bool IsPlaying { get; private set; }
        public bool IsReleased { get; private set; }

        public RESULT start()
        {
            if (IsReleased)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            IsPlaying = true;
            return RESULT.OK;
        }

        public RESULT stop(STOP_MODE mode)
        {
            if (IsReleased)
            {
                return RESULT.ERR_INVALID_HANDLE;
            }
            IsPlaying = false;
            return RESULT.OK;
        }

        /// <summary>Frees the instance; it keeps playing until stopped, as in FMOD, but can't be used again.</summary>
        public RESULT release()
        {
            IsReleased = true;
            return RESULT.OK;
        }
    }

    public class VCA
    {
        public VCA(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
        public float FaderLevel { get; private set; } = 1f;

        public RESULT setFaderLevel(float volume)
        {
            FaderLevel = volume;
            return RESULT.OK;
        }
    }

    public class System
    {
        private readonly global::System.Collections.Generic.Dictionary<string, VCA> vcas = new global::System.Collections.Generic.Dictionary<string, VCA>();

        /// <summary>The VCA at the path (made at first request).</summary>
        public RESULT getVCA(string path, out VCA vca)
        {
            if (!vcas.TryGetValue(path, out vca))
            {
                vca = new VCA(path);
                vcas.Add(path, vca);
            }
            return RESULT.OK;
        }
    }
}

namespace FMODUnity
{
    /// <summary>Marks a string field that holds an FMOD event path.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }

    public static class RuntimeManager
    {
        public static FMOD.Studio.System StudioSystem { get; } = new FMOD.Studio.System();

        public static FMOD.Studio.EventInstance CreateInstance(string path)
        {
            return new FMOD.Studio.EventInstance(path);
        }

        public static void PlayOneShot(string path, Vector3 position = default(Vector3))
        {
            Debug.Log("FMOD one-shot " + path);
        }

        public static void PlayOneShotAttached(string path, GameObject gameObject)
        {
        }

        public static void AttachInstanceToGameObject(FMOD.Studio.EventInstance instance, Transform transform, Rigidbody rigidBody = null)
        {
        }
    }
}
