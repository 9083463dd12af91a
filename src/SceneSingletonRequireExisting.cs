/*
 * Base for scene components that act as one global instance, registered only when the component is
 * present in a scene and not created on demand. Awake keeps the first T and destroys the game
 * object of any later one; Init runs afterwards in both cases. OnDestroy and OnApplicationQuit
 * clear the static only when it is this object.
 */
#define LOG0
using UnityEngine;

public class SceneSingletonRequireExisting<T> : MonoBehaviour where T:Component
{
	// public
	public static T Instance
	{
        get { return instance; }
    }

    public static bool DoesInstanceExist
    {
        get { return instance != null; }
    }

	// protected
	protected virtual void Awake()
	{
        if (instance != null)
        {
            // Unity's deferred Destroy is not allowed in edit mode, so DestroyImmediate is used
            // there.
            if (Application.isPlaying)
            {
                Destroy(gameObject);
            }
            else
            {
                DestroyImmediate(gameObject);
            }
            DebugUtil.Warn("Attemp to instantiate another Component of " + name);
        }
        else
        {
            instance = gameObject.GetComponent<T>();
        }

        Init();
	}

    protected virtual void Init()
    {

    }

	protected virtual void OnDestroy()
	{
        if (instance == this)
        {
            instance = (null);
        }
	}

	protected virtual void OnApplicationQuit()
	{
        if (instance == this)
        {
            instance = null;
        }
	}
	
	// private
	private static T instance;
}
