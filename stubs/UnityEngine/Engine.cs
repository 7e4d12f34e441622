// Stand-in for the Unity engine: only the members that the game's scripts call, and the frame loop that the start and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public static class Engine
{
    public static readonly List<GameObject> objects = new();
    internal static readonly List<MonoBehaviour> fresh = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<(Object obj, float time)> doomed = new();

    public static void Frame(float dt)
    {
        Time.deltaTime = dt * Time.timeScale;
        Time.time += Time.deltaTime;
        var born = fresh.ToArray();
        fresh.Clear();
        // Awake runs here, in the first frame after AddComponent, whereas Unity calls Awake inside
        // AddComponent itself.
        foreach (var b in born) if (b) b.Call("Awake");
        Sweep();
        foreach (var b in born) if (b) b.Call("Start");
        // Only the object's own activeSelf is checked, so children of an inactive object still
        // update here, unlike Unity, which uses activeInHierarchy.
        foreach (var o in objects.ToArray())
            foreach (var b in o.components.OfType<MonoBehaviour>().ToArray())
                if (b && b.enabled && o.activeSelf) b.Call("Update");
        // A coroutine started during this frame's Update with a zero wait resumes here in the same
        // frame, whereas Unity resumes it in the next frame.
        foreach (var c in coroutines.ToArray())
            if (c.until <= Time.time && coroutines.Contains(c)) c.Next();
        Sweep();
    }

    public static void Reset()
    {
        foreach (var o in objects.ToArray()) Kill(o);
        fresh.Clear();
        coroutines.Clear();
        doomed.Clear();
        Time.time = 0;
        Time.timeScale = 1;
    }

    static void Sweep()
    {
        foreach (var d in doomed.ToArray())
            if (d.time <= Time.time && doomed.Remove(d)) Kill(d.obj);
    }

    static void Kill(Object o)
    {
        o.destroyed = true;
        if (o is not GameObject g) return;
        objects.Remove(g);
        foreach (var c in g.components) c.destroyed = true;
        foreach (var child in objects.Where(x => ReferenceEquals(x.transform.parent, g.transform)).ToArray()) Kill(child);
    }
}

public class Object
{
    public string name;
    internal bool destroyed;

    public static implicit operator bool(Object o) => o is not null && !o.destroyed;
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a ? a : null, b ? b : null);
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Only a new empty object with the copied name is made here, whereas Unity clones the
    /// original's components and children.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var o = new GameObject(original.name + "(Clone)");
        o.transform.position = position;
        o.transform.rotation = rotation;
        return o;
    }

    public static GameObject Instantiate(GameObject original, Transform parent)
    {
        var o = new GameObject(original.name + "(Clone)");
        o.transform.SetParent(parent, false);
        return o;
    }

    public static void Destroy(Object obj, float t = 0) => Engine.doomed.Add((obj, Time.time + t));
    /// <summary>
    /// Does nothing here; in Unity it keeps the object alive when another scene loads.
    /// </summary>
    public static void DontDestroyOnLoad(Object target) { }
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    /// <summary>
    /// Sets the flag only, whereas Unity also calls OnEnable or OnDisable on the object's
    /// behaviours.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        if (c is MonoBehaviour b) Engine.fresh.Add(b);
        return c;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeSelf);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? transform.parent?.GetComponentInParent<T>();
    public T GetComponentInChildren<T>() where T : Component => GetComponent<T>()
        ?? Engine.objects.Where(o => ReferenceEquals(o.transform.parent, transform)).Select(o => o.transform.GetComponentInChildren<T>()).FirstOrDefault(c => c is not null);
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine { routine = routine };
        Engine.coroutines.Add(c);
        c.Next();
        return c;
    }

    public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
}

public class Coroutine
{
    internal IEnumerator routine;
    internal float until;

    internal void Next()
    {
        if (!routine.MoveNext()) Engine.coroutines.Remove(this);
        else until = Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0);
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public class Transform : Component
{
    public Transform parent { get; private set; }
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;

    public Vector3 position
    {
        get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }

    public Quaternion rotation
    {
        get => parent is null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
    }

    public Vector3 forward => rotation * Vector3.forward;

    public void SetParent(Transform p, bool worldPositionStays = true)
    {
        var (pos, rot) = (position, rotation);
        parent = p;
        if (worldPositionStays) (position, rotation) = (pos, rot);
    }
}

public static class Time
{
    public static float time, deltaTime, timeScale = 1;
}

public static class Mathf
{
    public static float Log10(float f) => MathF.Log10(f);
}

public static class Random
{
    static readonly System.Random random = new();
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Debug
{
    public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
}

public enum CursorLockMode { None, Locked }

public static class Cursor
{
    public static CursorLockMode lockState;
}

public class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max) { }
}

public class HideInInspectorAttribute : Attribute { }

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public Audio.AudioMixerGroup outputAudioMixerGroup;
    public float volume = 1, pitch = 1;
    public bool loop, isPlaying;

    /// <summary>
    /// isPlaying stays true for good here, while Unity clears it when a non-looping clip ends.
    /// </summary>
    public void Play()
    {
        isPlaying = true;
        Console.WriteLine("sound: " + clip.name);
    }
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 forward => new(0, 0, 1);
    /// <summary>
    /// A zero vector gives NaN components here, while Unity's normalized returns a zero vector.
    /// </summary>
    public Vector3 normalized => this * (1 / MathF.Sqrt(Dot(this, this)));

    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + -b;
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
}

public struct Quaternion
{
    const float Deg = MathF.PI / 180;
    N.Quaternion q;

    Quaternion(N.Quaternion q) => this.q = q;

    public static Quaternion identity => new(N.Quaternion.Identity);
    public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * Deg, x * Deg, z * Deg));
    public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
    public static Quaternion LookRotation(Vector3 forward) => Euler(-MathF.Asin(forward.normalized.y) / Deg, MathF.Atan2(forward.x, forward.z) / Deg, 0);
    public static Quaternion Inverse(Quaternion r) => new(N.Quaternion.Inverse(r.q));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);

    public static Vector3 operator *(Quaternion r, Vector3 v)
    {
        var p = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), r.q);
        return new(p.X, p.Y, p.Z);
    }
}

public class Camera : Behaviour { }

public class Collider : Component
{
    public bool enabled = true;
    /// <summary>
    /// Unity's Collider has no radius; here every collider is a sphere that Raycast tests against.
    /// </summary>
    public float radius = 0.5f;
}

public class Rigidbody : Component
{
    public bool isKinematic;
    public Vector3 velocity;

    /// <summary>
    /// Adds the force straight to velocity, and nothing moves the body afterwards; Unity divides by
    /// mass and applies it over physics steps.
    /// </summary>
    public void AddForce(Vector3 force) => velocity += force;
}

public class Animator : Behaviour
{
    readonly Dictionary<string, float> floats = new();

    public void SetFloat(string name, float value) => floats[name] = value;
    public float GetFloat(string name) => floats.GetValueOrDefault(name);
    public void SetTrigger(string name) => floats[name] = 1;

    public void Rebind() => floats.Clear();
}

public struct LayerMask
{
    public int value;

    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

public struct RaycastHit
{
    public Vector3 point, normal;
    public Transform transform;
    public Rigidbody rigidbody;
}

public static class Physics
{
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask)
    {
        hit = default;
        var d = direction.normalized;
        foreach (var c in Engine.objects.Where(o => o.activeSelf && (layerMask & 1 << o.layer) != 0).SelectMany(o => o.components.OfType<Collider>()))
        {
            var center = c.transform.position;
            var oc = origin - center;
            float b = Vector3.Dot(oc, d), disc = b * b - Vector3.Dot(oc, oc) + c.radius * c.radius, t = -b - MathF.Sqrt(disc);
            if (!c.enabled || disc < 0 || t < 0 || t > maxDistance) continue;
            maxDistance = t;
            var point = origin + d * t;
            hit = new RaycastHit { point = point, normal = (point - center).normalized, transform = c.transform, rigidbody = c.GetComponentInParent<Rigidbody>() };
        }
        return hit.transform is not null;
    }
}
