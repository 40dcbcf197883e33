// Stand-in for Unity's SceneManager: the build's scene list, which the start fills with builders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static int pending = -1;
        static AsyncOperation pendingOp;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Adds a scene to the build's list (not a Unity API): its builder makes the scene's objects.</summary>
        public static void AddToBuild(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Forgets the scene list and every object (not a Unity API; for a fresh start in tests).</summary>
        public static void Clear()
        {
            foreach (GameObject go in GameObject.All.ToArray())
            {
                go.DestroyNow();
            }
            scenes.Clear();
            active = new Scene { name = "", buildIndex = -1 };
            pending = -1;
            sceneLoaded = null;
        }

        public static Scene GetActiveScene() { return active; }

        static int IndexOf(string name)
        {
            int index = scenes.FindIndex(s => s.Key == name);
            if (index < 0) Debug.LogError("Scene '" + name + "' is not in the build's scene list");
            return index;
        }

        public static void LoadScene(int index) { LoadSceneAsync(index); }

        public static void LoadScene(string name) { LoadSceneAsync(IndexOf(name)); }

        public static AsyncOperation LoadSceneAsync(string name) { return LoadSceneAsync(IndexOf(name)); }

        /// <summary>The scene loads at the end of the frame.</summary>
        public static AsyncOperation LoadSceneAsync(int index)
        {
            if (pendingOp != null) pendingOp.isDone = true;
            pending = index;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        /// <summary>Destroys what is not kept on load, builds the scene and raises sceneLoaded.</summary>
        internal static void LoadPending()
        {
            if (pending < 0 || pending >= scenes.Count) return;
            int index = pending;
            AsyncOperation op = pendingOp;
            pending = -1;
            pendingOp = null;
            foreach (GameObject go in GameObject.All.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
            }
            active = new Scene { name = scenes[index].Key, buildIndex = index };
            Debug.Log("Scene loaded: " + active.name + " (" + index + ")");
            scenes[index].Value();
            op.isDone = true;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
