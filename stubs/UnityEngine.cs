// Stand-in for the Unity engine, not an engine: the members the scripts call, and the host's mechanics
// that run them as Unity would (object tree, messages, coroutines, a fixed frame clock, scenes, PlayerPrefs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    public static T FindObjectOfType<T>() where T : Component =>
        Host.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    public static GameObject Instantiate(GameObject original) => Host.Copy(original);
    public static void Destroy(GameObject obj) => Host.Destroy(obj);

    // As in Unity, a destroyed object compares equal to null.
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => ReferenceEquals(this, other);
    public override int GetHashCode() => base.GetHashCode();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public Transform transform { get; }
    public bool activeSelf { get; internal set; } = true;
    internal readonly List<Component> components = new List<Component>();
    internal bool prefab;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { go = this };
        components.Add(transform);
        Host.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value)
    {
        activeSelf = value;
        // Activation sends only Awake here; this stub never sends OnEnable or OnDisable, unlike
        // Unity, which sends them as an object turns on and off.
        if (value) Host.Wake(this); else Host.StopCoroutines();
    }

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { go = this };
        components.Add(component);
        Host.Wake(this);
        return component;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() where T : Component => components.OfType<T>().ToArray();
    public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
    /// <summary>
    /// The argument is compared as a plain name in this stub; Unity's Find also follows a path such
    /// as "Parent/Child" through the hierarchy.
    /// </summary>
    public static GameObject Find(string name) => Host.Live().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    /// <summary>
    /// Any tag is accepted here, and one that no active object carries gives null; Unity throws for
    /// a tag that is not defined in the project.
    /// </summary>
    public static GameObject FindWithTag(string tag) => Host.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
}

public class Component : Object
{
    internal GameObject go;
    public GameObject gameObject => go;
    public Transform transform => go.transform;
    public string tag => go.tag;
    public T GetComponent<T>() where T : Component => go.GetComponent<T>();
    public T GetComponentInParent<T>() where T : Component => go.GetComponentInParent<T>();
    internal Component Copy() => (Component)MemberwiseClone();
    // What `show` prints of the component's state; empty when there is nothing to tell.
    public override string ToString() => "";
}

public class Transform : Component
{
    // No parent offsets: the world and local poses are the same values.
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Vector3 localPosition { get => position; set => position = value; }
    public Quaternion localRotation { get => rotation; set => rotation = value; }
    Transform parentTransform;
    internal readonly List<Transform> children = new List<Transform>();

    public Transform parent
    {
        get => parentTransform;
        set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
    }
    public int childCount => children.Count;
    public Transform GetChild(int index) => children[index];

    public void LookAt(Vector3 worldPosition)
    {
        float dx = worldPosition.x - position.x, dy = worldPosition.y - position.y, dz = worldPosition.z - position.z;
        float yaw = MathF.Atan2(dx, dz) / 2, pitch = -MathF.Atan2(dy, MathF.Sqrt(dx * dx + dz * dz)) / 2;
        rotation = new Quaternion(MathF.Cos(yaw) * MathF.Sin(pitch), MathF.Sin(yaw) * MathF.Cos(pitch),
            -MathF.Sin(yaw) * MathF.Sin(pitch), MathF.Cos(yaw) * MathF.Cos(pitch));
    }
    public override string ToString() => position == default ? "" : "at " + position;
}

public class Behaviour : Component
{
    public bool enabled = true;
    public override string ToString() => enabled ? "" : "disabled";
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;
    public Coroutine StartCoroutine(IEnumerator routine) => Host.StartCoroutine(this, routine);
    public Coroutine StartCoroutine(string methodName) =>
        StartCoroutine((IEnumerator)GetType().GetMethod(methodName, Host.AnyInstance).Invoke(this, null));
}

public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal int frame;
    internal bool realtime;
    internal double until;
}

public class Animator : Behaviour
{
    /// <summary>
    /// This stub only prints: no state changes, and layer and normalizedTime are ignored, while
    /// Unity's Animator switches to the named state.
    /// </summary>
    public void Play(string stateName, int layer, float normalizedTime) => Console.WriteLine($"Animator: {gameObject.name} plays {stateName}");
}

public class AudioSource : Behaviour
{
    public bool mute;
    public void Play() => Console.WriteLine("Sound: " + gameObject.name + (mute ? " (muted)" : ""));
    public override string ToString() => mute ? "muted" : base.ToString();
}

public class Collider : Component { public bool isTrigger; }
public class Collision { public GameObject gameObject; }

public class Rigidbody : Component
{
    public float drag;
    public bool isKinematic;
    public override string ToString() => (drag != 0 ? "drag " + drag : "") + (isKinematic ? " kinematic" : "");
}

public class Renderer : Component
{
    public Material material;
    public override string ToString() => material?.name ?? "";
}

public class Material : Object { }
public class Sprite : Object { }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }
    public static float Distance(Vector3 a, Vector3 b) =>
        MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
    // As in Unity, equal when closer than 1e-5.
    public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public override bool Equals(object other) => other is Vector3 v && this == v;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
    {
        t = Math.Clamp(t, 0, 1);
        var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
        float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
        return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public static class Time
{
    public static float timeScale = 1;
    public static float time => (float)Host.gameTime;
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}

public class WaitForSecondsRealtime
{
    internal float seconds;
    public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
}

public class AsyncOperation
{
    public float progress { get; internal set; }
    public bool isDone { get; internal set; }
    public bool allowSceneActivation = true;
    internal int scene;
}

public static class PlayerPrefs
{
    public static int GetInt(string key, int defaultValue = 0) => Host.prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    /// <summary>
    /// Values live in Host.prefs only for the run and are cleared by Reset; Unity keeps PlayerPrefs
    /// on disk across runs.
    /// </summary>
    public static void SetInt(string key, int value) => Host.prefs[key] = value;
    public static string GetString(string key, string defaultValue = "") => Host.prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetString(string key, string value) => Host.prefs[key] = value;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine("Log: " + message);
}

public static class Application
{
    public static int loadedLevel => Host.loadedLevel;
    public static void LoadLevel(int index) => Host.LoadAsync(index).progress = 0.9f;
    public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
}

/// <summary>
/// The part of Unity's player that runs the scripts: it keeps the scene's objects, sends the
/// messages, steps coroutines on a fixed frame clock and builds the scenes registered in build order.
/// </summary>
public static class Host
{
    public const float Step = 0.1f;
    internal const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    public static readonly SortedDictionary<string, object> prefs = new SortedDictionary<string, object>();
    internal static readonly List<GameObject> objects = new List<GameObject>();
    static readonly List<Coroutine> coroutines = new List<Coroutine>();
    static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
    static AsyncOperation loading;
    static bool building;
    static int frame;
    internal static double gameTime, realTime;
    internal static int loadedLevel;

    public static void AddScene(string name, Action build) => scenes.Add((name, build));
    // A prefab is kept out of the scene: nothing finds, wakes or updates it, only its copies.
    public static GameObject Prefab(string name) => new GameObject(name) { prefab = true };
    public static void Load(string name) => Activate(scenes.FindIndex(s => s.name == name));
    internal static AsyncOperation LoadAsync(int index) => loading = new AsyncOperation { scene = index };
    internal static AsyncOperation LoadAsync(string name) => LoadAsync(scenes.FindIndex(s => s.name == name));

    public static void Reset()
    {
        objects.Clear(); coroutines.Clear(); scenes.Clear(); prefs.Clear();
        loading = null; frame = 0; gameTime = realTime = 0; Time.timeScale = 1;
    }

    static GameObject Root(GameObject g) => g.transform.parent is null ? g : Root(g.transform.parent.gameObject);
    public static List<GameObject> Live() => objects.Where(g => !Root(g).prefab).ToList();

    static void Activate(int index)
    {
        foreach (var g in objects) g.destroyed = true;
        objects.Clear();
        coroutines.Clear();
        loadedLevel = index;
        building = true;
        Safely(scenes[index].build);
        building = false;
        foreach (var g in Live()) Wake(g);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Step); i++) Frame();
    }

    public static void Frame()
    {
        frame++;
        realTime += Step;
        gameTime += Step * Time.timeScale;
        if (loading != null)
        {
            // Progress here rises a fixed 0.3 a frame, capped at 0.9, and the scene switches on
            // the first frame that sees 0.9 with activation allowed; in Unity, progress follows
            // the real load.
            if (loading.allowSceneActivation && loading.progress >= 0.9f)
            {
                var op = loading;
                loading = null;
                Activate(op.scene);
                op.progress = 1;
                op.isDone = true;
            }
            else loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
        }
        foreach (var b in Running()) if (!b.started) { b.started = true; Message(b, "Start"); }
        foreach (var b in Running()) if (b.started) Message(b, "Update");
        foreach (var c in coroutines.ToList())
            if (coroutines.Contains(c) && c.frame < frame && (c.realtime ? realTime : gameTime) >= c.until - 1e-6) Resume(c);
    }

    static IEnumerable<MonoBehaviour> Running() => Live().SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()
        .Where(b => b.awoken && b.enabled && !b.go.destroyed && b.go.activeInHierarchy);

    // Awake, once, for each script of an object that is active in the scene.
    internal static void Wake(GameObject g)
    {
        if (building || g.destroyed || !g.activeInHierarchy || Root(g).prefab) return;
        foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToList())
        {
            b.awoken = true;
            Message(b, "Awake");
        }
        foreach (var child in g.transform.children.ToList()) Wake(child.gameObject);
    }

    internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
    {
        if (!owner.go.activeInHierarchy)
        {
            Console.WriteLine($"Coroutine couldn't be started because the game object '{owner.go.name}' is inactive!");
            return null;
        }
        var c = new Coroutine { owner = owner, routine = routine };
        coroutines.Add(c);
        Resume(c);
        return c;
    }

    static void Resume(Coroutine c)
    {
        bool more = false;
        Safely(() => more = c.routine.MoveNext());
        if (!more) { coroutines.Remove(c); return; }
        c.frame = frame;
        c.realtime = c.routine.Current is WaitForSecondsRealtime;
        c.until = c.routine.Current is WaitForSeconds s ? gameTime + s.seconds
            : c.routine.Current is WaitForSecondsRealtime r ? realTime + r.seconds : 0;
    }

    internal static void StopCoroutines() => coroutines.RemoveAll(c => c.owner.go.destroyed || !c.owner.go.activeInHierarchy);

    internal static void Destroy(GameObject g)
    {
        // Destruction here happens at once, so the object compares equal to null right after the
        // call; Unity delays Destroy until after the current Update loop.
        g.destroyed = true;
        objects.Remove(g);
        foreach (var child in g.transform.children.ToList()) Destroy(child.gameObject);
        g.transform.parent = null;
        StopCoroutines();
    }

    // Instantiate: copies the tree and its components; references into the original point into the copy.
    internal static GameObject Copy(GameObject original)
    {
        var map = new Dictionary<object, object>();
        var copy = Clone(original, null, map);
        copy.name = original.name + "(Clone)";
        foreach (var script in map.Values.OfType<MonoBehaviour>())
            for (var t = script.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly))
                    f.SetValue(script, Remap(f.GetValue(script), map));
        Wake(copy);
        return copy;
    }

    static GameObject Clone(GameObject original, Transform parent, Dictionary<object, object> map)
    {
        var g = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
        map[original] = g;
        map[original.transform] = g.transform;
        g.transform.parent = parent;
        g.transform.position = original.transform.position;
        g.transform.rotation = original.transform.rotation;
        foreach (var c in original.components.Where(c => c is not Transform))
        {
            var k = c.Copy();
            k.go = g;
            g.components.Add(k);
            map[c] = k;
        }
        foreach (var child in original.transform.children) Clone(child.gameObject, g.transform, map);
        return g;
    }

    static object Remap(object value, Dictionary<object, object> map)
    {
        if (value != null && map.TryGetValue(value, out var mapped)) return mapped;
        if (value is not Object[] array) return value;
        array = (Object[])array.Clone();
        for (int i = 0; i < array.Length; i++)
            if (array[i] is not null && map.TryGetValue(array[i], out var element)) array[i] = (Object)element;
        return array;
    }

    internal static void Message(MonoBehaviour b, string name, params object[] args)
    {
        var m = b.GetType().GetMethod(name, AnyInstance);
        if (m != null) Safely(() => m.Invoke(b, args));
    }

    // Sends a message such as OnTriggerEnter to every script on the object.
    public static void Send(GameObject g, string name, object arg)
    {
        foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Message(b, name, arg);
    }

    // Runs script code; an exception is printed as Unity's console prints it, and the run goes on.
    public static void Safely(Action action)
    {
        try { action(); }
        catch (Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Console.WriteLine($"{e.GetType().Name}: {e.Message}\n{e.TargetSite?.DeclaringType?.Name}.{e.TargetSite?.Name} ()");
        }
    }
}
