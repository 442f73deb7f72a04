// A stand-in for the Unity engine, not the engine itself: only the types and members that the
// game's scripts and its start call, their lifecycle, and a frame loop (SceneRunner) that runs them.
// There is no renderer, physics, layout engine or sound output.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.SceneManagement;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Gone(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Here destruction happens at once and removes the object from the scene immediately.
        /// Unity delays it until after the current Update loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.SetParent(null);
                foreach (var g in go.Below())
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                    SceneRunner.objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            SceneRunner.Forget();
        }

        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = original.Copy(map);
            foreach (var (from, to) in map.Where(p => p.Key is Component))
            {
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(from);
                        // A reference into the original points at its copy, as in the engine.
                        f.SetValue(to, value is Object o && map.TryGetValue(o, out Object copy) ? copy : value);
                    }
                }
            }
            clone.name = original.name + "(Clone)";
            clone.SetParent(parent.gameObject);
            if (clone.activeInHierarchy)
            {
                clone.Activate();
            }
            return clone;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal List<GameObject> children = new List<GameObject>();
        internal GameObject parentObject;

        public Transform transform { get; private set; }
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (parentObject == null || parentObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            Attach(new Transform());
            SceneRunner.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = (T)Attach(new T());
            if (component is MonoBehaviour b && activeInHierarchy)
            {
                SceneRunner.Wake(b);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (activeInHierarchy && !was)
            {
                Activate();
            }
            SceneRunner.Forget();
        }

        public static GameObject Find(string name) => SceneRunner.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);

        /// <summary>
        /// Here a tag that was never defined gives an empty array, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => SceneRunner.objects.Where(o => o.activeInHierarchy && o.tag == tag).ToArray();

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            if (component is Transform t)
            {
                // A RectTransform takes the place of the plain Transform, as on a UI object.
                components.Remove(transform);
                transform = t;
            }
            components.Add(component);
            return component;
        }

        internal void SetParent(GameObject parent)
        {
            parentObject?.children.Remove(this);
            parentObject = parent;
            parent?.children.Add(this);
        }

        internal IEnumerable<GameObject> Below() => children.ToList().SelectMany(c => c.Below()).Prepend(this);

        internal void Activate()
        {
            components.OfType<MonoBehaviour>().ToList().ForEach(SceneRunner.Wake);
            children.Where(c => c.activeSelf).ToList().ForEach(c => c.Activate());
        }

        internal GameObject Copy(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            map[this] = copy;
            foreach (var c in components)
            {
                map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            }
            children.ForEach(c => c.Copy(map).SetParent(copy));
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting enabled here only stops Update and Start. Unlike Unity, it never calls OnEnable
        /// or OnDisable.
        /// </summary>
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => SceneRunner.invokes.Add((this, methodName, Time.time + time));

        public void StartCoroutine(string methodName)
        {
            var routine = new SceneRunner.Routine { owner = this, steps = (IEnumerator)SceneRunner.Call(this, methodName) };
            SceneRunner.routines.Add(routine);
            SceneRunner.Step(routine);
        }
    }

    public class Transform : Component
    {
        const float Rad = MathF.PI / 180f;

        /// <summary>
        /// Here position is a plain field that does not follow the parent. In Unity, position is in
        /// world space and moves with the parent.
        /// </summary>
        public Vector3 position;
        N.Quaternion rotation = N.Quaternion.Identity;

        public Transform parent
        {
            get => gameObject.parentObject?.transform;
            set => gameObject.SetParent(value?.gameObject);
        }

        public Vector3 eulerAngles { set => rotation = Euler(value); }
        public Vector3 localEulerAngles { set => rotation = Euler(value); }

        // Euler angles apply Z, then X, then Y, as in the engine.
        static N.Quaternion Euler(Vector3 e) => N.Quaternion.CreateFromYawPitchRoll(e.y * Rad, e.x * Rad, e.z * Rad);

        public void Rotate(Vector3 eulers, Space relativeTo) => rotation = relativeTo == Space.Self ? rotation * Euler(eulers) : Euler(eulers) * rotation;

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? (Vector3)N.Vector3.Transform(translation, rotation) : translation;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var turn = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), angle * Rad);
            position = point + (Vector3)N.Vector3.Transform((N.Vector3)position - point, turn);
            rotation = turn * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public enum Space
    {
        World,
        Self
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public override string ToString() => $"({x:F2}, {y:F2})";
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        /// <summary>
        /// Normalizing a zero vector here gives NaN components, while Unity returns the zero
        /// vector.
        /// </summary>
        public Vector3 normalized => N.Vector3.Normalize(this);

        public void Scale(Vector3 scale)
        {
            x *= scale.x;
            y *= scale.y;
            z *= scale.z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => random.Next(min, max);
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }

    public static class Time
    {
        /// <summary>
        /// Here every frame lasts exactly 0.02 s, and time is the frame count times that. In Unity,
        /// deltaTime varies with the frame rate.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float time => SceneRunner.frame * deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json writes public properties as well as fields, and skips private
        /// [SerializeField] fields. Unity's JsonUtility does the reverse on both.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Application
    {
        static string data = Path.Combine(AppContext.BaseDirectory, "Assets");
        static string streaming;
        static string persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MemoryCards");

        /// <summary>
        /// Unity's dataPath, streamingAssetsPath and persistentDataPath are read-only; these
        /// setters exist only here.
        /// </summary>
        public static string dataPath { get => Made(data); set => data = value; }
        public static string streamingAssetsPath { get => Made(streaming ?? Path.Combine(data, "StreamingAssets")); set => streaming = value; }
        public static string persistentDataPath { get => Made(persistent); set => persistent = value; }

        public static event Action quitting;

        /// <summary>
        /// Here Quit only raises quitting. In a built Unity player it also ends the application.
        /// </summary>
        public static void Quit() => quitting?.Invoke();

        static string Made(string path) => Directory.CreateDirectory(path).FullName;
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("[sound] " + clip.name);
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop(bool withChildren)
        {
            foreach (var p in Systems(withChildren))
            {
                p.isPlaying = false;
            }
        }

        /// <summary>
        /// Here a system is alive exactly while it is playing, so Stop ends it at once. In Unity,
        /// particles already emitted keep it alive until they die.
        /// </summary>
        public bool IsAlive(bool withChildren) => Systems(withChildren).Any(p => p.isPlaying);

        IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? gameObject.Below().Select(g => g.GetComponent<ParticleSystem>()).Where(p => p != null) : new[] { this };
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The stand-in's own frame loop: runs the scene in frames of Time.deltaTime (Start, Update, due
    /// Invokes, coroutines) and begins a fresh scene.
    /// </summary>
    public static class SceneRunner
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float due;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(MonoBehaviour owner, string method, float due)> invokes = new();
        internal static List<Routine> routines = new List<Routine>();
        internal static HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>(), started = new HashSet<MonoBehaviour>();
        internal static int frame;

        /// <summary>Destroys every object of the last scene and sets the time back to 0.</summary>
        public static void NewScene()
        {
            objects.ToList().ForEach(Object.Destroy);
            frame = 0;
            awoken.Clear();
            started.Clear();
        }

        /// <summary>Runs the scene for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (int n = Mathf.RoundToInt(seconds / Time.deltaTime); n > 0; n--)
            {
                frame++;
                Live().ForEach(b => { if (Alive(b) && started.Add(b)) Call(b, "Start"); });
                Live().ForEach(b => { if (Alive(b)) Call(b, "Update"); });
                foreach (var i in invokes.Where(i => i.due <= Time.time + 0.001f).ToList())
                {
                    invokes.Remove(i);
                    Call(i.owner, i.method);
                }
                routines.Where(r => r.due <= Time.time + 0.001f).ToList().ForEach(r => { if (routines.Contains(r)) Step(r); });
            }
        }

        static List<MonoBehaviour> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static bool Alive(MonoBehaviour b) => b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;

        internal static void Wake(MonoBehaviour b)
        {
            if (awoken.Add(b))
            {
                Call(b, "Awake");
            }
            if (b.enabled && !b.destroyed)
            {
                Call(b, "OnEnable");
            }
        }

        // Invokes and coroutines of destroyed objects stop, and so do coroutines of inactive ones.
        internal static void Forget()
        {
            invokes.RemoveAll(i => i.owner.destroyed);
            routines.RemoveAll(r => r.owner.destroyed || !r.owner.gameObject.activeInHierarchy);
        }

        internal static object Call(MonoBehaviour b, string method)
        {
            try
            {
                return b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
                return null;
            }
        }

        // As in the engine, a script's exception is written to the console and the frame goes on.
        static void Report(Exception e) => Console.WriteLine(e.GetType().Name + ": " + e.Message);

        internal static void Step(Routine r)
        {
            try
            {
                if (r.steps.MoveNext())
                {
                    r.due = Time.time + ((r.steps.Current as WaitForSeconds)?.seconds ?? 0f);
                    return;
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
            routines.Remove(r);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text;
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public string text;
    }
}
