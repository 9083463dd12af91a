using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One coroutine on logic-frame time, the handle CustomCoroutineManager gives out. Each Step
/// resumes it once: a yielded IEnumerator runs to completion (one step at a time) before the
/// routine that yielded it continues; anything else yielded waits for the next step.
/// </summary>
public class CustomCoroutine : YieldInstruction
{
    private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();

    // When set, the routine ends once this object is destroyed, as an engine coroutine does.
    private readonly Object owner;
    private readonly bool hasOwner;

    public bool IsDone { get; private set; }

    internal CustomCoroutine(IEnumerator routine, Object owner = null)
    {
        if (routine != null)
        {
            stack.Push(routine);
        }
        this.owner = owner;
        hasOwner = (object)owner != null;
    }

    internal void Stop()
    {
        IsDone = true;
    }

    /// <summary>
    /// Runs the routine up to its next wait. Returns false once it has ended or been stopped.
    /// </summary>
    internal bool Step()
    {
        if (hasOwner && owner == null)
        {
            IsDone = true;
        }
        while (!IsDone)
        {
            if (stack.Count == 0)
            {
                IsDone = true;
                break;
            }
            IEnumerator top = stack.Peek();
            if (!top.MoveNext())
            {
                stack.Pop();
                continue;
            }
            IEnumerator nested = top.Current as IEnumerator;
            if (nested == null)
            {
                return !IsDone;
            }
            stack.Push(nested);
        }
        return false;
    }
}
