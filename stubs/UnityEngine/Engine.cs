// Stand-in for Unity's player loop and its services (time, screen, input, application, saved
// prefs, resources, scenes, the social platform). Unity is not rebuilt here: Engine is the host's
// handle on the loop, and the rest carries only the members the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
        static List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        // Exceptions that game code threw and the loop logged, as Unity's console counts them.
        public static int errors;
        public static bool hasQuit;

        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time, repeatRate;

            public Invocation(MonoBehaviour owner, string method, float delay, float repeatRate)
            {
                this.owner = owner;
                this.method = method;
                time = Time.time + delay;
                this.repeatRate = repeatRate;
            }
        }

        public static IEnumerable<GameObject> sceneObjects
        {
            get { return objects.FindAll(go => go.activeInHierarchy); }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            nextFrame.Clear();
            errors = 0;
            hasQuit = false;
            Time.time = 0;
            PlayerPrefs.Reset();
            Social.Reset();
            DG.Tweening.DOTween.Reset();
            GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
            UnityEngine.Purchasing.UnityPurchasing.answersPaid = false;
        }

        // Takes a host-built object out of the scene, as a prefab or other project asset: no
        // lifecycle calls, no tag search or picking, and no scene load destroys it.
        public static void MakeAsset(GameObject go)
        {
            objects.Remove(go);
            go.components.ForEach(c => behaviours.Remove(c as MonoBehaviour));
            go.transform.children.ForEach(child => MakeAsset(child.gameObject));
        }

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            List<Action> due = nextFrame;
            nextFrame = new List<Action>();
            due.ForEach(Run);
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Live(b) && !b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Live(b) && b.started) Call(b, "Update");
            }
            foreach (Invocation invocation in invokes.ToArray())
            {
                if (!invocation.owner) invokes.Remove(invocation);
                else if (Time.time >= invocation.time)
                {
                    if (invocation.repeatRate < 0) invokes.Remove(invocation);
                    else invocation.time += invocation.repeatRate;
                    Call(invocation.owner, invocation.method);
                }
            }
            foreach (var coroutine in coroutines.ToArray())
            {
                bool running = false;
                // The value a coroutine yields is ignored, so any yield, a WaitForSeconds among
                // them, waits exactly one frame, unlike Unity, which honours the yield
                // instruction.
                if (coroutine.Key) Run(() => running = coroutine.Value.MoveNext());
                if (!running) coroutines.Remove(coroutine);
            }
            DG.Tweening.DOTween.Update(deltaTime);
            // A fed touch or key lasts a single Step and is then cleared, whereas in Unity a held
            // finger stays in Input.touches frame after frame.
            Input.touches = new Touch[0];
            Input.keyUp = null;
        }

        public static void FeedTouch(TouchPhase phase, float x, float y)
        {
            Input.touches = new[] { new Touch { position = new Vector2(x, y), phase = phase } };
            Step(FrameTime);
        }

        public static void FeedKeyUp(KeyCode key)
        {
            Input.keyUp = key;
            Step(FrameTime);
        }

        // The app goes to the background (true) or comes back (false).
        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        internal static void Later(Action action) { nextFrame.Add(action); }

        internal static void Broadcast(string method, params object[] args)
        {
            foreach (MonoBehaviour b in behaviours.ToArray())
            {
                if (Live(b)) Call(b, method, args);
            }
        }

        static bool Live(MonoBehaviour b) { return b && b.gameObject.activeInHierarchy; }

        // Message methods are found by name whatever their access, on the component's own type
        // first and then on its base types.
        internal static void Call(MonoBehaviour target, string method, params object[] args)
        {
            string key = target.GetType().FullName + "." + method;
            if (!messages.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = target.GetType(); found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == method);
                }
                messages[key] = found;
            }
            if (found != null) Run(() => found.Invoke(target, found.GetParameters().Length == 0 ? null : args));
        }

        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogException(Exception exception)
        {
            Engine.errors++;
            Console.WriteLine(exception);
        }
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static KeyCode? keyUp;

        public static Touch[] touches { get; internal set; } = new Touch[0];

        public static bool GetKeyUp(KeyCode key) { return keyUp == key; }
    }

    public static class Application
    {
        public static string identifier { get; set; } = "";
        public static string persistentDataPath { get; set; } = "";

        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }

        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            // Quit only raises this flag and the loop goes on if the host keeps calling Step,
            // whereas Unity's Quit ends the player.
            Engine.hasQuit = true;
        }
    }

    // Kept in one file under Application.persistentDataPath: read at first use, written on Save.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        /// <summary>
        /// Every value is kept as text, so GetInt parses a number saved by SetString and GetString
        /// returns the digits saved by SetInt; Unity keeps int and string prefs apart and gives the
        /// default for the other type.
        /// </summary>
        public static int GetInt(string key) { return Prefs.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }
        public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }
        public static string GetString(string key) { return Prefs.TryGetValue(key, out string v) ? v : ""; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Prefs, Formatting.Indented));
        }

        internal static void Reset() { prefs = null; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Add(string path, Object asset)
        {
            assets[path] = asset;
            if (asset is GameObject go) Engine.MakeAsset(go);
        }

        public static T Load<T>(string path) where T : Object { return assets.TryGetValue(path, out Object asset) ? asset as T : null; }
    }

    // The sign-in and leaderboard service is not rebuilt: a local player always signs in, and the
    // best score of each board is kept for this run.
    public static class Social
    {
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!scores.TryGetValue(board, out long best) || score > best) scores[board] = score;
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Leaderboard:");
            foreach (var entry in scores) Console.WriteLine("  " + entry.Key + " " + entry.Value);
        }

        internal static void Reset()
        {
            scores.Clear();
            localUser.authenticated = false;
        }
    }

    public class LocalUser
    {
        public bool authenticated { get; internal set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        public static string activeScene { get; private set; }

        public static void Add(string sceneName, Action build) { builders[sceneName] = build; }

        // The scene's objects go, except DontDestroyOnLoad ones; then the host's builder makes the
        // named scene.
        public static void LoadScene(string sceneName)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.transform.parent == null && !go.dontDestroy) Object.Destroy(go);
            }
            activeScene = sceneName;
            // The new scene is built during this call, and an unknown name throws
            // KeyNotFoundException; Unity loads the scene on the next frame and only logs an error
            // for an unknown name.
            builders[sceneName]();
        }
    }
}
