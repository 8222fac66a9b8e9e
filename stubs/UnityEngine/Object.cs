// A stand-in for the Unity engine: its object model (Object, GameObject, Component, Transform,
// MonoBehaviour, coroutines) and the frame loop that the host drives. It draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool destroyed;

        // A destroyed object compares equal to null and is false as a bool, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<Object, Object>();
            GameObject clone = original.CloneTree(copies);
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, copies);
                }
            }
            // The rotation argument is ignored here; Unity sets the clone's rotation from it.
            clone.transform.position = position;
            foreach (MonoBehaviour b in copies.Values.OfType<MonoBehaviour>().Where(b => b.running))
            {
                b.Wake();
            }
            return clone;
        }

        // Copies the script's own fields; those that point into the original hierarchy are pointed
        // at the copies, and arrays are copied so that no mutable state is shared with the prefab.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public
                    | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Copies every instance field, private ones too, where Unity copies only
                    // serialized fields; a List or other non-array reference is shared with the
                    // prefab here, where Unity gives a serialized list its own copy.
                    f.SetValue(to, Copy(f.GetValue(from), copies));
                }
            }
        }

        static object Copy(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object o)
            {
                return copies.TryGetValue(o, out Object copy) ? copy : o;
            }
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), copies), i);
                }
                return copy;
            }
            return value;
        }

        public static void Destroy(Object obj) => Destroy(obj, 0);

        /// <summary>
        /// Only a GameObject can be passed here, and any other object fails the cast, while Unity
        /// also destroys a single component.
        /// </summary>
        public static void Destroy(Object obj, float t) => Engine.destroys.Add(((GameObject)obj, Time.time + t));

        public static T FindObjectOfType<T>() where T : Component => Engine.Running<T>().FirstOrDefault();
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        // Host side: a prefab is kept outside the running scene, it and its children.
        public bool isPrefab;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = Add(new Transform());
        }

        public bool activeInHierarchy => activeSelf && !isPrefab
            && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new() => Add(new T());

        T Add<T>(T component) where T : Component
        {
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Only sets the flag: no OnEnable or OnDisable runs, and a behaviour that was never awake
        /// wakes at the next frame, while Unity runs Awake and OnEnable at once.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        internal GameObject CloneTree(Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(name) { tag = tag, activeSelf = activeSelf };
            copies[this] = copy;
            copies[transform] = copy.transform;
            copy.transform.eulerAngles = transform.eulerAngles;
            foreach (Component c in components.Where(c => !(c is Transform)))
            {
                copies[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(copies).transform.Attach(copy.transform, child.localPosition);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal bool running => !destroyed && gameObject.activeInHierarchy;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public sealed class Transform : Component
    {
        Transform parentTransform;
        internal Vector3 localPosition;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 eulerAngles { get; internal set; }

        public Vector3 position
        {
            // The parent's rotation and scale are ignored here, while Unity applies them.
            get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
            set => localPosition = parentTransform == null ? value : value - parentTransform.position;
        }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                Attach(value, Vector3.zero);
                position = world;
            }
        }

        internal void Attach(Transform newParent, Vector3 local)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            localPosition = local;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Adds to the angles with no wrapping, while Unity keeps eulerAngles within 0 to 360.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => eulerAngles += new Vector3(xAngle, yAngle, zAngle);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine((IEnumerator)Call(methodName));

        internal void Wake()
        {
            awoken = true;
            Call("Awake");
        }

        internal object Call(string method) => GetType().GetMethod(method, BindingFlags.Instance
            | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        int frame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            Step();
        }

        /// <summary>
        /// Deactivating the owner's object does not stop its coroutines here as it does in Unity,
        /// and any yielded value other than WaitForSeconds waits one frame.
        /// </summary>
        internal bool due => !done && !owner.destroyed && frame < Engine.frameCount && Time.time >= resumeAt;

        // Runs up to the next yield: null waits a frame, WaitForSeconds waits in game time.
        internal void Step()
        {
            done = !routine.MoveNext();
            frame = Engine.frameCount;
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // Host side: the frame loop.
    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(GameObject obj, float at)> destroys = new List<(GameObject, float)>();
        internal static int frameCount;
        internal static Action pendingLoad;

        internal static IEnumerable<T> Running<T>() where T : Component => components.OfType<T>().Where(c => c.running);

        public static void RunFrame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Awake and Start of every new behaviour before any of them updates; those made by a
            // Start are started in the same pass.
            List<MonoBehaviour> fresh;
            while ((fresh = Running<MonoBehaviour>().Where(b => !b.started).ToList()).Count > 0)
            {
                fresh.Where(b => !b.awoken).ToList().ForEach(b => b.Wake());
                fresh.ForEach(b => { b.started = true; b.Call("Start"); });
            }
            foreach (MonoBehaviour b in Running<MonoBehaviour>().ToList())
            {
                if (b.started && b.running)
                {
                    b.Call("Update");
                }
            }
            foreach (Coroutine c in coroutines.ToList().Where(c => c.due))
            {
                c.Step();
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            // Bodies move once a frame, after Update and the coroutines; Unity steps physics at
            // fixed intervals before Update, and no FixedUpdate or LateUpdate runs here.
            foreach (Rigidbody2D body in Running<Rigidbody2D>())
            {
                body.transform.position += (Vector3)body.velocity * deltaTime;
            }
            var due = destroys.Where(d => d.at <= Time.time).ToList();
            destroys.RemoveAll(due.Contains);
            due.ForEach(d => DestroyNow(d.obj));
            components.RemoveAll(c => c.destroyed);
            Input.EndFrame();
            if (pendingLoad != null)
            {
                Load(pendingLoad);
            }
        }

        // Destroys every object of the running scene (OnDestroy runs) and builds the scene again.
        internal static void Load(Action build)
        {
            foreach (Component c in components.ToList())
            {
                DestroyNow(c.gameObject);
            }
            components.Clear();
            coroutines.Clear();
            destroys.Clear();
            pendingLoad = null;
            build();
        }

        static void DestroyNow(GameObject obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            foreach (Transform child in obj.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            foreach (Component c in obj.components)
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    b.Call("OnDestroy");
                }
            }
            obj.components.ForEach(c => c.destroyed = true);
            obj.destroyed = true;
            obj.transform.Attach(null, Vector3.zero);
        }
    }
}
