using UnityEngine;

/// <summary>
/// Like SceneSingletonRequireExisting, but Instance creates the component when the scene has none:
/// plain code (GameManager, HttpRequestHandler, MockNetworkProvider) reaches these before any
/// scene object exists. The new GameObject is named after T. Subclasses that must survive scene
/// loads call DontDestroyOnLoad themselves.
/// </summary>
public class SceneSingleton<T> : MonoBehaviour where T : Component
{
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                // AddComponent runs Awake, which registers the instance; the assignment covers a
                // component whose Awake does not reach the base.
                T created = new GameObject(typeof(T).Name).AddComponent<T>();
                if (instance == null)
                {
                    instance = created;
                }
            }
            return instance;
        }
    }

    protected virtual void Awake()
    {
        // A second copy is destroyed; the first one stays registered.
        if (instance != null && instance != this)
        {
            DebugUtil.Warn("Attemp to instantiate another Component of " + name);
            Destroy(gameObject);
            return;
        }
        instance = gameObject.GetComponent<T>();
        Init();
    }

    protected virtual void Init()
    {
    }

    protected virtual void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private static T instance;
}
