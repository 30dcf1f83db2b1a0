// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.SceneManagement): only the
// members that the scripts of src/ call, and a player loop that the host steps frame by frame. It
// keeps scenes of objects and components, calls Start and Update, runs coroutines and loads scenes;
// it renders, plays and records nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static implicit operator bool(Object obj) => obj is not null;

        /// <summary>The active components of that type in the loaded scene, in an array of that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = PlayerLoop.objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.GetComponents<Component>()).Where(type.IsInstanceOfType).ToArray();
            var result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }
    }

    public class GameObject : Object
    {
        readonly List<Component> components = new List<Component>();
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            PlayerLoop.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name) => PlayerLoop.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// Adding a component calls no message here; Unity calls a script's Awake and OnEnable at
        /// once.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            // The component copies the object's name once, while Unity's Component.name reads and
            // writes the GameObject's name.
            var component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>This object's components of that type and those of every object below it.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return new T[0];
            return gameObject.GetComponents<T>()
                .Concat(transform.children.SelectMany(c => c.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 eulerAngles { get; set; }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Renderer : Behaviour { }
    public class Collider : Behaviour { }
    public class Canvas : Behaviour { }
    public class Camera : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        float value = 1;
        public float alpha { get => value; set => this.value = Mathf.Clamp(value, 0, 1); }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state that plays.</summary>
        public string currentState { get; private set; }

        public void Play(string stateName, int layer, float normalizedTime) => currentState = stateName;
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, while Unity's turns false when a clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal long resumeFrame;
        internal double resumeTime;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>Runs the routine up to its first yield now; the player loop resumes it after Update.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { routine = routine };
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines() => coroutines.Clear();

        void Step(Coroutine coroutine)
        {
            if (!coroutine.routine.MoveNext())
            {
                coroutines.Remove(coroutine);
                return;
            }
            coroutine.resumeFrame = PlayerLoop.frame + 1;
            // Any yield but WaitForSeconds waits one frame here; Unity also waits on a yielded
            // nested coroutine or AsyncOperation.
            coroutine.resumeTime = PlayerLoop.time + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
        }

        internal void ResumeCoroutines()
        {
            foreach (var coroutine in coroutines.ToList())
                if (coroutines.Contains(coroutine) && PlayerLoop.frame >= coroutine.resumeFrame && PlayerLoop.time >= coroutine.resumeTime)
                    Step(coroutine);
        }

        /// <summary>
        /// A Start or Update that returns IEnumerator is invoked but never stepped, while Unity
        /// runs an IEnumerator Start as a coroutine.
        /// </summary>
        internal void Call(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
    }

    public class AsyncOperation
    {
        internal int sceneIndex;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;

        internal void Step()
        {
            if (progress < 0.9f || !allowSceneActivation)
            {
                // Progress climbs a fixed 0.25 a frame, up to 0.9; the next step with activation
                // allowed loads the scene.
                progress = Math.Min(progress + 0.25f, 0.9f);
                return;
            }
            PlayerLoop.loading = null;
            PlayerLoop.Load(sceneIndex);
            progress = 1;
            isDone = true;
        }
    }

    /// <summary>
    /// The host's side of the engine: it registers the build list of scenes, each a method that
    /// creates the scene's objects, and steps frames of a fixed time.
    /// </summary>
    public static class PlayerLoop
    {
        public static readonly List<GameObject> objects = new List<GameObject>();
        static Action[] buildList;
        internal static AsyncOperation loading;
        internal static long frame;
        internal static double time;

        /// <summary>Resets the engine and its devices' input, and loads that scene of the build list.</summary>
        public static void Start(Action[] scenes, int scene = 0)
        {
            buildList = scenes;
            loading = null;
            frame = 0;
            time = 0;
            Input.touches = new Touch[0];
            Input.axes.Clear();
            Microphone.ended.Clear();
            Load(scene);
        }

        internal static void Load(int index)
        {
            objects.Clear();
            buildList[index]();
            StartScripts();
        }

        /// <summary>
        /// Coroutines of disabled scripts pause here, while Unity keeps running them and stops
        /// those of deactivated objects.
        /// </summary>
        static List<MonoBehaviour> Scripts() => objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.GetComponents<MonoBehaviour>()).Where(b => b.enabled).ToList();

        static void StartScripts()
        {
            foreach (var script in Scripts().Where(s => !s.started))
            {
                script.started = true;
                script.Call("Start");
            }
        }

        /// <summary>One frame: the scene load's step, Start for new scripts, Update, then coroutines.</summary>
        public static void Frame()
        {
            frame++;
            time += Time.deltaTime;
            loading?.Step();
            StartScripts();
            foreach (var script in Scripts()) script.Call("Update");
            foreach (var script in Scripts()) script.ResumeCoroutines();
            // Touches last one frame here; Unity reports a held finger each frame until it ends.
            Input.touches = new Touch[0];
        }

        /// <summary>Runs frames for that much frame time.</summary>
        public static void Run(float seconds)
        {
            var frames = Math.Round(seconds / Time.deltaTime);
            for (var i = 0; i < frames; i++) Frame();
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed frame time, unlike Unity's measured one: 64 frames make one second.
        /// </summary>
        public static float deltaTime => 1f / 64;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##}, {z:0.##})");
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public enum TouchPhase { Began, Moved, Ended }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Input devices: the host sets the touches of the next frame and the axes.</summary>
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>
        /// An unset axis gives 0 here, where Unity throws for an axis missing from its input
        /// settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var value) ? value : 0;
    }

    public enum DeviceType { Handheld, Desktop }

    public static class SystemInfo
    {
        public static DeviceType deviceType = DeviceType.Desktop;
    }

    public static class Microphone
    {
        public static string[] devices = new string[0];
        internal static readonly HashSet<string> ended = new HashSet<string>();

        public static void End(string deviceName) => ended.Add(deviceName);

        public static bool IsRecording(string deviceName) => devices.Contains(deviceName) && !ended.Contains(deviceName);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options =
            new JsonSerializerOptions { IncludeFields = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>The public fields, in their order.</summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text;
    }

    public class Image : Behaviour { }

    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads the scene at that index of the build list over the next frames.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            PlayerLoop.loading = new AsyncOperation { sceneIndex = sceneBuildIndex };
    }
}
