// Stand-in for the Unity engine, not Unity: only the members that the game's scripts call, and a
// frame loop (Engine.Frame) that sends Awake, OnEnable, Start, Update, LateUpdate and OnDisable and
// runs coroutines as Unity does. Nothing is drawn or played.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine;

// The player loop: the scene's objects and frames of 1/60 s of game time.
public static class Engine
{
    public static readonly List<GameObject> scene = new List<GameObject>();
    public static int frame;
    // Called each frame after Update, for tweens.
    public static event Action update;

    public static void Frame()
    {
        frame++;
        // What the scene loaded is woken before its first frame.
        foreach (GameObject go in scene.Where(go => go.transform.parent == null).ToArray()) go.Refresh();
        Each(b => { if (!b.started) { b.started = true; b.Send("Start"); } });
        Each(b => b.Send("Update"));
        update?.Invoke();
        Each(b => b.RunCoroutines());
        Each(b => b.Send("LateUpdate"));
    }

    static void Each(Action<MonoBehaviour> message)
    {
        foreach (MonoBehaviour b in scene.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToArray())
            if (b.enabledState) message(b);
    }
}

public class Object
{
    public string name;

    // A new GameObject with a new component of each type the prefab has, its fields copied; it wakes
    // at once.
    public static Object Instantiate(Object original)
    {
        GameObject source = (GameObject)original;
        GameObject copy = new GameObject(source.name + "(Clone)");
        foreach (Component c in source.components.Where(c => !(c is Transform)))
        {
            Component clone = copy.AddComponent(c.GetType());
            for (Type t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, f.GetValue(c));
        }
        copy.Refresh();
        return copy;
    }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new List<Component>();
    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.scene.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent?.gameObject.activeInHierarchy ?? true);

    public void SetActive(bool value)
    {
        if (activeSelf == value) return;
        activeSelf = value;
        Refresh();
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    internal Component AddComponent(Type type)
    {
        Component c = (Component)Activator.CreateInstance(type);
        c.gameObject = this;
        components.Add(c);
        return c;
    }

    // Awake the first time a behaviour is active in the hierarchy, then OnEnable unless Awake
    // deactivated it; OnDisable, ending its coroutines, when it no longer is. Reaches the children.
    internal void Refresh()
    {
        foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
        {
            if (activeInHierarchy && !b.awoken)
            {
                b.awoken = true;
                b.Send("Awake");
            }
            if (activeInHierarchy != b.enabledState)
            {
                b.enabledState = !b.enabledState;
                if (!b.enabledState) b.routines.Clear();
                b.Send(b.enabledState ? "OnEnable" : "OnDisable");
            }
        }
        foreach (Transform child in transform.children.ToArray()) child.gameObject.Refresh();
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 localPosition, localScale = Vector3.one;
    public Transform parent { get; private set; }
    internal readonly List<Transform> children = new List<Transform>();

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
        gameObject.Refresh();
    }
}

public class MonoBehaviour : Component
{
    internal bool awoken, enabledState, started;
    internal readonly List<Coroutine> routines = new List<Coroutine>();

    // Messages are found by name, private or public.
    internal void Send(string message) =>
        GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);

    // Runs the routine at once up to its first yield.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        Coroutine c = new Coroutine();
        c.stack.Push(routine);
        routines.Add(c);
        Step(c);
        return c;
    }

    internal void RunCoroutines()
    {
        foreach (Coroutine c in routines.ToArray())
            if (routines.Contains(c) && c.ready()) Step(c);
    }

    void Step(Coroutine c)
    {
        while (c.stack.Count > 0)
        {
            IEnumerator top = c.stack.Peek();
            if (!top.MoveNext()) c.stack.Pop();
            else if (top.Current is IEnumerator nested) c.stack.Push(nested);
            else
            {
                // WaitForSeconds resumes when its time is up, WWW when the answer is in, anything
                // else on the next frame; the margin absorbs rounding.
                float until = Time.time + (top.Current is WaitForSeconds wait ? wait.seconds : 0.01f) - 0.001f;
                WWW www = top.Current as WWW;
                c.ready = () => Time.time >= until && (www == null || www.Arrived());
                return;
            }
        }
        routines.Remove(c);
    }
}

public class Coroutine
{
    internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
    internal Func<bool> ready;
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

// A real HTTP GET, started at once.
public class WWW
{
    static readonly HttpClient client = new HttpClient();
    readonly Task<string> request;

    public WWW(string url) => request = client.GetStringAsync(url);

    public string text => request.IsCompletedSuccessfully ? request.Result : "";
    public string error => request.Exception?.InnerException.Message;

    // A frame waits at most its own 1/60 s of real time for the answer.
    internal bool Arrived() => ((IAsyncResult)request).AsyncWaitHandle.WaitOne(1000 / 60);
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z = 0) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0);
    public static Vector3 one => new Vector3(1, 1, 1);
    public override string ToString() => FormattableString.Invariant($"({x:0.##}, {y:0.##})");
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

    public static Color operator -(Color c, Color32 d) => new Color(c.r - d.r / 255f, c.g - d.g / 255f, c.b - d.b / 255f, c.a - d.a / 255f);
}

public struct Color32
{
    public byte r, g, b, a;

    public Color32(byte r, byte g, byte b, byte a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public class Sprite : Object { }

public class AudioSource : Component
{
    public bool isPlaying;

    public void Play() => isPlaying = true;
}

public class ParticleSystem : Component
{
    // Every effect plays for one fixed time, shorter than the 1.4 s the board waits.
    float stopAt;

    public void Play() => stopAt = Time.time + 1f;
    public bool isStopped => Time.time >= stopAt;
}

public static class Resources
{
    static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

    // A prefab is an asset, not a part of the scene.
    public static void Add(string path, GameObject prefab)
    {
        Engine.scene.Remove(prefab);
        assets[path] = prefab;
    }

    public static Object Load(string path) => assets.GetValueOrDefault(path);
}

// Kept in a file, so a later start of the program sees what this one stored.
public static class PlayerPrefs
{
    const string path = "PlayerPrefs.txt";
    static Dictionary<string, string> values;

    static Dictionary<string, string> Values => values ??= File.Exists(path)
        ? File.ReadAllLines(path).Select(line => line.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
        : new Dictionary<string, string>();

    public static bool HasKey(string key) => Values.ContainsKey(key);
    public static string GetString(string key) => Values.GetValueOrDefault(key, "");
    public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out string v) ? int.Parse(v) : defaultValue;
    public static void SetInt(string key, int value) => SetString(key, value.ToString());

    public static void SetString(string key, string value)
    {
        Values[key] = value;
        File.WriteAllLines(path, Values.Select(p => p.Key + "\t" + p.Value));
    }

    public static void DeleteAll()
    {
        Values.Clear();
        File.Delete(path);
    }
}

public static class Time
{
    public static float deltaTime => 1f / 60;
    public static float time => Engine.frame / 60f;
}

public enum KeyCode { X }

public static class Input
{
    public static KeyCode? down;

    public static bool GetKeyDown(KeyCode key) => down == key;
}

public static class Screen
{
    public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { }
}

public static class Application
{
    public static string identifier => "com.example.blockpuzzle";
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}
