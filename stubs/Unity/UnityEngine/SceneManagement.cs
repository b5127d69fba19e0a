// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes load at the end of the frame,
// and the host lays a loaded scene out in the sceneLoaded event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Unity's Scene is a struct compared by handle; this class keeps reference equality, and each
    /// load makes a new one.
    /// </summary>
    public class Scene
    {
        public string name { get; }
        public int buildIndex { get; }
        internal Scene(string name, int buildIndex) { this.name = name; this.buildIndex = buildIndex; }
    }

    public static class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        // The build's scene names, in build order.
        internal static string[] build = new string[0];
        static readonly List<(Scene scene, LoadSceneMode mode, AsyncOperation op)> pending = new List<(Scene, LoadSceneMode, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return Host.activeScene; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        public static void LoadScene(int sceneBuildIndex) { Queue(new Scene(sceneBuildIndex < build.Length ? build[sceneBuildIndex] : null, sceneBuildIndex), LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            // Unity refuses to load a scene missing from the build, logs an error and returns
            // null; here it is queued with build index -1.
            return Queue(new Scene(sceneName, Array.IndexOf(build, sceneName)), mode);
        }

        static AsyncOperation Queue(Scene scene, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            pending.Add((scene, mode, op));
            return op;
        }

        // Destroys the objects of the loaded scene of that name.
        public static bool UnloadScene(string sceneName)
        {
            Scene scene = loaded.FirstOrDefault(s => s.name == sceneName);
            if (scene == null) return false;
            foreach (GameObject o in Host.objects.Where(o => o.transform.parent == null && o.scene == scene).ToArray()) o.DestroyNow();
            loaded.Remove(scene);
            return true;
        }

        internal static void LoadPending()
        {
            foreach (var (scene, mode, op) in pending.ToArray())
            {
                pending.RemoveAt(0);
                if (mode == LoadSceneMode.Single)
                {
                    foreach (GameObject o in Host.objects.Where(o => o.transform.parent == null && o.scene != Host.dontDestroyOnLoad).ToArray()) o.DestroyNow();
                    loaded.Clear();
                    Host.activeScene = scene;
                }
                loaded.Add(scene);
                Host.Write($"SceneManager: loaded {scene.name ?? "#" + scene.buildIndex} ({mode})");
                Host.loadingScene = scene;
                try { sceneLoaded?.Invoke(scene, mode); }
                finally { Host.loadingScene = null; }
                op.done = true;
            }
        }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            sceneLoaded = null;
        }
    }
}
