// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): a game script, driven by EngineHost's player loop.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by EngineHost: Awake called, Start called, OnEnable called (and no OnDisable since).
        internal bool awoken;
        internal bool started;
        internal bool enabledState;

        // Runs the routine up to its first yield now, then on later frames from the player loop.
        // Returns null (and logs an error) when the GameObject is inactive, as Unity does.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.done = true;
            }
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }

        // Calls the method named methodName (any visibility, no parameters) after time seconds of game time.
        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time);
        }
    }
}
