using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs coroutines on logic-frame time: LogicFrame calls UpdateFrame once per frame after the
/// physics step, and every routine advances by one step. A routine runs up to its first wait when
/// it is started, as an engine coroutine does.
/// </summary>
public class CustomCoroutineManager
{
    private readonly List<CustomCoroutine> routines = new List<CustomCoroutine>();

    public CustomCoroutine StartCoroutine(IEnumerator routine)
    {
        return Start(routine, null);
    }

    internal CustomCoroutine Start(IEnumerator routine, UnityEngine.Object owner)
    {
        CustomCoroutine coroutine = new CustomCoroutine(routine, owner);
        if (coroutine.Step())
        {
            routines.Add(coroutine);
        }
        return coroutine;
    }

    public void StopCoroutine(CustomCoroutine coroutine)
    {
        if (coroutine != null)
        {
            coroutine.Stop();
            routines.Remove(coroutine);
        }
    }

    public void StopAll()
    {
        foreach (CustomCoroutine coroutine in routines)
        {
            coroutine.Stop();
        }
        routines.Clear();
    }

    /// <summary>
    /// Routines started during this call take their next step on the following frame.
    /// </summary>
    public void UpdateFrame()
    {
        List<CustomCoroutine> current = new List<CustomCoroutine>(routines);
        foreach (CustomCoroutine coroutine in current)
        {
            if (!coroutine.Step())
            {
                routines.Remove(coroutine);
            }
        }
    }
}
