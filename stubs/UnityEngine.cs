// Stand-in for the Unity engine (namespace UnityEngine): a plain scene of game objects and components that
// runs the scripts' messages, coroutines and timed destroys frame by frame, as Unity does. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        public string name { get; set; }

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        // A destroyed object counts as null, as in Unity.
        public static bool operator ==(Object a, Object b) => (!Alive(a) && !Alive(b)) || ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        /// <summary>
        /// Unlike Unity, which copies any object with its field values and children, this accepts
        /// only a prefab from Resources.Load and builds a new root with fresh components of the
        /// listed types.
        /// </summary>
        public static Object Instantiate(Object original) {
            var prefab = (Prefab)original;
            var copy = new GameObject(prefab.name + "(Clone)");
            foreach (Type type in prefab.types) copy.AddComponent(type);
            return copy;
        }

        // Leaves the scene at the end of the frame, or that many seconds later.
        public static void Destroy(Object obj, float t = 0f) => Engine.destroys.Add((obj, Time.time + t));
    }

    class Prefab : Object {
        internal Type[] types;
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;
        internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name) {
            this.name = name;
            Engine.objects.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public void SetActive(bool value) {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy) Engine.Activate(this, value);
        }

        internal Component AddComponent(Type type) {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.type) == null) AddComponent(required.type);
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Engine.Deserialize(component);
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy) behaviour.Enable();
            return component;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        internal Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public T[] GetComponentsInChildren<T>() =>
            components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class MonoBehaviour : Component {
        internal bool awoken, started;

        internal void Enable() {
            if (!awoken) {
                awoken = true;
                Send("Awake");
            }
            Send("OnEnable");
        }

        // Messages are found by name whatever their access.
        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);

        /// <summary>
        /// Unity's StartCoroutine returns a Coroutine; this one returns nothing.
        /// </summary>
        public void StartCoroutine(IEnumerator routine) {
            var started = new Routine { owner = this, steps = routine };
            if (started.Step()) Engine.routines.Add(started);
        }
    }

    class Routine {
        internal MonoBehaviour owner;
        internal IEnumerator steps;
        internal float resumeAt;

        internal bool Step() {
            if (!steps.MoveNext()) return false;
            resumeAt = Time.time + (steps.Current is WaitForSeconds wait ? wait.seconds : 0f);
            return true;
        }
    }

    /// <summary>Not Unity's: what the engine's player loop does, called by the program that hosts the scene.</summary>
    public static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float at)> destroys = new List<(Object, float)>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static readonly Stopwatch clock = Stopwatch.StartNew();

        /// <summary>One frame: Start and Update of the components on active objects, the coroutines that are due, the due destroys.</summary>
        public static void RunFrame() {
            // Time.deltaTime is the real gap since the last frame with no cap, whereas Unity
            // limits it to Time.maximumDeltaTime, so a long pause gives one large step here.
            float now = (float)clock.Elapsed.TotalSeconds;
            Time.deltaTime = now - Time.time;
            Time.time = now;
            var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (var behaviour in live) {
                if (behaviour && !behaviour.started) {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            }
            // Only Start and Update are sent; Unity also sends FixedUpdate and LateUpdate and
            // skips disabled behaviours, which cannot be disabled here.
            foreach (var behaviour in live) if (behaviour) behaviour.Send("Update");
            routines.RemoveAll(r => !r.owner || !r.owner.gameObject.activeInHierarchy);
            foreach (var routine in routines.Where(r => r.resumeAt <= now).ToArray())
                if (!routine.Step()) routines.Remove(routine);
            foreach (var due in destroys.Where(d => d.at <= now).ToArray()) {
                destroys.Remove(due);
                Remove(due.obj);
            }
        }

        /// <summary>Empties the scene.</summary>
        public static void Clear() {
            foreach (var o in objects.ToArray()) Remove(o);
            destroys.Clear();
            routines.Clear();
        }

        internal static void Activate(GameObject go, bool on) {
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToArray()) {
                if (on) behaviour.Enable();
                else behaviour.Send("OnDisable");
            }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject, on);
        }

        static void Remove(Object obj) {
            if (!obj) return;
            if (obj is GameObject go) {
                foreach (var child in go.transform.children.ToArray()) Remove(child.gameObject);
                if (go.activeInHierarchy) foreach (var behaviour in go.components.OfType<MonoBehaviour>()) behaviour.Send("OnDisable");
                // No OnDestroy is sent here, though Unity sends it to each MonoBehaviour of a
                // destroyed object.
                foreach (var component in go.components) component.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
            }
            else if (obj is Component component) {
                if (component is MonoBehaviour behaviour && component.gameObject.activeInHierarchy) behaviour.Send("OnDisable");
                component.gameObject.components.Remove(component);
            }
            obj.destroyed = true;
        }

        // Unity's serializer: a component's public strings start as "" and its public serializable classes
        // exist, with their own fields filled the same way, before Awake.
        internal static void Deserialize(object target) {
            // Private fields marked SerializeField are not filled here, though Unity's serializer
            // fills them.
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                Type type = field.FieldType;
                if (field.GetValue(target) != null) continue;
                if (type == typeof(string)) field.SetValue(target, "");
                else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null) {
                    object value = Activator.CreateInstance(type);
                    Deserialize(value);
                    field.SetValue(target, value);
                }
            }
        }
    }

    public class Transform : Component {
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        // Keeps the world position, as Unity does.
        public Transform parent {
            get => _parent;
            set {
                Vector3 world = position;
                _parent?.children.Remove(this);
                _parent = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public Vector3 position {
            // World position is the parent's position plus the local one; Unity also applies the
            // parents' rotation and scale.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public record struct Vector2(float x, float y);

    public record struct Vector3(float x, float y, float z) {
        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
    }

    public record struct Color(float r, float g, float b, float a) {
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color white => new Color(1f, 1f, 1f, 1f);
    }

    public static class Mathf {
        public static float Abs(float f) => Math.Abs(f);
        public static float Cos(float f) => MathF.Cos(f);
    }

    public static class Random {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    public static class Time {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute {
        internal readonly Type type;
        public RequireComponent(Type type) => this.type = type;
    }

    public class SerializeField : Attribute { }

    public class Renderer : Component {
        public bool enabled = true;
        public int sortingOrder;
    }

    public class ParticleSystem : Component {
        public float startLifetime = 1f;
        /// <summary>
        /// Play does nothing here; in Unity it starts emitting.
        /// </summary>
        public void Play() { }
    }

    public static class Resources {
        // A prefab in the game's Resources folder lists its object's component types, one a line.
        public static Object Load(string path) {
            // Unity loads Resources from the built project; here a text file beside the program is
            // read, and a type name that cannot be resolved throws.
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            if (!File.Exists(file)) return null;
            var types = File.ReadLines(file).Where(l => l.Trim() != "").Select(l => Type.GetType(l.Trim(), true));
            return new Prefab { name = Path.GetFileName(path), types = types.ToArray() };
        }
    }
}
