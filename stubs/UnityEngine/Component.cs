// Stand-in for the Unity engine (UnityEngine.Component, UnityEngine.Behaviour): a part attached to a GameObject.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }
    }

    public class Behaviour : Component
    {
        private bool enabledFlag = true;

        // Setting it on an active MonoBehaviour calls OnEnable/OnDisable, as Unity does.
        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (gameObject != null)
                {
                    EngineHost.Refresh(gameObject);
                }
            }
        }
    }
}
