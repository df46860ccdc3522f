// Stand-in for the Unity engine, which can't run here: only the members this project calls, plus the host's
// part (scenes built by name, fixed-step frames with Time.timeScale, coroutines) that the example drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;

#pragma warning disable CS0660, CS0661 // Equals stays by reference, as in Unity.
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        // Clones the prefab's GameObject with its components and their fields; Awake and OnEnable run at once.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var go = new GameObject(source.name + "(Clone)") { tag = source.tag, activeSelf = source.activeSelf };
            go.transform.localScale = source.transform.localScale;
            go.transform.position = position;
            foreach (var c in source.components.Skip(1))
            {
                // MemberwiseClone copies fields shallowly, so a clone shares its arrays and lists
                // with the prefab, whereas Unity's Instantiate gives each clone its own copies of
                // serialized collections.
                var copy = (Component)c.MemberwiseClone();
                copy.gameObject = go;
                go.components.Add(copy);
            }
            if (go.activeSelf) go.Wake();
            return original is GameObject ? (T)(Object)go : (T)(Object)go.components[source.components.IndexOf((Component)(Object)original)];
        }

        public static Object[] FindObjectsOfType(Type type) => Application.Live.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
    }

    public class GameObject : Object
    {
        public string tag;
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new();

        // A prefab stays out of the scene: only its clones are found and updated.
        public GameObject(string name, bool prefab = false)
        {
            this.name = name;
            if (!prefab) Application.objects.Add(this);
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (value) Wake();
            else foreach (var b in components.OfType<MonoBehaviour>()) b.Call("OnDisable");
        }

        internal void Wake()
        {
            foreach (var b in components.OfType<MonoBehaviour>().ToList())
            {
                if (!b.awoken) { b.awoken = true; b.Call("Awake"); }
                b.Call("OnEnable");
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string tag) => Application.Live.Where(g => g.tag == tag).ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        public Vector3 position, localScale = Vector3.one;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size;
    }

    public class MonoBehaviour : Component
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal bool awoken, started;

        // Unity logs an exception thrown by a script and goes on with the frame.
        internal void Call(string method)
        {
            try { GetType().GetMethod(method, All)?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Debug.LogError(e); }
        }

        public void StartCoroutine(string method) => StartCoroutine((IEnumerator)GetType().GetMethod(method, All).Invoke(this, null));
        public void StartCoroutine(IEnumerator routine) => Application.Run(this, routine);
        public void StopAllCoroutines() => Application.routines.RemoveAll(r => r.owner == this);
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public static class Application
    {
        // The host's part: a builder for each scene name, and the frame loop at a fixed step.
        public static Dictionary<string, Action> scenes = new();
        public static string loadedLevelName;
        public static float step = 0.02f;
        internal static List<GameObject> objects = new();
        internal static List<Routine> routines = new();
        static string pending;

        internal static IEnumerable<GameObject> Live => objects.Where(g => g.activeSelf);

        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public float wait;
        }

        public static void LoadLevel(string name) => pending = name;

        internal static void Run(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Routine r)
        {
            try
            {
                if (r.it.MoveNext())
                {
                    r.wait = r.it.Current is WaitForSeconds w ? w.seconds : 0;
                    return;
                }
            }
            catch (Exception e) { Debug.LogError(e); }
            routines.Remove(r);
        }

        static void Each(string method, Func<MonoBehaviour, bool> which)
        {
            foreach (var b in Live.SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(which).ToList())
                if (b.gameObject.activeSelf) b.Call(method);
        }

        public static void Frame(int count = 1)
        {
            for (; count > 0; count--)
            {
                // deltaTime here is always step times timeScale, for example 0.02 at scale 1 and 0
                // at scale 0, where Unity measures the real length of each frame.
                Time.deltaTime = step * Time.timeScale;
                Each("Start", b => !b.started && (b.started = true));
                Each("Update", b => true);
                // WaitForSeconds counts scaled time; a coroutine runs only while its object is active.
                foreach (var r in routines.ToList())
                    if (routines.Contains(r) && (r.owner is null || r.owner.gameObject.activeSelf) && (r.wait -= Time.deltaTime) <= 0) Resume(r);
                Each("LateUpdate", b => true);
                if (pending != null) Load();
            }
        }

        static void Load()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            objects = new();
            routines.Clear();
            loadedLevelName = pending;
            pending = null;
            if (scenes.TryGetValue(loadedLevelName, out var build)) build();
            foreach (var g in Live.ToList()) g.Wake();
        }
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime;
    }

    public static class Random
    {
        static readonly System.Random random = new();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z)
    {
        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // Loads Resources/path.* from beside the program; null when there is none.
        public static T Load<T>(string path) where T : Object
        {
            // Directory.GetFiles throws when there is no Resources folder beside the program,
            // whereas Unity's Resources.Load just returns null.
            var file = Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Resources"), path + ".*").FirstOrDefault();
            return file == null ? null : (T)(Object)new TextAsset { name = path, text = File.ReadAllText(file) };
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new();
        /// <summary>
        /// The values live only in this dictionary and are lost when the process ends, unlike
        /// Unity, which saves PlayerPrefs to disk.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => ints.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }

    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Console.WriteLine($"[audio] {gameObject.name} plays {clip.name}");
        }

        public void Stop() => isPlaying = false;
    }

    // A real GET; the frame loop waits for its answer.
    public class WWW
    {
        static readonly HttpClient client = new();
        public string text, error;

        public WWW(string url)
        {
            // Unity's WWW downloads in the background; this constructor blocks until the whole
            // answer has arrived, so the result is already there before the coroutine's first
            // yield.
            try { text = client.GetStringAsync(url).Result; }
            catch (Exception e) { error = e.Message; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }
}
