/*
 * Extends the shared SoundManager base with in-game sound: 3D one-shots at a point or on an
 * object, loops attached to a transform, and raw instances. A pause counter gates muting.
 * Instances made by CreateInstance are recorded so OnDestroy can stop and release them after the
 * base cleanup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSoundManager : SoundManager<GameSoundManager>
{
    protected int pauseCalled = 0;

    public bool isPaused
    {
        get { return pauseCalled > 0; }
    }

    protected List<FMOD.Studio.EventInstance> eventInstances = new List<FMOD.Studio.EventInstance>();

    void OnEnable()
    {
        PlayBGM(BGMType.IngamePlay);
        // The counter is set to 1 so that the SetMute(false) below drops it to 0 and unmutes all
        // three VCAs.
        pauseCalled = 1;
        SetMute(false);
    }

    public override void SetMute(bool muteAll)
    {
        if (!muteAll && pauseCalled > 0)
        {
            pauseCalled--;
        }
        // A second mute while already paused returns here, so the counter stays at 1 and a single
        // SetMute(false) unmutes again.
        if (isPaused && muteAll)
            return;
        base.SetMute(muteAll);
        if (muteAll)
        {
            pauseCalled++;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        foreach (FMOD.Studio.EventInstance eventInst in eventInstances)
        {
            if (null != eventInst)
            {
                eventInst.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
                eventInst.release();
            }
        }
    }

    public void PlaySoundOnce3D(string sound, Vector3 position)
    {
        if (String.IsNullOrEmpty(sound))
            return;
        FMODUnity.RuntimeManager.PlayOneShot(sound, position);
    }

    public void PlaySoundOnce3D(string sound, GameObject objToAttached)
    {
        if (String.IsNullOrEmpty(sound))
            return;
        FMODUnity.RuntimeManager.PlayOneShotAttached(sound, objToAttached);
    }

    public FMOD.Studio.EventInstance PlayLoopSounds3D(string sound, Transform objectToAttach)
    {
        FMOD.Studio.EventInstance eventInstance = PlayLoopSounds(sound);
        if (eventInstance != null)
            FMODUnity.RuntimeManager.AttachInstanceToGameObject(eventInstance, objectToAttach, null);
        return eventInstance;
    }

    public FMOD.Studio.EventInstance CreateInstance(string sound)
    {
        FMOD.Studio.EventInstance eventInstance = FMODUnity.RuntimeManager.CreateInstance(sound);
        // The instance is not started here; it is listed only so OnDestroy stops and releases it.
        eventInstances.Add(eventInstance);
        return eventInstance;
    }
}
