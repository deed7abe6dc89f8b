// A plain stand-in for the Unity engine, not Unity itself: only the members that src/ calls, and
// Engine, the least that example/ needs to run frames and load scenes. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3 { public float x, y, z; }

    // Copied from a start point to the player; nothing reads its parts.
    public struct Quaternion { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) =>
            a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => this == other as Object;
        public override int GetHashCode() => base.GetHashCode();

        public static Object FindObjectOfType(Type type) =>
            Engine.objects.SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);

        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject gameObject)
            {
                Engine.objects.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.added.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set { parentTransform = value; value.children.Add(this); }
        }

        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        // Methods are found by name, private ones too, as Unity does.
        internal void Call(string methodName) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time, () => Call(methodName));

        public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.name == methodName);

        // Runs to the first yield now, and each later step once its WaitForSeconds has passed.
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
                Engine.Schedule(this, null, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => StartCoroutine(routine));
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Texture : Object { }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
    }

    public static class Time
    {
        public static float timeScale = 1;
        // Scaled time: each frame adds its length times timeScale.
        public static float time;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class QualitySettings
    {
        static int level;
        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public static class Application
    {
        // Set by Quit; the example ends on it.
        public static bool hasQuit;
        public static string openedURL;

        public static void Quit() => hasQuit = true;

        public static void OpenURL(string url)
        {
            openedURL = url;
            Console.WriteLine("Open " + url);
        }

        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
    }

    // Kept in a file in the working folder, so that they last to the next run.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static readonly Dictionary<string, int> values = File.Exists(file)
            ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        static void Save() => File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
    }

    // The engine's loop: the scenes it can load, its objects, and one frame at a time.
    public static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string name;
            public float due;
            public Action run;
        }

        // The scenes that can be loaded, each a method that creates its objects.
        public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static string scene;
        internal static string pending;
        internal static readonly List<MonoBehaviour> added = new List<MonoBehaviour>();
        internal static readonly List<Timer> timers = new List<Timer>();
        static readonly List<MonoBehaviour> started = new List<MonoBehaviour>();

        internal static void Schedule(MonoBehaviour owner, string name, float delay, Action run) =>
            timers.Add(new Timer { owner = owner, name = name, due = Time.time + delay, run = run });

        public static void Frame(float seconds)
        {
            Time.time += seconds * Time.timeScale;
            StartAdded();
            started.RemoveAll(b => b == null);
            started.ToList().ForEach(b => b.Call("Update"));
            foreach (var timer in timers.Where(t => t.due <= Time.time).OrderBy(t => t.due).ToList())
            {
                // A timer cancelled or whose behaviour was destroyed by an earlier one is dropped.
                if (timers.Remove(timer) && timer.owner != null) timer.run();
            }
            if (pending == null) return;
            objects.ToList().ForEach(Object.Destroy);
            scene = pending;
            pending = null;
            foreach (var known in scenes.Where(s => string.Equals(s.Key, scene, StringComparison.OrdinalIgnoreCase)).ToList())
            {
                scene = known.Key;
                known.Value();
            }
            // The new scene's behaviours start now that the scene has filled their fields.
            StartAdded();
        }

        // Awake, then Start, for the behaviours added since, once their fields are filled.
        static void StartAdded()
        {
            var adding = added.ToList();
            added.Clear();
            adding.ForEach(b => b.Call("Awake"));
            adding.Where(b => b != null).ToList().ForEach(b => b.Call("Start"));
            started.AddRange(adding);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Completes at the end of the frame.
        public static void LoadScene(string sceneName) => Engine.pending = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class RawImage : Behaviour
    {
        public Texture texture;
    }
}

namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public bool isPrepared { get; private set; }
        public Texture texture { get; private set; }
        public bool isPlaying { get; private set; }

        public void Prepare()
        {
            texture = new Texture();
            isPrepared = true;
        }

        public void Play() => isPlaying = true;
    }
}
