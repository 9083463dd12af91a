/*
 * Keeps pools of Unity objects keyed by object name. Each name has one default object, used as the
 * Instantiate template, and a queue of deactivated instances. Get reuses a queued instance when it
 * can; otherwise it clones the default and renames the clone to the key, so that Return files it
 * under the same name. Release destroys every retained instance, while ReleaseDefaultObjects only
 * forgets the templates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

public static class ObjectPool
{
    #region Fields

    private static Dictionary<string, Component> defaultObjects = new Dictionary<string, Component>();
    private static Dictionary<string, Queue<Component>> retainedObjects = new Dictionary<string, Queue<Component>>();

    #endregion

    #region Methods

    public static void SetDefault(
        Component obj, bool forceSet = false)
    {
        // The first default for a name is kept unless forceSet is true, and it is marked to
        // survive scene loads.
        if (!defaultObjects.ContainsKey(obj.name) || forceSet)
        {
            defaultObjects[obj.name] = obj;
            GameObject.DontDestroyOnLoad(obj);
        }
    }

    private static void RefreshDefault(Component obj)
    {
        // An entry whose object was destroyed is also replaced, since Unity's null check treats
        // destroyed objects as null.
        if (!defaultObjects.ContainsKey(obj.name)
            || defaultObjects[obj.name] == null)
            defaultObjects[obj.name] = obj;
    }

    public static T Get<T>(
        Component obj, bool forceInstantiation = false) where T : Component
    {
        RefreshDefault(obj);
        return Get<T>(obj.name, forceInstantiation);
    }

    public static T Get<T>(
        string name, bool forceInstantiation = false) where T : Component
	{
		if (!defaultObjects.ContainsKey(name))
            return null;

        Component newObject = null;

        if (!forceInstantiation && retainedObjects.ContainsKey(name))
		{
            // Skips queued entries that were destroyed after being returned.
            while (retainedObjects[name].Count > 0 && newObject == null)
                newObject = retainedObjects[name].Dequeue();
		}

        if (newObject == null)
		{
            newObject = GameObject.Instantiate(defaultObjects[name]) as Component;
            // A clone would otherwise carry Unity's "(Clone)" suffix and be retained under a
            // different key.
            newObject.name = name;
		}
		
        newObject.gameObject.SetActive(true);

        return newObject.GetComponent<T>();
	}
    
    public static void Pregenerate<T>(
        Component obj, int count, Transform parent = null) where T : Component
    {
        if (obj == null || count <= 0)
            return;
        
        for (int i = 0; i < count; ++i)
        {
            T reusable = Get<T>(obj, true);
            Return(ref reusable, true, parent);
        }
    }

    public static void Return<T>(ref T obj, bool retain = false, Transform parent = null) where T : Component
    {
        if (obj == null)
		{
            return;
		}
		
        if (!retain)
		{
            GameObject.Destroy(obj.gameObject);
		}
        else
		{
            if (!retainedObjects.ContainsKey(obj.name))
                retainedObjects[obj.name] = new Queue<Component>();

            obj.transform.parent = parent;
            obj.gameObject.SetActive(false);
            // The same instance is never queued twice.
            if(!retainedObjects[obj.name].Contains(obj))
                retainedObjects[obj.name].Enqueue(obj);
		}
        
        // Clears the caller's reference through ref, so the caller no longer holds the returned
        // object.
        obj = null;
	}

    public static void Release()
    {
        foreach (var queue in retainedObjects.Values)
        {
            while (queue.Count > 0)
            {
                var component = queue.Dequeue();
                if (component != null)
                    GameObject.Destroy(component.gameObject);
            }
        }
        retainedObjects.Clear();
    }
    public static void ReleaseDefaultObjects()
    {
        defaultObjects.Clear();
    }
    #endregion
}
