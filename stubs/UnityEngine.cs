// Stand-in for the Unity engine: objects, transforms, frames, 2D physics, touch input, player prefs and audio sources, enough for the scripts to run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 n => new(x, y, z);
    public static Vector3 zero => default;
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.n - b.n);
    public static Vector3 operator *(Vector3 a, float d) => new(a.n * d);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);

    public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
    {
        float la = a.n.Length(), lb = b.n.Length(), angle = MathF.Acos(Math.Clamp(N.Vector3.Dot(a.n / la, b.n / lb), -1, 1));
        t = Math.Clamp(t, 0, 1);
        var direction = angle < 1e-4f ? a.n / la : (a.n / la * MathF.Sin((1 - t) * angle) + b.n / lb * MathF.Sin(t * angle)) / MathF.Sin(angle);
        return new(direction * (la + (lb - la) * t));
    }
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    internal Quaternion(N.Quaternion q) : this(q.X, q.Y, q.Z, q.W) { }
    internal N.Quaternion n => new(x, y, z, w);
    public static Quaternion identity => new(0, 0, 0, 1);
    public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * MathF.PI / 180, x * MathF.PI / 180, z * MathF.PI / 180));
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.n * b.n);
    public static Vector3 operator *(Quaternion q, Vector3 v) => new(N.Vector3.Transform(v.n, q.n));
    public Vector3 eulerAngles => new(degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        degrees(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))), degrees(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
    static float degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;

    public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
    {
        var f = N.Vector3.Normalize(forward.n);
        var r = N.Vector3.Normalize(N.Vector3.Cross(upwards.n, f));
        var u = N.Vector3.Cross(f, r);
        return new(N.Quaternion.CreateFromRotationMatrix(new(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
    }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public static class Random
{
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
}

public static class Time
{
    /// <summary>
    /// Every frame here is a fixed sixtieth of a second, while Unity measures the real time between
    /// frames.
    /// </summary>
    public static float deltaTime => 1 / 60f;
}

public static class Application
{
    /// <summary>
    /// Setting this has no effect here, because a frame passes only when the host calls
    /// Engine.Frame.
    /// </summary>
    public static int targetFrameRate;
}

public enum TouchPhase { Began }

public struct Touch
{
    public TouchPhase phase;
}

public static class Input
{
    internal static bool touched;
    public static int touchCount => touched ? 1 : 0;
    /// <summary>
    /// The index is ignored and the phase is always Began, while Unity returns the real touch at
    /// that index.
    /// </summary>
    public static Touch GetTouch(int index) => new() { phase = TouchPhase.Began };
}

public static class PlayerPrefs
{
    /// <summary>
    /// Values are kept only in memory and are lost when the process ends, while Unity saves them
    /// between runs.
    /// </summary>
    static readonly Dictionary<string, int> ints = new();
    public static int GetInt(string key) => ints.GetValueOrDefault(key);
    public static void SetInt(string key, int value) => ints[key] = value;
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var map = new Dictionary<object, object>();
        var copy = copyTree(original, null, map);
        foreach (var (from, to) in map.Where(p => p.Key is Component))
        {
            // Only public instance fields are copied, so private fields marked SerializeField keep
            // their defaults in the copy, while Unity copies them.
            foreach (var field in from.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(to, remap(field.GetValue(from), map));
            }
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        return copy;
    }

    static GameObject copyTree(GameObject original, Transform parent, Dictionary<object, object> map)
    {
        var copy = new GameObject(original.name) { tag = original.tag };
        copy.SetActive(original.activeSelf);
        copy.transform.setParent(parent);
        map[original] = copy;
        map[original.transform] = copy.transform;
        foreach (var component in original.components.Skip(1))
        {
            map[component] = copy.AddComponent(component.GetType());
        }
        foreach (var child in original.transform.children)
        {
            copyTree(child.gameObject, copy.transform, map);
        }
        return copy;
    }

    static object remap(object value, Dictionary<object, object> map)
    {
        if (value is IList list)
        {
            var type = value.GetType();
            var items = Array.CreateInstance(type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0], list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                items.SetValue(remap(list[i], map), i);
            }
            return type.IsArray ? items : Activator.CreateInstance(type, items);
        }
        return value != null && map.TryGetValue(value, out var copy) ? copy : value;
    }

    /// <summary>
    /// Only a GameObject can be passed here, because the cast throws for a component, while Unity
    /// removes just that component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => Engine.destroyAt[(GameObject)obj] = Engine.time + t;

    public static T[] FindObjectsOfType<T>() where T : Component => Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new();
    internal bool destroyed;
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    /// <summary>
    /// Inactive children are searched too, while Unity's default search skips components on
    /// inactive objects.
    /// </summary>
    public T GetComponentInChildren<T>() => components.OfType<T>().Concat(transform.children.Select(c => c.gameObject.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    public Vector3 localScale = new(1, 1, 1);
    internal readonly List<Transform> children = new();
    Transform parentTransform;

    public Transform parent
    {
        get => parentTransform;
        set
        {
            var (p, r) = (position, rotation);
            setParent(value);
            (position, rotation) = (p, r);
        }
    }

    internal void setParent(Transform value)
    {
        parentTransform?.children.Remove(this);
        parentTransform = value;
        value?.children.Add(this);
    }

    N.Matrix4x4 matrix => N.Matrix4x4.CreateScale(localScale.n) * N.Matrix4x4.CreateFromQuaternion(localRotation.n)
        * N.Matrix4x4.CreateTranslation(localPosition.n) * (parentTransform?.matrix ?? N.Matrix4x4.Identity);
    internal Vector3 point(Vector3 local) => new(N.Vector3.Transform(local.n, matrix));

    public Vector3 position
    {
        get => point(Vector3.zero);
        set
        {
            N.Matrix4x4.Invert(parentTransform?.matrix ?? N.Matrix4x4.Identity, out var toLocal);
            localPosition = new(N.Vector3.Transform(value.n, toLocal));
        }
    }

    public Quaternion rotation
    {
        get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
        set => localRotation = new(N.Quaternion.Normalize(N.Quaternion.Inverse(parentTransform?.rotation.n ?? N.Quaternion.Identity) * value.n));
    }

    public Vector3 up => rotation * Vector3.up;
    public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
}

public class MonoBehaviour : Component
{
    internal bool started;

    public void Invoke(string methodName, float time) => Engine.schedule(this, time, () => Engine.send(this, methodName));

    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            // A nested coroutine or any yield other than WaitForSeconds resumes after zero delay.
            // The routine stops only when its object is destroyed, while Unity also stops it when
            // the object is deactivated.
            Engine.schedule(this, routine.Current is WaitForSeconds wait ? wait.seconds : 0, () => StartCoroutine(routine));
        }
    }
}

public class SpriteRenderer : Component
{
    public Color color = new(1, 1, 1);
    public int sortingOrder;
}

public class AudioClip : Object
{
}

public class AudioSource : Component
{
    public AudioClip clip;
    public bool isPlaying { get; private set; }
    /// <summary>
    /// No sound plays, and isPlaying stays true until Stop is called, while in Unity it turns false
    /// when the clip ends.
    /// </summary>
    public void Play() => isPlaying = true;
    public void Stop() => isPlaying = false;
}

public enum ForceMode2D { Force, Impulse }

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float angularVelocity;
    public float gravityScale = 1;
    public bool isKinematic;
    public bool simulated = true;
    /// <summary>
    /// There is no mass, so forces act as they would on a body of mass 1.
    /// </summary>
    public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force * (mode == ForceMode2D.Impulse ? 1 : Time.deltaTime);
    public void AddTorque(float torque) => angularVelocity += torque * Time.deltaTime;
}

public class Collider2D : Component
{
    public bool isTrigger;
    public Vector2 offset;
}

public class BoxCollider2D : Collider2D
{
    public Vector2 size = new(1, 1);
}

public class Collision2D
{
    public GameObject gameObject;
}

public static class Engine
{
    internal static readonly List<GameObject> objects = new();
    internal static readonly Dictionary<GameObject, double> destroyAt = new();
    static readonly List<(GameObject owner, double at, Action act)> timers = new();
    static HashSet<(Collider2D, Collider2D)> touching = new();
    internal static double time;

    public static void Frame(bool touched = false)
    {
        time += Time.deltaTime;
        Input.touched = touched;
        var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (var b in behaviours.Where(b => !b.started))
        {
            b.started = true;
            // Start and Update are the only per-frame messages sent here. Awake, OnEnable,
            // FixedUpdate and LateUpdate are never called, unlike Unity.
            send(b, "Start");
        }
        foreach (var b in behaviours.Where(b => b.gameObject.activeInHierarchy && !b.gameObject.destroyed))
        {
            send(b, "Update");
        }
        foreach (var timer in timers.Where(t => t.at <= time + 1e-4).ToList())
        {
            timers.Remove(timer);
            if (!timer.owner.destroyed)
            {
                timer.act();
            }
        }
        DOTween.update();
        physics();
        foreach (var g in destroyAt.Where(d => d.Value <= time + 1e-4).Select(d => d.Key).ToList())
        {
            remove(g);
        }
        Input.touched = false;
    }

    internal static void schedule(Component owner, float delay, Action act) => timers.Add((owner.gameObject, time + delay, act));

    internal static void send(Component target, string method, params object[] args) => target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

    static void sendAll(GameObject g, string method, object arg) => g.components.OfType<MonoBehaviour>().ToList().ForEach(b => send(b, method, arg));

    static void physics()
    {
        var colliders = new List<(BoxCollider2D c, bool body, float left, float right, float bottom, float top)>();
        foreach (var g in objects.Where(g => g.activeInHierarchy).ToList())
        {
            var rb = g.GetComponent<Rigidbody2D>();
            var body = rb != null && rb.simulated;
            if (body)
            {
                rb.velocity += new Vector2(0, rb.isKinematic ? 0 : -9.81f * rb.gravityScale * Time.deltaTime);
                g.transform.position += (Vector3)(rb.velocity * Time.deltaTime);
                g.transform.Rotate(new Vector3(0, 0, rb.angularVelocity * Time.deltaTime));
            }
            foreach (var c in g.components.OfType<BoxCollider2D>())
            {
                var center = c.transform.point(c.offset);
                // Each box stays axis-aligned and unscaled, so rotating or scaling the transform
                // does not change it, while in Unity both do.
                colliders.Add((c, body, center.x - c.size.x / 2, center.x + c.size.x / 2, center.y - c.size.y / 2, center.y + c.size.y / 2));
            }
        }
        var now = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Count; i++)
        {
            for (int j = i + 1; j < colliders.Count; j++)
            {
                var (a, b) = (colliders[i], colliders[j]);
                // An overlap only sends an enter message to both objects. Bodies are not pushed
                // apart, and no stay or exit messages are sent, unlike Unity's physics.
                if ((a.body || b.body) && a.left < b.right && b.left < a.right && a.bottom < b.top && b.bottom < a.top && now.Add((a.c, b.c)) && !touching.Contains((a.c, b.c)))
                {
                    var trigger = a.c.isTrigger || b.c.isTrigger;
                    sendAll(a.c.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? b.c : new Collision2D { gameObject = b.c.gameObject });
                    sendAll(b.c.gameObject, trigger ? "OnTriggerEnter2D" : "OnCollisionEnter2D", trigger ? a.c : new Collision2D { gameObject = a.c.gameObject });
                }
            }
        }
        touching = now;
    }

    static void remove(GameObject g)
    {
        g.transform.children.ToList().ForEach(c => remove(c.gameObject));
        g.transform.setParent(null);
        g.destroyed = true;
        objects.Remove(g);
        destroyAt.Remove(g);
    }

    internal static void clear()
    {
        objects.ForEach(g => g.destroyed = true);
        objects.Clear();
        destroyAt.Clear();
        timers.Clear();
        touching.Clear();
    }
}
