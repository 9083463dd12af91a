// Stand-in for the Unity engine (UnityEngine.Object): base of every engine object, with Unity's null
// semantics (a destroyed object equals null and tests false), Instantiate, Destroy and the lookups.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextInstanceId;

        private int instanceId = ++nextInstanceId;
        private string objectName;

        // Set once the object is destroyed; from then on it compares equal to null.
        internal bool isDestroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal static bool IsNull(Object o)
        {
            return (object)o == null || o.isDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        // Instantiate: a GameObject (or a component's GameObject) is deep-cloned into the scene root and the
        // clone of the same kind is returned; any other object is copied member by member.
        public static Object Instantiate(Object original)
        {
            if (original is GameObject || original is Component)
            {
                return Cloner.Instantiate(original);
            }
            Object copy = (Object)original.MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        // Destroyed at the end of the current frame, as Unity does.
        public static void Destroy(Object obj)
        {
            EngineHost.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            EngineHost.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
            {
                go = ((Component)target).gameObject;
            }
            if (IsNull(go))
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.keepOnLoad = true;
        }

        // The first active object in the scene that has a component of type T.
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in new List<GameObject>(EngineHost.sceneObjects))
            {
                if (go.isDestroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (go is T)
                {
                    return (T)(Object)go;
                }
                foreach (Component c in go.components)
                {
                    if (c is T && !c.isDestroyed)
                    {
                        return (T)(Object)c;
                    }
                }
            }
            return null;
        }
    }
}
