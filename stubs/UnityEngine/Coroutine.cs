// Stand-in for the Unity engine (UnityEngine.YieldInstruction, Coroutine, WaitForEndOfFrame, AsyncOperation):
// what a coroutine can yield; EngineHost resumes it when the instruction is satisfied.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    // A running StartCoroutine; yielding it waits until it ends.
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int advancedFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }
    }

    // Resumes after LateUpdate of the same frame.
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    // A background operation (scene load, unloading); yielding it waits until isDone.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        // A scene load stops at progress 0.9 until this is true.
        public bool allowSceneActivation { get; set; } = true;
    }
}
