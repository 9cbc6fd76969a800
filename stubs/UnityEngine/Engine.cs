// Stand-in for the engine's runtime (UnityEngine): scenes, the frame loop, coroutines, time,
// input, saved preferences, the device and the engine log. The Engine class is what a host
// program uses to do the engine's part: register scene builders, feed input, run frames, read the log.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public double resumeAt;
            public int frame;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> created = new List<GameObject>();
        static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static string pendingLevel;
        static bool inFrame;
        static int frameCount;

        /// <summary>Debug.Log and print lines, sounds played, URLs opened, vibrations, the quit.</summary>
        public static readonly List<string> log = new List<string>();

        public static bool quit { get; private set; }

        public static IEnumerable<GameObject> sceneObjects => objects.Where(o => !o.destroyed && !o.prefab).ToArray();

        public static void RegisterLevel(string name, Action build) => levels[name] = build;

        /// <summary>Takes the object and its children out of the scene: no calls, Find skips them.</summary>
        public static GameObject MakePrefab(GameObject gameObject)
        {
            gameObject.prefab = true;
            foreach (var child in gameObject.transform.children)
                MakePrefab(child.gameObject);
            return gameObject;
        }

        /// <summary>The objects Instantiate made since the last call.</summary>
        public static List<GameObject> TakeCreated()
        {
            var made = created.Where(o => !o.destroyed).ToList();
            created.Clear();
            return made;
        }

        /// <summary>The next frame's touches and released keys.</summary>
        public static void SetInput(Touch[] touches, params KeyCode[] keysUp)
        {
            Input.touches = touches;
            Input.keysUp = keysUp;
        }

        public static void Log(string line) => log.Add(line);

        /// <summary>Start where due, FixedUpdate, Update, the coroutines whose wait is over, LateUpdate.</summary>
        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            Time.Advance();
            var behaviours = objects.Where(o => !o.destroyed && !o.prefab)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var behaviour in behaviours)
                if (Runs(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            Each(behaviours, "FixedUpdate");
            Each(behaviours, "Update");
            foreach (var routine in routines.ToArray())
                if (!routine.owner || !routine.owner.gameObject)
                    routines.Remove(routine);
                else if (frameCount > routine.frame && Time.now >= routine.resumeAt - 1e-6 && !Step(routine))
                    routines.Remove(routine);
            Each(behaviours, "LateUpdate");
            SetInput(new Touch[0]);
            inFrame = false;
            if (pendingLevel != null)
                Load(pendingLevel);
        }

        static bool Runs(MonoBehaviour b) => b && b.enabled && b.gameObject && b.gameObject.active;

        /// <summary>A pass goes to the behaviours enabled when it begins, if still enabled at their turn.</summary>
        static void Each(MonoBehaviour[] behaviours, string method)
        {
            foreach (var behaviour in behaviours.Where(b => b.started && Runs(b)).ToArray())
                if (Runs(behaviour))
                    Call(behaviour, method);
        }

        internal static void LoadLevel(string name)
        {
            if (inFrame)
                pendingLevel = name;
            else
                Load(name);
        }

        /// <summary>Destroys the scene's objects, runs the level's builder, then Awake on every new behaviour.</summary>
        static void Load(string name)
        {
            pendingLevel = null;
            foreach (var gameObject in objects.ToArray())
                Object.Destroy(gameObject);
            objects.Clear();
            created.Clear();
            routines.Clear();
            levels[name]();
            foreach (var gameObject in objects.Where(o => !o.prefab).ToArray())
                foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToArray())
                    Call(behaviour, "Awake");
        }

        internal static void Quit()
        {
            if (quit)
                return;
            foreach (var gameObject in sceneObjects)
                gameObject.SendMessage("OnApplicationQuit");
            Log("quit");
            quit = true;
        }

        /// <summary>Calls the named method if the behaviour has it; an IEnumerator result runs as a coroutine.</summary>
        internal static void Call(MonoBehaviour behaviour, string name, object argument = null)
        {
            var key = (behaviour.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (Type type = behaviour.GetType(); method == null && type != null; type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                methods[key] = method;
            }
            if (method == null)
                return;
            object result;
            try
            {
                result = method.Invoke(behaviour, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            if (result is IEnumerator body)
                StartCoroutine(behaviour, body);
        }

        /// <summary>Runs the coroutine to its first yield now, the rest in later frames.</summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            if (Step(routine))
                routines.Add(routine);
            return new Coroutine();
        }

        static bool Step(Routine routine)
        {
            if (!routine.body.MoveNext())
                return false;
            routine.frame = frameCount;
            routine.resumeAt = Time.now + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
            return true;
        }
    }

    public class Coroutine { }

    /// <summary>Counts scaled time, so a timeScale of 0 holds it.</summary>
    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Engine.LoadLevel(name);

        /// <summary>Sends OnApplicationQuit to every object and ends the run.</summary>
        public static void Quit() => Engine.Quit();

        public static void OpenURL(string url) => Engine.Log("open URL: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
    }

    /// <summary>A frame lasts 1/30 s; game time runs at timeScale, real time does not.</summary>
    public static class Time
    {
        internal static double now, real;

        public static float time => (float)now;
        public static float deltaTime => 1f / 30;
        public static float timeScale { get; set; } = 1;
        public static float realtimeSinceStartup => (float)real;

        internal static void Advance()
        {
            now += deltaTime * timeScale;
            real += deltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Ended }

    public enum KeyCode { Escape, Menu, Home }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host sets each frame's touches and released keys; there is no mouse.</summary>
    public static class Input
    {
        internal static Touch[] touches = new Touch[0];
        internal static KeyCode[] keysUp = new KeyCode[0];

        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyUp(KeyCode key) => Array.IndexOf(keysUp, key) >= 0;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static Vector3 mousePosition => Vector3.zero;
    }

    /// <summary>The host's settings: the screen's size and density (dots per inch; 160 is density 1).</summary>
    public static class Screen
    {
        public static int width = 320;
        public static int height = 480;
        public static float dpi = 160;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier => "3f2a9c1e0b7d4e55";
    }

    public static class iPhoneKeyboard
    {
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeRight, autorotateToLandscapeLeft;
    }

    public enum iPhoneNetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaWiFiNetwork }

    public static class iPhoneSettings
    {
        public static iPhoneNetworkReachability internetReachability = iPhoneNetworkReachability.ReachableViaWiFiNetwork;
    }

    public static class iPhoneUtils
    {
        public static void Vibrate() => Engine.Log("vibrate");
    }

    /// <summary>
    /// Int, float and string values kept in a plain text file, one key a line ("key int 12"),
    /// written as they change and read by UseFile.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path))
                return;
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split(' ', 3);
                if (parts.Length < 3)
                    continue;
                values[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture)
                    : parts[1] == "float" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        public static void DeleteAll()
        {
            values.Clear();
            Write();
        }

        static void Set(string key, object value)
        {
            values[key] = value;
            Write();
        }

        static void Write()
        {
            if (file == null)
                return;
            File.WriteAllLines(file, values.Select(v => v.Key + " " + (v.Value is int ? "int" : v.Value is float ? "float" : "string") + " "
                + (v.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v.Value, CultureInfo.InvariantCulture))));
        }
    }
}
