// Stand-in for the Unity engine's player loop and its static services (Time, Input, Application,
// PlayerPrefs, Debug, yield instructions), plus Host: the host's side for the example and the
// tests, which runs frames, moves the pointer, holds keys and resets everything.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        const float Step = 1f / 60;
        public static readonly List<string> Log = new List<string>();
        // The result of the next Unity Ads video.
        public static ShowResult AdResult = ShowResult.Finished;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly Scene dontDestroyOnLoad = new Scene("DontDestroyOnLoad", -1);
        internal static Scene activeScene, loadingScene;
        internal static int frame;

        internal static Scene sceneForNewObjects { get { return loadingScene ?? activeScene; } }

        public static NetworkReachability Internet { set { Application.reachability = value; } }

        // Destroys every object and puts time, input, scenes, prefs, tweens, ads and the log back
        // to a fresh start. The scene names are the build's, in build order; the first of them
        // opens, empty.
        public static void Reset(params string[] buildScenes)
        {
            if (buildScenes.Length == 0) buildScenes = new[] { "Main" };
            foreach (GameObject o in objects.ToArray()) o.DestroyNow();
            destroyQueue.Clear(); routines.Clear(); invokes.Clear(); Log.Clear();
            SceneManager.Reset();
            SceneManager.build = buildScenes;
            activeScene = new Scene(buildScenes[0], 0);
            SceneManager.loaded.Add(activeScene);
            frame = 0;
            Time.time = Time.unscaledTime = Time.deltaTime = 0;
            Time.timeScale = 1;
            Input.held.Clear(); Input.wasHeld.Clear(); Input.mousePosition = Vector3.zero;
            PlayerPrefs.ints.Clear();
            Application.reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            AdResult = ShowResult.Finished;
            Random.InitState(0);
            DG.Tweening.DOTween.tweens.Clear();
            Advertisement.Reset();
            EasyMobile.Advertising.Reset();
        }

        // Runs frames of a fixed 1/60 s: Start, Update, coroutines, Invoke, tweens, then the end
        // of the frame's destroys and scene loads.
        public static void Frames(int count = 1)
        {
            for (int n = 0; n < count; n++)
            {
                frame++;
                // Every frame lasts exactly 1/60 s of unscaled time, whereas Unity's frame time
                // varies from frame to frame with the device and its load.
                Time.deltaTime = Step * Time.timeScale;
                Time.unscaledTime += Step;
                Time.time += Time.deltaTime;
                Input.BeginFrame();
                MonoBehaviour[] behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
                foreach (MonoBehaviour mb in behaviours.Where(b => !b.started))
                    if (Live(mb)) { mb.started = true; mb.Call("Start"); }
                foreach (MonoBehaviour mb in behaviours)
                    if (mb.started && Live(mb)) mb.Call("Update");
                foreach (Routine r in routines.ToArray())
                {
                    if (r.owner == null || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                    else if (r.frame < frame && r.Ready()) r.Step();
                }
                foreach (Invocation i in invokes.Where(i => i.due <= Time.time).ToArray())
                {
                    invokes.Remove(i);
                    if (i.owner != null) i.owner.Call(i.method);
                }
                DG.Tweening.DOTween.Update(Time.deltaTime);
                foreach (Object o in destroyQueue.ToArray()) o.DestroyNow();
                destroyQueue.Clear();
                SceneManager.LoadPending();
            }
        }

        static bool Live(MonoBehaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

        // Puts the pointer over a world point, pressed or not.
        public static void Pointer(Vector3 worldPoint, bool held)
        {
            Input.mousePosition = Camera.main.WorldToScreenPoint(worldPoint);
            if (held) Input.held.Add(KeyCode.Mouse0); else Input.held.Remove(KeyCode.Mouse0);
        }

        public static void Key(KeyCode key, bool held)
        {
            if (held) Input.held.Add(key); else Input.held.Remove(key);
        }

        internal static void Write(string line)
        {
            Log.Add(line);
            Console.WriteLine(line);
        }

        internal class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal object wait;
            internal int frame;

            internal bool Ready() { return !(wait is YieldInstruction y) || y.isReady; }

            internal void Step()
            {
                frame = Host.frame;
                if (body.MoveNext()) wait = body.Current;
                else routines.Remove(this);
            }
        }

        internal class Invocation
        {
            internal MonoBehaviour owner;
            internal string method;
            internal float due;
        }
    }

    public static class Time
    {
        internal static float time, unscaledTime;
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape = 27, Mouse0 = 323 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>();
        static HashSet<KeyCode> before = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; internal set; }

        internal static void BeginFrame()
        {
            before = new HashSet<KeyCode>(wasHeld);
            wasHeld.Clear();
            wasHeld.UnionWith(held);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !before.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return !held.Contains(KeyCode.Mouse0 + button) && before.Contains(KeyCode.Mouse0 + button); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        internal static NetworkReachability reachability;
        public static NetworkReachability internetReachability { get { return reachability; } }
        /// <summary>
        /// OpenURL and Quit only write a log line; in Unity the first opens the address in the
        /// browser and the second closes the player.
        /// </summary>
        public static void OpenURL(string url) { Host.Write("Application.OpenURL " + url); }
        public static void Quit() { Host.Write("Application.Quit"); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values are held only in memory and Host.Reset clears them, while Unity keeps PlayerPrefs
        /// on disk between runs; only ints are supported.
        /// </summary>
        internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) { return ints.TryGetValue(key, out int v) ? v : 0; }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Write("Log: " + message); }
        public static void LogWarning(object message) { Host.Write("Warning: " + message); }
        public static void LogError(object message) { Host.Write("Error: " + message); }
    }

    public class YieldInstruction
    {
        internal virtual bool isReady { get { return true; } }
    }

    public class WaitForSeconds : YieldInstruction
    {
        readonly float until;
        /// <summary>
        /// The end time is fixed when the object is made, so one that is cached and yielded again
        /// is ready at once. Unity times a WaitForSeconds from each yield.
        /// </summary>
        public WaitForSeconds(float seconds) { until = Time.time + seconds; }
        internal override bool isReady { get { return Time.time >= until; } }
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        readonly float until;
        public WaitForSecondsRealtime(float seconds) { until = Time.unscaledTime + seconds; }
        internal override bool isReady { get { return Time.unscaledTime >= until; } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        public virtual bool isDone { get { return done; } }
        internal override bool isReady { get { return isDone; } }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
}
