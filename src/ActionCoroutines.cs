using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The actions as plain IEnumerators, with no owner. ZCUtility's Create*Action forms are built on
/// these. inLogicFrame picks the clock an action measures its time on: true advances by
/// LogicFrame.FrameDeltaInSecond per step, false by Time.deltaTime. An action takes one step per
/// frame of whatever runs it (ZCUtility.StartAction or CoroutineUtility.StartCoroutine).
/// </summary>
public static class ActionCoroutines
{
    // Float time sums fall a hair short of the total (3 x 1/30 < 0.1), so an action ends once it
    // is within this many seconds of its duration.
    private const float TimeEpsilon = 0.0001f;

    public static IEnumerator CallbackAction(Action callback)
    {
        if (callback != null)
        {
            callback();
        }
        yield break;
    }

    public static IEnumerator DelayAction(bool inLogicFrame, float duration)
    {
        float elapsed = 0f;
        while (elapsed < duration - TimeEpsilon)
        {
            yield return null;
            elapsed += DeltaTime(inLogicFrame);
        }
    }

    /// <summary>
    /// Moves the local position by offset, from where the transform is when the action starts.
    /// </summary>
    public static IEnumerator MoveByAction(bool inLogicFrame, Transform target, Vector2 offset, float duration, EaseType easeType)
    {
        Vector2 from = Vector2.zero;
        return Tween(inLogicFrame, duration, easeType,
            () => { from = target.GetPosition(); },
            ratio => { target.SetPosition(from + offset * ratio); });
    }

    public static IEnumerator ScaleToAction(bool inLogicFrame, Transform target, float scale, float duration, EaseType easeType)
    {
        return ScaleTo(inLogicFrame, target, new Vector2(scale, scale), duration, easeType);
    }

    /// <summary>
    /// Runs the actions side by side, one step each per step, and ends when the last one does.
    /// </summary>
    public static IEnumerator SpawnAction(bool inLogicFrame, MonoBehaviour owner, List<IEnumerator> actions, AnimationTags tag)
    {
        List<CustomCoroutine> runners = new List<CustomCoroutine>();
        foreach (IEnumerator action in actions)
        {
            runners.Add(new CustomCoroutine(action));
        }
        while (true)
        {
            bool running = false;
            foreach (CustomCoroutine runner in runners)
            {
                if (runner.Step())
                {
                    running = true;
                }
            }
            if (!running)
            {
                yield break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Calls setter(key, value) with value going from "from" to "to", "from" included.
    /// </summary>
    public static IEnumerator TweenFloat(bool inLogicFrame, string key, float from, float to, float duration, Action<string, float> setter, EaseType easeType)
    {
        return Tween(inLogicFrame, duration, easeType, null, ratio => { setter(key, from + (to - from) * ratio); });
    }

    /// <summary>
    /// Runs the actions one after another; the next starts in the step in which the previous one
    /// ends, so instant actions such as callbacks cost no frame.
    /// </summary>
    internal static IEnumerator SequenceAction(List<IEnumerator> actions)
    {
        foreach (IEnumerator action in actions)
        {
            CustomCoroutine runner = new CustomCoroutine(action);
            while (runner.Step())
            {
                yield return null;
            }
        }
    }

    internal static IEnumerator ScaleTo(bool inLogicFrame, Transform target, Vector2 scale, float duration, EaseType easeType)
    {
        Vector2 from = Vector2.zero;
        return Tween(inLogicFrame, duration, easeType,
            () => { from = target.localScale; },
            ratio => { target.SetScale(from + (scale - from) * ratio); });
    }

    /// <summary>
    /// The frame of every tween: start runs when the action starts (to read the values it begins
    /// from), then apply gets the eased ratio, 0 at once, then once per step, ending with exactly 1.
    /// </summary>
    internal static IEnumerator Tween(bool inLogicFrame, float duration, EaseType easeType, Action start, Action<float> apply)
    {
        if (start != null)
        {
            start();
        }
        apply(0f);
        float elapsed = 0f;
        while (elapsed < duration - TimeEpsilon)
        {
            yield return null;
            elapsed += DeltaTime(inLogicFrame);
            if (elapsed < duration - TimeEpsilon)
            {
                apply(Ease(easeType, elapsed / duration));
            }
        }
        apply(1f);
    }

    private static float DeltaTime(bool inLogicFrame)
    {
        return inLogicFrame ? LogicFrame.FrameDeltaInSecond : Time.deltaTime;
    }

    private static float Ease(EaseType easeType, float t)
    {
        switch (easeType)
        {
            case EaseType.SineIn:
                return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
            case EaseType.SineOut:
                return Mathf.Sin(t * Mathf.PI * 0.5f);
            case EaseType.SineInOut:
                return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            default:
                return t;
        }
    }
}
