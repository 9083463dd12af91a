// Stand-in for the Unity engine: the deep clone behind Object.Instantiate. The GameObject tree is copied with
// its transforms and components; component fields are copied the way Unity's serialization does: for game
// scripts the serialized fields (public or [SerializeField], not readonly/[NonSerialized], no dictionaries,
// interfaces or delegates), for the engine stand-in's own components every field. References to objects inside
// the copied tree point to their clones, references outside are kept; arrays, lists and [Serializable] data
// objects are copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject;
            if ((object)source == null)
            {
                source = ((Component)original).gameObject;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = source.transform.position;
            foreach (Component c in source.GetComponentsAll())
            {
                CopyFields(c, (Component)map[c], map);
            }
            EngineHost.AddToScene(root);
            return (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, source.transform.GetType());
            go.activeFlag = source.activeFlag;
            go.layer = source.layer;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.localEulerAngles = source.transform.localEulerAngles;
            if (parent != null)
            {
                go.transform.AttachTo(parent);
            }
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.isDestroyed)
                {
                    map[c] = go.AttachComponent(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        private static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            Behaviour behaviour = source as Behaviour;
            if (behaviour != null)
            {
                ((Behaviour)target).enabled = behaviour.enabled;
            }
            Assembly stubs = typeof(Object).Assembly;
            for (Type t = source.GetType(); t != typeof(Transform) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engineType = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType || IsSerialized(f))
                    {
                        f.SetValue(target, CloneValue(f.GetValue(source), engineType, map));
                    }
                }
            }
        }

        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)))
            {
                return false;
            }
            Type t = f.FieldType;
            if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            return !t.IsGenericType || t.GetGenericTypeDefinition() == typeof(List<>) || t.IsValueType;
        }

        private static object CloneValue(object value, bool engineType, Dictionary<object, object> map)
        {
            // A null field stays null here, while Unity's serializer fills a null field of a
            // [Serializable] class type with a new instance.
            if (value == null)
            {
                return null;
            }
            Object obj = value as Object;
            if ((object)obj != null)
            {
                object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Type t = value.GetType();
            if (t.IsValueType || value is string || value is Delegate)
            {
                return value;
            }
            object copy;
            if (map.TryGetValue(value, out copy))
            {
                return copy;
            }
            if (t.IsArray)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(t.GetElementType(), source.Length);
                map[value] = array;
                for (int i = 0; i < source.Length; i++)
                {
                    array.SetValue(CloneValue(source.GetValue(i), engineType, map), i);
                }
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (object item in (IList)value)
                {
                    list.Add(CloneValue(item, engineType, map));
                }
                return list;
            }
            bool plainData = t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal);
            // Unity copies a [Serializable] object inline through its serializer, so two fields
            // sharing one object get separate copies and only serialized fields are carried over.
            // Here the map keeps such sharing and cycles, and every field of the object is copied,
            // serialized or not.
            if (plainData && (t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false)))
            {
                copy = memberwiseClone.Invoke(value, null);
                map[value] = copy;
                for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                {
                    foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(copy, CloneValue(f.GetValue(value), engineType, map));
                    }
                }
                return copy;
            }
            return value;
        }

        // Every component of the tree under root, root first.
        private static List<Component> GetComponentsAll(this GameObject root)
        {
            List<Component> all = new List<Component>();
            foreach (GameObject go in EngineHost.Subtree(root))
            {
                foreach (Component c in go.components)
                {
                    if (!c.isDestroyed)
                    {
                        all.Add(c);
                    }
                }
            }
            return all;
        }
    }
}
