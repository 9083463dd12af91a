/*
 * Provides the shared FMOD sound manager base, with one instance per subclass type. Awake
 * registers the instance, maps BGM types to event paths from the inspector and looks up three
 * VCAs. BGM plays as one replaceable instance. Looping sounds are cached by event path, so playing
 * one again restarts the same instance. Losing focus mutes through the virtual SetMute, so
 * subclass counters see it. OnDestroy stops and releases everything and clears the instance.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BGMPathDefinition
{
    public BGMType ambientAudioType;
    [FMODUnity.EventRef]
    public string path;
}

public abstract class SoundManager<T> : MonoBehaviour where T : Component
{
    /// <summary>
    /// Static per closed generic type, so GameSoundManager and MenuSoundManager each keep their own
    /// instance.
    /// </summary>
    protected static T _instance;

    [SerializeField]
    protected BGMPathDefinition[] BGMPathDefinitions;

    protected Dictionary<BGMType, string> BGMPathDict;

    protected FMOD.Studio.EventInstance BGMEvent;

    protected FMOD.Studio.VCA sfxVCA;
    protected FMOD.Studio.VCA musicVCA;
    protected FMOD.Studio.VCA game_sfxVCA; //试炼场界面音量开关效果器


    protected Dictionary<string, FMOD.Studio.EventInstance> loopingSoundEvents = new Dictionary<string, FMOD.Studio.EventInstance>();

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                // Searches only when unset, and can still return null if no such component exists
                // in the scene.
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }

    public static bool DoesInstanceExist
    {
        get
        {
            // Does not search, so it stays false until Awake or the Instance getter has set the
            // field.
            return _instance != null;
        }
    }

    protected virtual void Awake()
    {
        _instance = GetComponent<T>();

        BGMPathDict = new Dictionary<BGMType, string>();
        foreach (BGMPathDefinition def in BGMPathDefinitions)
        {
            // Add throws on a repeated BGMType, so each type may appear only once in the inspector
            // array.
            BGMPathDict.Add(def.ambientAudioType, def.path);
        }


        FMODUnity.RuntimeManager.StudioSystem.getVCA("vca:/game_sfx", out game_sfxVCA);
        FMODUnity.RuntimeManager.StudioSystem.getVCA("vca:/ui", out sfxVCA);
        FMODUnity.RuntimeManager.StudioSystem.getVCA("vca:/music", out musicVCA);
    }

    protected virtual void OnDestroy()
    {
        StopAndReleaseAllLoops();
        if (BGMEvent != null)
        {
            BGMEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            BGMEvent.release();
        }
        _instance = null;
    }

    void OnApplicationFocus(bool focus)
    {
        SetMute(!focus);
    }

    public virtual void StopAndReleaseAllLoops()
    {
        foreach (FMOD.Studio.EventInstance eventInst in loopingSoundEvents.Values)
        {
            if (eventInst == null)
                continue;

            eventInst.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            eventInst.release();
        }

        loopingSoundEvents.Clear();
    }

    public virtual void SetMute(bool muteAll)
    {
        SetMute(muteAll, muteAll, muteAll);
    }
    public virtual void SetMute(bool BGM_mute,bool UI_mute,bool GAME_SFX_mute)
    {
        if (sfxVCA != null)
            sfxVCA.setFaderLevel(UI_mute ? 0 : 1f);
        if (musicVCA != null)
            musicVCA.setFaderLevel(BGM_mute ? 0 : 1f);
        if (game_sfxVCA != null)
            game_sfxVCA.setFaderLevel(GAME_SFX_mute ? 0 : 1f);
    }

    public virtual void PlayBGM(BGMType type)
    {
        // An unknown type is ignored and the current BGM keeps playing.
        if (BGMPathDict.ContainsKey(type))
        {
            if (BGMEvent != null)
            {
                BGMEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                BGMEvent.release();
            }
            // The old track has already been faded out and released, so only one BGM instance is
            // held at a time.
            BGMEvent = FMODUnity.RuntimeManager.CreateInstance(BGMPathDict[type]);
            BGMEvent.start();
        }
    }

    public virtual void PlaySoundOnce(string sound)
    {
        if (string.IsNullOrEmpty(sound)) return;
        FMODUnity.RuntimeManager.PlayOneShot(sound);
    }

    public virtual FMOD.Studio.EventInstance PlayLoopSounds(string sound)
    {
        if (HavaEventInstance(sound))
        {
            // A path that is already cached restarts its instance instead of creating a second
            // one.
            loopingSoundEvents[sound].start();
            return loopingSoundEvents[sound];
        }
        else
        {
            FMOD.Studio.EventInstance newInstance = FMODUnity.RuntimeManager.CreateInstance(sound);
            newInstance.start();
            loopingSoundEvents[sound] = newInstance;
            return newInstance;
        }
    }

    public virtual bool StopSound(string sound)
    {
        if (HavaEventInstance(sound))
        {
            FMOD.RESULT result = loopingSoundEvents[sound].stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            loopingSoundEvents[sound].release();
            loopingSoundEvents.Remove(sound);
            // Returns true only when the stop call reported OK; the entry is released and removed
            // either way. A path that is not cached returns false.
            return result == FMOD.RESULT.OK;
        }

        return false;
    }

    protected virtual bool HavaEventInstance(string sound)
    {
        // A cached entry that is null counts as absent.
        return loopingSoundEvents.ContainsKey(sound) && loopingSoundEvents[sound] != null;
    }
}
