using System.Collections;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Starts coroutines on either clock: inLogicFrame true runs them on logic-frame time through
/// CustomCoroutineManager (the handle is a CustomCoroutine), false on engine time through the
/// owner's StartCoroutine (the handle is a Coroutine).
/// </summary>
public static class CoroutineUtility
{
    public static YieldInstruction StartCoroutine(bool inLogicFrame, MonoBehaviour owner, IEnumerator routine)
    {
        if (inLogicFrame)
        {
            return Singleton<CustomCoroutineManager>.Instance.Start(routine, owner);
        }
        return owner.StartCoroutine(routine);
    }

    public static void StopCoroutine(MonoBehaviour owner, YieldInstruction handle)
    {
        CustomCoroutine custom = handle as CustomCoroutine;
        if (custom != null)
        {
            Singleton<CustomCoroutineManager>.Instance.StopCoroutine(custom);
        }
        else if (handle is Coroutine)
        {
            owner.StopCoroutine((Coroutine)handle);
        }
    }

    /// <summary>
    /// Calls the target's parameterless method methodName (any visibility, declared on its class or
    /// a base class) after delaySecs on the chosen clock.
    /// </summary>
    public static void Invoke(bool inLogicFrame, MonoBehaviour target, string methodName, float delaySecs)
    {
        StartCoroutine(inLogicFrame, target, InvokeAfter(inLogicFrame, target, methodName, delaySecs));
    }

    private static IEnumerator InvokeAfter(bool inLogicFrame, MonoBehaviour target, string methodName, float delaySecs)
    {
        yield return ActionCoroutines.DelayAction(inLogicFrame, delaySecs);
        for (System.Type type = target.GetType(); type != null; type = type.BaseType)
        {
            MethodInfo method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(target, null);
                yield break;
            }
        }
        DebugUtil.Error("Invoke: no method " + methodName + " on " + target.GetType().Name);
    }
}
