using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// A cocos2d-style node API on the engine, as extension methods.
///
/// Node helpers: positions are local (relative to the parent), as a cocos node's are; setting a
/// position keeps z, which holds the z-order (SetZOrder). Rotation is in degrees, clockwise
/// positive (the cocos sign), so it is the negated z euler angle, read back in (-180, 180].
/// SetOpacity takes an alpha from 0 to 1; CreateFadeToAction takes the cocos 0 to 255.
///
/// Actions: every Create*Action returns an IEnumerator (see ActionCoroutines for the clocks);
/// StartAction runs one on the owner, on logic-frame time when inLogicFrame is true (through
/// CustomCoroutineManager), otherwise on engine time (through the owner's StartCoroutine). An
/// action started with a tag is recorded for its owner until it ends, so StopActionWithTag can stop
/// it; onFinished runs only when the action ends by itself.
/// </summary>
public static class ZCUtility
{
    // Node helpers

    public static Vector2 GetPosition(this Component node)
    {
        return node.transform.localPosition;
    }

    public static Vector2 GetPosition(this GameObject node)
    {
        return node.transform.localPosition;
    }

    public static float GetPositionX(this Component node)
    {
        return node.transform.localPosition.x;
    }

    public static float GetPositionX(this GameObject node)
    {
        return node.transform.localPosition.x;
    }

    public static float GetPositionY(this Component node)
    {
        return node.transform.localPosition.y;
    }

    public static float GetPositionY(this GameObject node)
    {
        return node.transform.localPosition.y;
    }

    public static void SetPosition(this Component node, Vector2 position)
    {
        SetPosition(node.transform, position.x, position.y);
    }

    public static void SetPosition(this GameObject node, Vector2 position)
    {
        SetPosition(node.transform, position.x, position.y);
    }

    public static void SetPosition(this GameObject node, float x, float y)
    {
        SetPosition(node.transform, x, y);
    }

    public static void SetPosition(this Component node, float x, float y)
    {
        Transform transform = node.transform;
        transform.localPosition = new Vector3(x, y, transform.localPosition.z);
    }

    public static float GetRotation(this Component node)
    {
        float rotation = -node.transform.localEulerAngles.z % 360f;
        if (rotation > 180f)
        {
            rotation -= 360f;
        }
        else if (rotation <= -180f)
        {
            rotation += 360f;
        }
        return rotation;
    }

    public static float GetRotation(this GameObject node)
    {
        return GetRotation(node.transform);
    }

    public static void SetRotation(this Component node, float degrees)
    {
        Transform transform = node.transform;
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, angles.y, -degrees);
    }

    public static void SetRotation(this GameObject node, float degrees)
    {
        SetRotation(node.transform, degrees);
    }

    public static float GetScaleX(this Component node)
    {
        return node.transform.localScale.x;
    }

    public static float GetScaleX(this GameObject node)
    {
        return node.transform.localScale.x;
    }

    public static void SetScale(this Component node, float scale)
    {
        SetScale(node, new Vector2(scale, scale));
    }

    public static void SetScale(this GameObject node, float scale)
    {
        SetScale(node.transform, new Vector2(scale, scale));
    }

    public static void SetScale(this Component node, Vector2 scale)
    {
        Transform transform = node.transform;
        transform.localScale = new Vector3(scale.x, scale.y, transform.localScale.z);
    }

    public static void SetScale(this GameObject node, Vector2 scale)
    {
        SetScale(node.transform, scale);
    }

    public static void SetScaleX(this Component node, float scaleX)
    {
        Transform transform = node.transform;
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(scaleX, scale.y, scale.z);
    }

    public static void SetScaleX(this GameObject node, float scaleX)
    {
        SetScaleX(node.transform, scaleX);
    }

    public static void SetScaleY(this Component node, float scaleY)
    {
        Transform transform = node.transform;
        Vector3 scale = transform.localScale;
        transform.localScale = new Vector3(scale.x, scaleY, scale.z);
    }

    /// <summary>
    /// The z-order is the local z: a larger value lies further back.
    /// </summary>
    public static void SetZOrder(this GameObject node, float zOrder)
    {
        Transform transform = node.transform;
        Vector3 position = transform.localPosition;
        transform.localPosition = new Vector3(position.x, position.y, zOrder);
    }

    public static void SetOpacity(this SpriteRenderer sprite, float opacity)
    {
        Color color = sprite.color;
        sprite.color = new Color(color.r, color.g, color.b, opacity);
    }

    public static void SetColor(this SpriteRenderer sprite, Color color)
    {
        sprite.color = color;
    }

    public static Vector2 ConvertToWorldSpace(this Transform node, Vector2 point)
    {
        return node.TransformPoint(point);
    }

    public static Vector2 ConvertToNodeSpace(this Transform node, Vector2 point)
    {
        return node.InverseTransformPoint(point);
    }

    // Actions

    public static IEnumerator CreateDelayAction(this MonoBehaviour owner, bool inLogicFrame, float duration)
    {
        return ActionCoroutines.DelayAction(inLogicFrame, duration);
    }

    public static IEnumerator CreateCallbackAction(this MonoBehaviour owner, Action callback)
    {
        return ActionCoroutines.CallbackAction(callback);
    }

    /// <summary>
    /// The tag only names the sequence; StartAction's tag is the one StopActionWithTag matches.
    /// </summary>
    public static IEnumerator CreateSequenceAction(this MonoBehaviour owner, bool inLogicFrame, List<IEnumerator> actions, AnimationTags tag = AnimationTags.ACTION_TAG_NO_ANIMATION)
    {
        return ActionCoroutines.SequenceAction(actions);
    }

    public static IEnumerator CreateSpawnAction(this MonoBehaviour owner, bool inLogicFrame, List<IEnumerator> actions, AnimationTags tag)
    {
        return ActionCoroutines.SpawnAction(inLogicFrame, owner, actions, tag);
    }

    public static IEnumerator CreateMoveToAction(this MonoBehaviour owner, bool inLogicFrame, Transform target, Vector2 to, float duration, EaseType easeType = EaseType.normal)
    {
        Vector2 from = Vector2.zero;
        return ActionCoroutines.Tween(inLogicFrame, duration, easeType,
            () => { from = target.GetPosition(); },
            ratio => { target.SetPosition(from + (to - from) * ratio); });
    }

    public static IEnumerator CreateMoveToAction(this MonoBehaviour owner, bool inLogicFrame, Transform target, Vector2 from, Vector2 to, float duration, EaseType easeType)
    {
        return ActionCoroutines.Tween(inLogicFrame, duration, easeType, null, ratio => { target.SetPosition(from + (to - from) * ratio); });
    }

    public static IEnumerator CreateScaleToAction(this MonoBehaviour owner, bool inLogicFrame, Transform target, float scale, float duration, EaseType easeType)
    {
        return ActionCoroutines.ScaleToAction(inLogicFrame, target, scale, duration, easeType);
    }

    public static IEnumerator CreateScaleToAction(this MonoBehaviour owner, bool inLogicFrame, Transform target, Vector2 scale, float duration, EaseType easeType)
    {
        return ActionCoroutines.ScaleTo(inLogicFrame, target, scale, duration, easeType);
    }

    public static IEnumerator CreateRotateToAction(this MonoBehaviour owner, bool inLogicFrame, Transform target, float degrees, float duration, EaseType easeType)
    {
        float from = 0f;
        return ActionCoroutines.Tween(inLogicFrame, duration, easeType,
            () => { from = target.GetRotation(); },
            ratio => { target.SetRotation(from + (degrees - from) * ratio); });
    }

    /// <summary>
    /// Fades to opacity on the cocos scale, 0 to 255.
    /// </summary>
    public static IEnumerator CreateFadeToAction(this MonoBehaviour owner, bool inLogicFrame, SpriteRenderer sprite, float opacity, float duration, EaseType easeType)
    {
        float from = 0f;
        float to = opacity / 255f;
        return ActionCoroutines.Tween(inLogicFrame, duration, easeType,
            () => { from = sprite.color.a; },
            ratio => { sprite.SetOpacity(from + (to - from) * ratio); });
    }

    /// <summary>
    /// Without a setter the value goes to the owner's field or property named key.
    /// </summary>
    public static IEnumerator CreateTweenFloat(this MonoBehaviour owner, bool inLogicFrame, string key, float from, float to, float duration, Action<string, float> setter = null, EaseType easeType = EaseType.normal)
    {
        return ActionCoroutines.TweenFloat(inLogicFrame, key, from, to, duration, setter ?? SetterByName(owner, key), easeType);
    }

    public static IEnumerator CreateMoveIKTargetPointToAction(this MonoBehaviour owner, bool inLogicFrame, IKSystem ik, Vector2 to, float duration, EaseType easeType)
    {
        Vector2 from = Vector2.zero;
        return ActionCoroutines.Tween(inLogicFrame, duration, easeType,
            () => { from = ik.targetPoint; },
            ratio => { ik.targetPoint = from + (to - from) * ratio; });
    }

    /// <summary>
    /// Plays the waypoint animation on the limb and lasts while the limb plays it (a looping one
    /// until the action is stopped). A null limb does nothing.
    /// </summary>
    public static IEnumerator CreateWayPoint(this MonoBehaviour owner, AnimationPoint limb, ZCAnimationWayPoint wayPoint)
    {
        if (limb == null || !limb.PlayAnimation(wayPoint))
        {
            yield break;
        }
        while (limb.isPlaying)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Shows each face of the list for durationPerFace, then holds the last one for delay.
    /// </summary>
    public static IEnumerator CreateMakingFaceAnimation(this MonoBehaviour owner, bool inLogicFrame, SpriteRenderer sprite, FaceAnimationInfo faceInfo)
    {
        foreach (Sprite face in faceInfo.animationList)
        {
            sprite.sprite = face;
            yield return ActionCoroutines.DelayAction(inLogicFrame, faceInfo.durationPerFace);
        }
        yield return ActionCoroutines.DelayAction(inLogicFrame, faceInfo.delay);
    }

    public static void StartAction(this MonoBehaviour owner, bool inLogicFrame, IEnumerator action, Action onFinished = null)
    {
        CoroutineUtility.StartCoroutine(inLogicFrame, owner, RunAction(action, null, null, onFinished));
    }

    public static void StartAction(this MonoBehaviour owner, bool inLogicFrame, AnimationTags tag, IEnumerator action, Action onFinished = null)
    {
        List<RunningAction> running = RunningActions(owner, tag);
        RunningAction entry = new RunningAction();
        running.Add(entry);
        entry.Handle = CoroutineUtility.StartCoroutine(inLogicFrame, owner, RunAction(action, entry, running, onFinished));
    }

    public static void StopActionWithTag(this MonoBehaviour owner, AnimationTags tag)
    {
        Dictionary<AnimationTags, List<RunningAction>> byTag;
        List<RunningAction> running;
        if (!taggedActions.TryGetValue(owner, out byTag) || !byTag.TryGetValue(tag, out running))
        {
            return;
        }
        List<RunningAction> stopping = new List<RunningAction>(running);
        running.Clear();
        foreach (RunningAction entry in stopping)
        {
            entry.Stopped = true;
            if (entry.Handle != null)
            {
                CoroutineUtility.StopCoroutine(owner, entry.Handle);
            }
        }
    }

    public static void StopActionWithTags(this MonoBehaviour owner, List<AnimationTags> tags)
    {
        foreach (AnimationTags tag in tags)
        {
            StopActionWithTag(owner, tag);
        }
    }

    // One action started with a tag. Handle is null until StartCoroutine returns.
    private class RunningAction
    {
        public YieldInstruction Handle;
        public bool Stopped;
    }

    // The running tagged actions of each owner; an owner that is collected takes its entry along.
    private static readonly ConditionalWeakTable<MonoBehaviour, Dictionary<AnimationTags, List<RunningAction>>> taggedActions =
        new ConditionalWeakTable<MonoBehaviour, Dictionary<AnimationTags, List<RunningAction>>>();

    private static List<RunningAction> RunningActions(MonoBehaviour owner, AnimationTags tag)
    {
        Dictionary<AnimationTags, List<RunningAction>> byTag = taggedActions.GetValue(owner, key => new Dictionary<AnimationTags, List<RunningAction>>());
        List<RunningAction> running;
        if (!byTag.TryGetValue(tag, out running))
        {
            running = new List<RunningAction>();
            byTag.Add(tag, running);
        }
        return running;
    }

    // Steps the action itself, so it ends in the step its last part ends, also when it is stopped
    // from inside (a callback stopping its own tag).
    private static IEnumerator RunAction(IEnumerator action, RunningAction entry, List<RunningAction> running, Action onFinished)
    {
        CustomCoroutine runner = new CustomCoroutine(action);
        while (runner.Step())
        {
            if (entry != null && entry.Stopped)
            {
                yield break;
            }
            yield return null;
        }
        if (entry != null)
        {
            if (entry.Stopped)
            {
                yield break;
            }
            running.Remove(entry);
        }
        if (onFinished != null)
        {
            onFinished();
        }
    }

    private static Action<string, float> SetterByName(object owner, string key)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type type = owner.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(key, flags);
            if (field != null)
            {
                return (name, value) => field.SetValue(owner, value);
            }
            PropertyInfo property = type.GetProperty(key, flags);
            if (property != null && property.CanWrite)
            {
                return (name, value) => property.SetValue(owner, value);
            }
        }
        DebugUtil.Error("CreateTweenFloat: no field or property " + key + " on " + owner.GetType().Name);
        return (name, value) => { };
    }
}
