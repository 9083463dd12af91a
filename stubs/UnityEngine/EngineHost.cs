// Stand-in for the Unity engine: EngineHost is NOT a Unity API. It is the stand-in's own driver, doing the part
// of the engine that runs the scripts: the host program (and tests) call LoadFirstScene, then Step/Run, and deliver
// the player's input (SetKey, SendPointerEvent on an object found with Find).
// One Step is one frame at the fixed step FrameTime:
//   keys changed since the last frame -> posted answers (phone SDK stand-in) -> Start of new behaviours
//   -> Update -> Invoke timers
//   -> coroutines (yield null / WWW / AsyncOperation / Coroutine) -> LateUpdate -> OnPostRender -> OnGUI
//   -> WaitForEndOfFrame coroutines
//   -> end of frame: pending Destroy (OnDisable, OnDestroy), then a requested scene load.
// Awake/OnEnable run when an active object enters the scene (new GameObject, AddComponent, Instantiate,
// scene load) or becomes active. Message methods are found by reflection, any visibility. A script's exception
// is logged with Debug.LogException and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        private sealed class InvokeEntry
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        // Game time of one frame, in seconds.
        public static float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static readonly List<Object> pendingDestroys = new List<Object>();
        private static readonly Queue<Action> posted = new Queue<Action>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        // Loads Resources/Scenes/<sceneName>.json now; its active objects get Awake/OnEnable.
        public static void LoadFirstScene(string sceneName)
        {
            Application.isPlaying = true;
            SceneManager.LoadNow(sceneName);
        }

        // Runs one frame.
        public static void Step()
        {
            Application.isPlaying = true;
            Time.Advance(FrameTime);
            Input.NextFrame();
            RunPosted();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.enabledState && !mb.started && !mb.isDestroyed)
                {
                    mb.started = true;
                    IEnumerator routine = CallMessage(mb, "Start") as IEnumerator;
                    if (routine != null)
                    {
                        StartCoroutine(mb, routine);
                    }
                }
            }
            CallOnRunning("Update");
            RunInvokes();
            RunCoroutines(false);
            CallOnRunning("LateUpdate");
            CallOnRunning("OnPostRender");
            CallOnRunning("OnGUI");
            RunCoroutines(true);
            while (pendingDestroys.Count > 0)
            {
                Object obj = pendingDestroys[0];
                pendingDestroys.RemoveAt(0);
                DestroyNow(obj);
            }
            SceneManager.EndOfFrame();
        }

        // Steps until that much game time has passed.
        public static void Run(float seconds)
        {
            double end = Time.now + seconds;
            while (Time.now + FrameTime * 0.5 < end)
            {
                Step();
            }
        }

        // OnApplicationQuit on every behaviour, then every object is destroyed, as when the player quits.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.isDestroyed)
                {
                    CallMessage(mb, "OnApplicationQuit");
                }
            }
            DestroyAll();
            Application.isPlaying = false;
        }

        // Destroys every object and forgets all state (time, timers, coroutines, loaded resources), so a test can
        // run another scenario in the same process.
        public static void Reset()
        {
            DestroyAll();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            lock (posted)
            {
                posted.Clear();
            }
            SceneManager.Clear();
            Resources.ClearCache();
            Time.Reset();
            Input.Reset();
            Application.isPlaying = false;
        }

        private static void DestroyAll()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
        }

        // Runs action at the start of the next frame (the phone SDK stand-in answers this way; thread-safe).
        internal static void Post(Action action)
        {
            lock (posted)
            {
                posted.Enqueue(action);
            }
        }

        private static void RunPosted()
        {
            Action[] actions;
            lock (posted)
            {
                actions = posted.ToArray();
                posted.Clear();
            }
            foreach (Action action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void CallOnRunning(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.enabledState && mb.started && !mb.isDestroyed)
                {
                    CallMessage(mb, message);
                }
            }
        }

        // ---- the player's input, as the host delivers it ----

        // The key is held from the next frame on, or released.
        public static void SetKey(KeyCode key, bool held)
        {
            Input.SetKey(key, held);
        }

        // The active scene objects, in scene order.
        public static List<GameObject> ActiveObjects()
        {
            return sceneObjects.FindAll(go => !go.isDestroyed && go.activeInHierarchy);
        }

        // The active object at a path of names from a root object ("GameHall/MainUI/PlayerName"), or of that name
        // anywhere when there is no '/', as GameObject.Find takes it; null when there is none.
        public static GameObject Find(string path)
        {
            int slash = path.IndexOf('/');
            if (slash < 0)
            {
                return FindActive(path);
            }
            foreach (GameObject root in sceneObjects.ToArray())
            {
                if (root.transform.parent == null && root.name == path.Substring(0, slash) && !root.isDestroyed)
                {
                    Transform found = root.transform.Find(path.Substring(slash + 1));
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }

        // A pointer event on go, as the event system sends it: the entries of that type of go's enabled
        // EventTriggers and, for a click, an enabled Button's onClick. False when nothing on go takes it.
        public static bool SendPointerEvent(GameObject go, EventTriggerType type)
        {
            List<Action> calls = PointerCalls(go, type);
            foreach (Action call in calls)
            {
                call();
            }
            return calls.Count > 0;
        }

        // Whether something on go takes that pointer event (see SendPointerEvent).
        public static bool TakesPointerEvent(GameObject go, EventTriggerType type)
        {
            return PointerCalls(go, type).Count > 0;
        }

        private static List<Action> PointerCalls(GameObject go, EventTriggerType type)
        {
            List<Action> calls = new List<Action>();
            foreach (Component c in go.components)
            {
                Behaviour behaviour = c as Behaviour;
                if (behaviour == null || !behaviour.enabled || c.isDestroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                EventTrigger trigger = c as EventTrigger;
                foreach (EventTrigger.Entry entry in trigger == null ? new List<EventTrigger.Entry>() : trigger.triggers)
                {
                    if (entry.eventID == type)
                    {
                        calls.Add(() => entry.callback.Invoke(new BaseEventData()));
                    }
                }
                UI.Button button = c as UI.Button;
                if (button != null && type == EventTriggerType.PointerClick)
                {
                    calls.Add(button.onClick.Invoke);
                }
            }
            return calls;
        }

        // ---- objects entering and leaving the scene ----

        internal static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject>();
            Stack<Transform> stack = new Stack<Transform>();
            stack.Push(root.transform);
            while (stack.Count > 0)
            {
                Transform t = stack.Pop();
                list.Add(t.gameObject);
                for (int i = t.children.Count - 1; i >= 0; i--)
                {
                    stack.Push(t.children[i]);
                }
            }
            return list;
        }

        internal static void AddToScene(GameObject root)
        {
            foreach (GameObject go in Subtree(root))
            {
                if (!go.inScene)
                {
                    go.inScene = true;
                    sceneObjects.Add(go);
                    foreach (Component c in go.components)
                    {
                        RegisterComponent(c);
                    }
                }
            }
            Refresh(root);
        }

        internal static void RegisterComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                behaviours.Add(mb);
            }
        }

        // Brings the behaviours under root in line with their active/enabled state: Awake on first activation,
        // OnEnable/OnDisable on changes; coroutines stop when their GameObject is deactivated.
        internal static void Refresh(GameObject root)
        {
            if (!root.inScene || root.isDestroyed)
            {
                return;
            }
            foreach (GameObject go in Subtree(root))
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.isDestroyed || go.isDestroyed)
                    {
                        continue;
                    }
                    if (!mb.awoken && go.activeInHierarchy)
                    {
                        mb.awoken = true;
                        CallMessage(mb, "Awake");
                    }
                    bool run = mb.awoken && go.activeInHierarchy && mb.enabled && !mb.isDestroyed && !go.isDestroyed;
                    if (run && !mb.enabledState)
                    {
                        mb.enabledState = true;
                        CallMessage(mb, "OnEnable");
                    }
                    else if (!run && mb.enabledState)
                    {
                        mb.enabledState = false;
                        CallMessage(mb, "OnDisable");
                    }
                }
                if (coroutines.Count > 0 && !go.activeInHierarchy)
                {
                    foreach (Coroutine co in coroutines)
                    {
                        if (ReferenceEquals(co.owner.gameObject, go))
                        {
                            co.done = true;
                        }
                    }
                }
            }
        }

        internal static void DestroyLater(Object obj)
        {
            if (!Object.IsNull(obj) && !pendingDestroys.Contains(obj))
            {
                pendingDestroys.Add(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj))
            {
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component component = obj as Component;
                if (component != null)
                {
                    StopBehaviour(component as MonoBehaviour);
                    component.isDestroyed = true;
                    component.gameObject.components.Remove(component);
                }
                obj.isDestroyed = true;
                return;
            }
            List<GameObject> all = Subtree(go);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.enabledState)
                    {
                        mb.enabledState = false;
                        CallMessage(mb, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    StopBehaviour(c as MonoBehaviour);
                    c.isDestroyed = true;
                }
                g.isDestroyed = true;
                if (g.inScene)
                {
                    sceneObjects.Remove(g);
                }
            }
            go.transform.Detach();
        }

        private static void StopBehaviour(MonoBehaviour mb)
        {
            if (mb == null || mb.isDestroyed)
            {
                return;
            }
            if (mb.enabledState)
            {
                mb.enabledState = false;
                CallMessage(mb, "OnDisable");
            }
            if (mb.awoken)
            {
                CallMessage(mb, "OnDestroy");
            }
            behaviours.Remove(mb);
            StopCoroutines(mb);
        }

        // The first active scene object of that name.
        internal static GameObject FindActive(string name)
        {
            foreach (GameObject go in sceneObjects)
            {
                if (go.name == name && !go.isDestroyed && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        // ---- messages ----

        // The method declared nearest to type (any visibility) with that name and parameter count, or null.
        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            MethodInfo found;
            if (methods.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == parameterCount)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        internal static object CallMessage(MonoBehaviour target, string message)
        {
            MethodInfo m = FindMethod(target.GetType(), message, 0);
            return m == null ? null : Call(target, m, null);
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.now + delay });
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry entry in invokes.ToArray())
            {
                if (entry.due > Time.now + 1e-9)
                {
                    continue;
                }
                invokes.Remove(entry);
                if (entry.target.isDestroyed)
                {
                    continue;
                }
                MethodInfo m = FindMethod(entry.target.GetType(), entry.method, 0);
                if (m == null)
                {
                    Debug.LogError("Trying to Invoke method: " + entry.target.GetType().Name + "." + entry.method + " couldn't be called.");
                    continue;
                }
                Call(entry.target, m, null);
            }
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.inScene || !owner.gameObject.activeInHierarchy || owner.isDestroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines)
            {
                if (ReferenceEquals(co.owner, owner))
                {
                    co.done = true;
                }
            }
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested, to its end, before its parent goes on.
        private static void Advance(Coroutine co)
        {
            co.advancedFrame = Time.frameCount;
            while (!co.done)
            {
                if (co.stack.Count == 0)
                {
                    co.done = true;
                    return;
                }
                IEnumerator top = co.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    return;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                object current = top.Current;
                IEnumerator nested = current as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waitingOn = current;
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.isDestroyed)
                {
                    co.done = true;
                    continue;
                }
                object wait = co.waitingOn;
                bool ready;
                if (wait is WaitForEndOfFrame)
                {
                    ready = endOfFrame;
                }
                else if (endOfFrame || co.advancedFrame == Time.frameCount)
                {
                    ready = false;
                }
                else if (wait is WWW)
                {
                    ready = ((WWW)wait).isDone;
                }
                else if (wait is AsyncOperation)
                {
                    ready = ((AsyncOperation)wait).isDone;
                }
                else if (wait is Coroutine)
                {
                    ready = ((Coroutine)wait).done;
                }
                else
                {
                    ready = true;
                }
                if (ready)
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
