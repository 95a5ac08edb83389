// Stand-in for the Unity engine (UnityEngine): only the members that the game's scripts and the
// example call, and Engine, the player loop, for the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SocialPlatforms;

namespace UnityEngine;

public class Object
{
    public string name;

    // A copy's fields that point inside the copied hierarchy point at their counterparts.
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var map = new Dictionary<object, object>();
        GameObject copy = Copy(original, parent, map);
        // Every copy comes out active here; Unity keeps the original's active state, so an
        // inactive prefab gives an inactive copy.
        copy.activeSelf = true;
        foreach (Component c in map.Values.OfType<Component>())
            for (Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object o && map.TryGetValue(o, out object counterpart))
                        f.SetValue(c, counterpart);
        foreach (MonoBehaviour b in map.Values.OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy))
            Engine.Call(b, "Awake");
        return copy;
    }

    /// <summary>
    /// Awake runs before the position and rotation are set here; in Unity it already sees them.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        GameObject copy = Instantiate(original, parent);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    static GameObject Copy(GameObject source, Transform parent, Dictionary<object, object> map)
    {
        var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
        copy.transform.localPosition = source.transform.localPosition;
        copy.transform.localRotation = source.transform.localRotation;
        copy.transform.SetParent(parent);
        map[source] = copy;
        map[source.transform] = copy.transform;
        foreach (Component c in source.components)
            map[c] = c.Clone(copy);
        foreach (Transform child in source.transform.children)
            Copy(child.gameObject, copy.transform, map);
        return copy;
    }

    // Takes effect at the end of the frame, children too.
    public static void Destroy(Object obj)
    {
        // Only a GameObject can be destroyed here, and a component fails the cast. No OnDestroy is
        // called, and a destroyed object still compares unequal to null, unlike Unity.
        if (obj != null) Engine.destroying.Add((GameObject)obj);
    }

    public static T[] FindObjectsOfType<T>() =>
        Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    public readonly Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Engine.objects.Add(this);
    }

    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    /// <summary>
    /// This only sets the flag. No OnEnable or OnDisable runs, and unlike Unity, activating an
    /// object does not run Awake on components added while it was inactive.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        if (c is MonoBehaviour && activeInHierarchy) Engine.Call(c, "Awake");
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    internal Component Clone(GameObject owner)
    {
        var c = (Component)MemberwiseClone();
        c.gameObject = owner;
        owner.components.Add(c);
        if (c is MonoBehaviour b) b.started = false;
        return c;
    }
}

public class MonoBehaviour : Component
{
    internal bool started;
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Transform parent { get; private set; }
    internal List<Transform> children = new List<Transform>();

    public void SetParent(Transform newParent)
    {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }

    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent == null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 forward => rotation * Vector3.forward;

    public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
    {
        if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(eulers);
        else rotation = Quaternion.Euler(eulers) * rotation;
    }
}

public enum Space { World, Self }

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 down => new Vector3(0, -1, 0);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public float this[int axis] => axis == 0 ? x : axis == 1 ? y : z;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
    public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

    public static float Distance(Vector3 a, Vector3 b)
    {
        Vector3 d = a - b;
        return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    // As in Unity: about z first, then x, then y, in degrees.
    public static Quaternion Euler(Vector3 e) => Axis(Vector3.up, e.y) * Axis(Vector3.right, e.x) * Axis(Vector3.forward, e.z);

    static Quaternion Axis(Vector3 a, float degrees)
    {
        float half = degrees * (float)Math.PI / 360, s = (float)Math.Sin(half);
        return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(half));
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Vector3 u = new Vector3(q.x, q.y, q.z), t = Vector3.Cross(u, v) * 2;
        return v + t * q.w + Vector3.Cross(u, t);
    }
}

public static class Random
{
    static System.Random random = new System.Random();

    public static void InitState(int seed) => random = new System.Random(seed);
    public static int Range(int min, int max) => random.Next(min, max);
    /// <summary>
    /// The top of the range is never returned here, whereas Unity's float Range and value can
    /// return the maximum.
    /// </summary>
    public static float Range(float min, float max) => min + value * (max - min);
    public static float value => (float)random.NextDouble();
}

// Kept in a small file in the working folder, so values last from one launch to the next.
public static class PlayerPrefs
{
    const string Path = "PlayerPrefs.txt";
    static Dictionary<string, int> prefs;

    static Dictionary<string, int> Prefs => prefs ??= File.Exists(Path)
        ? File.ReadAllLines(Path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
        : new Dictionary<string, int>();

    public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int value) ? value : defaultValue;

    /// <summary>
    /// Each change is written to the file at once; Unity holds changes in memory until
    /// PlayerPrefs.Save or quitting.
    /// </summary>
    public static void SetInt(string key, int value)
    {
        Prefs[key] = value;
        Save();
    }

    public static void DeleteAll()
    {
        Prefs.Clear();
        Save();
    }

    static void Save() => File.WriteAllLines(Path, Prefs.Select(p => p.Key + "=" + p.Value));
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
}

public class Material : Object
{
    public Color color;
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public class HideInInspectorAttribute : Attribute { }

public static class Time
{
    public static float fixedDeltaTime = 0.02f;
}

public class BoxCollider : Component
{
    public Vector3 center;
    public Vector3 size = new Vector3(1, 1, 1);
    public bool isTrigger;

    // Compares the boxes' world centres against their sizes, taken unturned.
    internal bool Overlaps(BoxCollider other)
    {
        Vector3 d = other.transform.position + other.transform.rotation * other.center - transform.position - transform.rotation * center;
        return Enumerable.Range(0, 3).All(i => Math.Abs(d[i]) <= (size[i] + other.size[i]) / 2);
    }
}

// A marker: as in Unity, trigger contacts count only where one side has one.
public class Rigidbody : Component { }

public struct RaycastHit
{
    public Vector3 point;
    public BoxCollider collider;
}

public static class Physics
{
    // As in Unity, a box that holds the origin is not hit.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
    {
        hit = default;
        // Trigger colliders are skipped, as if queriesHitTriggers were off; by default Unity's
        // raycasts hit them.
        foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>().Where(b => !b.isTrigger))
        {
            Quaternion inverse = Quaternion.Inverse(box.transform.rotation);
            Vector3 o = inverse * (origin - box.transform.position) - box.center, d = inverse * direction;
            float near = 0, far = maxDistance;
            bool inside = true;
            for (int i = 0; i < 3; i++)
            {
                float h = box.size[i] / 2;
                inside &= Math.Abs(o[i]) < h;
                if (d[i] == 0)
                {
                    if (Math.Abs(o[i]) > h) far = -1;
                    continue;
                }
                float t1 = (-h - o[i]) / d[i], t2 = (h - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (!inside && near <= far)
            {
                maxDistance = near;
                hit = new RaycastHit { point = origin + direction * near, collider = box };
            }
        }
        return hit.collider != null;
    }
}

public static class Social
{
    /// <summary>
    /// Active is null until a platform is activated, so Social calls throw before that; Unity
    /// starts with its local platform.
    /// </summary>
    public static ISocialPlatform Active;
    public static ILocalUser localUser => Active.localUser;
    public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
    public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
    public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
}

// The host's side of Unity's player loop; lifecycle methods are found by reflection.
public static class Engine
{
    internal static List<GameObject> objects = new List<GameObject>();
    internal static List<GameObject> destroying = new List<GameObject>();
    static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

    // Starts afresh as a new launch; PlayerPrefs stay.
    public static void NewLaunch()
    {
        objects.Clear();
        destroying.Clear();
        contacts.Clear();
        Social.Active = null;
        GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
    }

    // Runs one frame of Time.fixedDeltaTime.
    public static void Frame()
    {
        // Exactly one FixedUpdate runs per Update here; Unity runs as many fixed steps as the
        // frame's elapsed time needs, possibly none.
        MonoBehaviour[] pending;
        while ((pending = Live(false)).Length > 0)
            foreach (MonoBehaviour b in pending)
            {
                b.started = true;
                Call(b, "Start");
            }
        foreach (MonoBehaviour b in Live(true)) Call(b, "FixedUpdate");
        Triggers();
        foreach (MonoBehaviour b in Live(true)) Call(b, "Update");
        foreach (GameObject g in destroying) Kill(g);
        destroying.Clear();
    }

    static MonoBehaviour[] Live(bool started) => Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started == started).ToArray();

    static void Kill(GameObject g)
    {
        objects.Remove(g);
        foreach (Transform child in g.transform.children) Kill(child.gameObject);
    }

    // Raises OnTriggerEnter() once per new contact of a trigger with a body's box.
    static void Triggers()
    {
        BoxCollider[] boxes = Object.FindObjectsOfType<BoxCollider>();
        var now = new HashSet<(BoxCollider, BoxCollider)>();
        foreach (BoxCollider a in boxes.Where(b => b.gameObject.GetComponent<Rigidbody>() != null))
            foreach (BoxCollider b in boxes)
                if (a != b && (a.isTrigger || b.isTrigger) && a.Overlaps(b) && now.Add((a, b)) && !contacts.Contains((a, b)))
                    foreach (Component c in a.gameObject.components.Concat(b.gameObject.components))
                        Call(c, "OnTriggerEnter");
        contacts = now;
    }

    /// <summary>
    /// Only parameterless methods are found, so a script's OnTriggerEnter(Collider), which Unity
    /// calls with the other collider, is never called here.
    /// </summary>
    internal static void Call(Component c, string method) =>
        c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(c, null);
}
