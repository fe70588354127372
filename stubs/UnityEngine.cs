// Stand-in for the Unity engine: what the scripts of src/ call, plus the parts marked "Host-only"
// that the example and the tests use to play the engine's part. Nothing is rendered or simulated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    internal bool destroyed;
    public string name { get; set; }

    // A destroyed object is false and equals null, as in the engine.
    public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
    public static bool operator ==(Object a, Object b) => (bool)a || (bool)b ? ReferenceEquals(a, b) : true;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public override bool Equals(object other) => base.Equals(other);
    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// Destruction here is immediate, where Unity's Destroy waits until after the current Update
    /// loop; a script gets OnDisable but never OnDestroy, which Unity would also send.
    /// </summary>
    public static void Destroy(Object obj)
    {
        if (obj is GameObject go)
        {
            foreach (var c in go.components.ToList())
                Destroy(c);
            GameObject.all.Remove(go);
        }
        else if (obj is Component c)
        {
            if (c is Behaviour b && b.isActiveAndEnabled)
                c.Send("OnDisable");
            c.gameObject.components.Remove(c);
        }
        obj.destroyed = true;
    }

    public static void DontDestroyOnLoad(GameObject target) => target.keep = true;
}

public class GameObject : Object
{
    internal static readonly List<GameObject> all = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    internal bool keep;
    public string tag = "Untagged";
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        all.Add(this);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        // Awake is sent at once here even on an inactive GameObject, where Unity delays Awake
        // until the object is first activated.
        var c = new T { gameObject = this };
        components.Add(c);
        c.Send("Awake");
        if (c is Behaviour b && b.isActiveAndEnabled)
            c.Send("OnEnable");
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        if (activeSelf == value)
            return;
        activeSelf = value;
        foreach (var c in components.ToList())
            if (c is Behaviour b && b.enabled)
                c.Send(value ? "OnEnable" : "OnDisable");
    }

    // Calls the named method, private ones included, on every script of the object.
    public void SendMessage(string methodName, object value = null)
    {
        foreach (var c in components.ToList())
            if (c)
                c.Send(methodName, value);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;

    internal void Send(string method, object arg = null)
    {
        MethodInfo m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
        catch (TargetInvocationException e)
        {
            // The engine logs a script's exception and goes on.
            Console.WriteLine(e.InnerException);
        }
    }
}

public class Behaviour : Component
{
    private bool isEnabled = true;

    public bool enabled
    {
        get => isEnabled;
        set
        {
            if (isEnabled == value)
                return;
            isEnabled = value;
            if (gameObject.activeSelf)
                Send(value ? "OnEnable" : "OnDisable");
        }
    }

    public bool isActiveAndEnabled => !destroyed && isEnabled && gameObject.activeSelf;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;
    internal readonly List<IEnumerator> coroutines = new List<IEnumerator>();

    // Runs to the first yield now, then resumes once a frame after Update.
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
            coroutines.Add(routine);
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Vector3 eulerAngles;

    // No parents here, so local and world positions are the same.
    public Vector3 localPosition { get => position; set => position = value; }

    public Vector3 up => new Vector3(0f - MathF.Sin(eulerAngles.z * MathF.PI / 180f), MathF.Cos(eulerAngles.z * MathF.PI / 180f), 0f);
}

public class Rigidbody2D : Component
{
    public Vector2 linearVelocity;
    public float mass = 1f;

    /// <summary>
    /// The mode argument is ignored: every force is applied at once as an impulse, velocity +=
    /// force / mass.
    /// </summary>
    public void AddForce(Vector2 force, ForceMode2D mode) => linearVelocity += force * (1f / mass);
}

public enum ForceMode2D
{
    Impulse
}

public class Collider2D : Behaviour
{
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

// A blank placeholder for art.
public class Sprite : Object
{
    public Sprite(string name) => this.name = name; // Host-only
}

public class Camera : Behaviour
{
    /// <summary>
    /// Any camera on a MainCamera-tagged object is returned here, enabled or not, where Unity only
    /// returns an enabled one.
    /// </summary>
    public static Camera main => GameObject.all.FirstOrDefault(g => g.tag == "MainCamera")?.GetComponent<Camera>();
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 up => new Vector2(0f, 1f);
    public static Vector2 down => new Vector2(0f, -1f);

    public Vector2 normalized
    {
        get
        {
            float m = MathF.Sqrt(x * x + y * y);
            return m > 1e-5f ? new Vector2(x / m, y / m) : new Vector2(0f, 0f);
        }
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2})");
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public record struct Color(float r, float g, float b, float a)
{
    public static Color cyan => new Color(0f, 1f, 1f, 1f);
}

// The renderer is not rebuilt: each shape is written to the console.
public static class Gizmos
{
    public static Color color;

    public static void DrawLine(Vector3 from, Vector3 to) => Console.WriteLine($"Gizmo line {from} -> {to}, {color}");
    public static void DrawSphere(Vector3 center, float radius) => Console.WriteLine($"Gizmo sphere at {center}, radius {radius}, {color}");
}

public static class Physics2D
{
    public static Vector2 gravity = new Vector2(0f, -9.81f);
}

public static class Time
{
    public static float timeScale = 1f;
    public static float deltaTime { get; internal set; }
}

public static class Mathf
{
    public static int FloorToInt(float f) => (int)MathF.Floor(f);
}

public static class Random
{
    public static Vector2 insideUnitCircle
    {
        get
        {
            float angle = System.Random.Shared.NextSingle() * 2f * MathF.PI, radius = MathF.Sqrt(System.Random.Shared.NextSingle());
            return new Vector2(radius * MathF.Cos(angle), radius * MathF.Sin(angle));
        }
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
}

public static class Application
{
    public static event Action quitting;

    /// <summary>
    /// Only raises quitting here; Unity's Quit ends the player, and is ignored in the editor.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

// Kept in a file in the working folder, read back at the next launch.
public static class PlayerPrefs
{
    private const string FileName = "PlayerPrefs.txt";
    private static Dictionary<string, string> values;

    static PlayerPrefs() => Load();

    // Host-only: reads the file back, as a new launch does.
    public static void Load()
    {
        values = File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1])
            : new Dictionary<string, string>();
    }

    public static void Save() => File.WriteAllLines(FileName, values.Select(p => p.Key + "\t" + p.Value));
    public static void DeleteAll() => values.Clear();
    public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out string v) ? v : defaultValue;
    public static void SetString(string key, string value) => values[key] = value;
    public static int GetInt(string key, int defaultValue = 0) => int.Parse(GetString(key, defaultValue.ToString()));
    public static void SetInt(string key, int value) => values[key] = value.ToString();
    public static float GetFloat(string key, float defaultValue = 0f) => float.Parse(GetString(key, defaultValue.ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
    public static void SetFloat(string key, float value) => values[key] = value.ToString("R", CultureInfo.InvariantCulture);
}

// Host-only: the engine's player loop, and a clean slate for the tests.
public static class EngineHost
{
    // Start once before a script's first Update, then Update, coroutines and LateUpdate.
    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        var scripts = GameObject.all.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
        foreach (var s in scripts.Where(s => s.isActiveAndEnabled && !s.started))
        {
            s.started = true;
            s.Send("Start");
        }
        foreach (var s in scripts.Where(s => s.isActiveAndEnabled))
            s.Send("Update");
        foreach (var s in scripts.Where(s => s.isActiveAndEnabled))
            s.coroutines.RemoveAll(c => !c.MoveNext());
        foreach (var s in scripts.Where(s => s.isActiveAndEnabled))
            s.Send("LateUpdate");
    }

    public static void Reset()
    {
        foreach (var go in GameObject.all.ToList())
            Object.Destroy(go);
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Time.timeScale = 1f;
        Physics2D.gravity = new Vector2(0f, -9.81f);
    }
}
