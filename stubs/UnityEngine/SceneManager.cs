// Stand-in for the Unity engine (UnityEngine.SceneManagement.SceneManager): a scene is the JSON file
// Resources/Scenes/<name>.json (format in PrefabLoader). Loading it, at the end of the frame, destroys every root
// object not kept with DontDestroyOnLoad and creates the file's objects.
using System;
using System.IO;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static string pendingScene;
        private static AsyncOperation pendingOperation;

        public static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
            pendingOperation = null;
        }

        // progress rises by 0.3 a frame up to 0.9; the scene is loaded at the end of the first frame after that
        // in which allowSceneActivation is true, and then the operation is done.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingScene = sceneName;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        internal static void EndOfFrame()
        {
            if (pendingScene == null)
            {
                return;
            }
            AsyncOperation operation = pendingOperation;
            if (operation != null)
            {
                if (operation.progress < 0.9f)
                {
                    operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
                    return;
                }
                if (!operation.allowSceneActivation)
                {
                    return;
                }
            }
            string sceneName = pendingScene;
            pendingScene = null;
            pendingOperation = null;
            LoadNow(sceneName);
            if (operation != null)
            {
                operation.progress = 1f;
                operation.isDone = true;
            }
        }

        internal static void LoadNow(string sceneName)
        {
            foreach (GameObject go in EngineHost.sceneObjects.ToArray())
            {
                if (!go.isDestroyed && go.transform.parent == null && !go.keepOnLoad)
                {
                    EngineHost.DestroyNow(go);
                }
            }
            Time.LevelLoaded();
            string file = Path.Combine(Resources.Root, "Scenes", sceneName + ".json");
            if (File.Exists(file))
            {
                Debug.Log("Loading scene '" + sceneName + "'");
                PrefabLoader.LoadScene(file);
            }
            else
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded: no " + file);
            }
        }

        internal static void Clear()
        {
            pendingScene = null;
            pendingOperation = null;
        }
    }
}
