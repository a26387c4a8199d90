// A plain stand-in for the Unity engine, not the engine itself: the types and members that src/
// calls, and the engine's frame loop on a simulated clock. No rendering, no physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class GameObject
{
    internal static readonly List<GameObject> all = new();
    internal readonly List<Component> components = new();
    public string name, tag;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; }

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        all.Add(this);
    }

    public static GameObject Find(string name) => all.FirstOrDefault(o => o.activeSelf && o.name == name);
    /// <summary>
    /// A tag no object has gives null in this stub, unlike Unity, which throws when the tag is not
    /// defined in the project.
    /// </summary>
    public static GameObject FindWithTag(string tag) => all.FirstOrDefault(o => o.activeSelf && o.tag == tag);

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    public T GetComponentInChildren<T>() where T : Component
    {
        return GetComponent<T>() ?? all.Where(o => o.transform.parent == transform)
            .Select(o => o.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    }

    public void SetActive(bool value) => activeSelf = value;

    /// <summary>
    /// A method that no script has is skipped silently here, whereas Unity by default logs an error
    /// when a message finds no receiver.
    /// </summary>
    public void SendMessage(string methodName, object value)
    {
        foreach (var script in components.OfType<MonoBehaviour>().ToList())
        {
            script.Call(methodName, value);
        }
    }
}

public class Component
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    readonly Dictionary<IEnumerator, float> routines = new();
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        routines.Remove(routine);
        if (routine.MoveNext())
        {
            // Every yield must be a WaitForSeconds in this stub; a null yield fails here, where
            // Unity resumes such a coroutine on the next frame.
            routines[routine] = Time.time + ((WaitForSeconds)routine.Current).seconds;
        }
    }

    public void StopCoroutine(IEnumerator routine) => routines.Remove(routine);

    internal void Resume()
    {
        foreach (var routine in routines.Where(r => r.Value <= Time.time).Select(r => r.Key).ToList())
        {
            StartCoroutine(routine);
        }
    }

    internal void Call(string methodName, params object[] args)
    {
        GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(this, args);
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation;
    public Transform parent;

    public void Translate(Vector3 translation) => position = position + rotation * translation;
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    public float x, y, z, w;

    public static Quaternion AngleAxis(float angle, Vector3 axis)
    {
        float s = (float)Math.Sin(angle * Math.PI / 360);
        return new Quaternion { x = axis.x * s, y = axis.y * s, z = axis.z * s, w = (float)Math.Cos(angle * Math.PI / 360) };
    }

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var t = new Vector3(q.y * v.z - q.z * v.y, q.z * v.x - q.x * v.z, q.x * v.y - q.y * v.x) * 2;
        return v + t * q.w + new Vector3(q.y * t.z - q.z * t.y, q.z * t.x - q.x * t.z, q.x * t.y - q.y * t.x);
    }
}

public class Camera : Behaviour { }
public class Animator : Behaviour { }
public class Collider : Component { }
public class Rigidbody : Component { public bool isKinematic; }
public class Texture { public string name; }
public class Material { public Texture mainTexture; }

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Time
{
    public static float time { get; internal set; }
    /// <summary>
    /// Fixed at 0.02 seconds per frame in this stub, unlike Unity, where deltaTime is the measured
    /// length of the last frame.
    /// </summary>
    public static float deltaTime { get; } = 0.02f;
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, string> strings = new();
    public static string GetString(string key) => strings.GetValueOrDefault(key, "");
    public static void SetString(string key, string value) => strings[key] = value;
}

// The stand-in's own part, not a Unity type: a new scene, and frames on the simulated clock.
public static class Engine
{
    public static void NewScene()
    {
        GameObject.all.Clear();
        Time.time = 0;
    }

    public static void Run(float seconds)
    {
        for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0; frame--)
        {
            Time.time += Time.deltaTime;
            var scripts = GameObject.all.Where(o => o.activeSelf).SelectMany(o => o.components)
                .OfType<MonoBehaviour>().Where(s => s.enabled).ToList();
            foreach (var script in scripts.Where(s => !s.started))
            {
                script.started = true;
                script.Call("Start");
            }
            scripts.ForEach(s => s.Call("Update"));
            scripts.ForEach(s => s.Resume());
        }
    }
}
