// Stand-in for the Unity engine (UnityEngine.GameObject): a node of the scene tree holding its components.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        // False for prefab templates loaded by Resources (kept out of the scene) until they are instantiated.
        internal bool inScene;
        internal bool keepOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform))
        {
            EngineHost.AddToScene(this);
        }

        // An object outside the scene; EngineHost.AddToScene puts it (and its children) in.
        internal GameObject(string name, Type transformType)
        {
            this.name = name;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.gameObject = this;
            transform = t;
            components.Add(t);
        }

        public Transform transform { get; private set; }

        public int layer { get; set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.activeFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            activeFlag = value;
            EngineHost.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            Component c = AttachComponent(componentType);
            if (inScene)
            {
                EngineHost.RegisterComponent(c);
                EngineHost.Refresh(this);
            }
            return c;
        }

        // Adds the component without running any message (for the loader and Instantiate). A class with only
        // constructors that take arguments is made without running one, as the engine does.
        internal Component AttachComponent(Type componentType)
        {
            Component c = componentType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? (Component)Activator.CreateInstance(componentType, true)
                : (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(componentType);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.isDestroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.isDestroyed)
                {
                    return c;
                }
            }
            return null;
        }

        // Calls methodName on every MonoBehaviour of this object that has it (with one parameter taking value,
        // or none); how the phone SDK stand-in answers the bridges.
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour) || c.isDestroyed)
                {
                    continue;
                }
                MethodInfo m = EngineHost.FindMethod(c.GetType(), methodName, 1) ?? EngineHost.FindMethod(c.GetType(), methodName, 0);
                if (m == null)
                {
                    continue;
                }
                received = true;
                EngineHost.Call(c, m, m.GetParameters().Length == 1 ? new object[] { value } : null);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
            }
        }
    }
}
