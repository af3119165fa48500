// Stand-in for the Unity engine: objects, components, behaviours, and the frame loop that plays them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object other && this == other;
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Copies a GameObject and its components, fields and all; the copy is active.</summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = (GameObject)(Object)original;
            var copy = new GameObject(source.name + "(Clone)") { tag = source.tag };
            // Unlike Unity, which clones the whole hierarchy, this copies no children, and fields
            // that point at the original's components keep pointing there, where Unity redirects
            // them to the copy.
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = source.transform.localScale;
            return (T)(Object)copy;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (t > 0)
            {
                Engine.Schedule(null, t, () => Destroy(obj));
                return;
            }
            // The object counts as gone at once; Unity destroys it after the current frame's
            // updates, so there it still compares non-null until then.
            obj.destroyed = true;
            if (obj is GameObject go)
                go.components.ForEach(c => c.destroyed = true);
        }

        public static Object FindObjectOfType(Type type) =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag not defined in the project
        /// is set.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// OnEnable then waits for the next Engine.Frame; Unity calls it inside SetActive.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject[] FindGameObjectsWithTag(string t) =>
            Engine.objects.Where(g => g.activeInHierarchy && g.tag == t).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public bool CompareTag(string t) => gameObject.CompareTag(t);
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>This object's component, else the first found in its active children, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (var child in Engine.objects.Where(g => g.transform.parent == transform && g.activeInHierarchy))
                if (found == null)
                    found = child.transform.GetComponentInChildren<T>();
            return found;
        }
    }

    /// <summary>Position relative to the parent; parent rotation and scale are ignored.</summary>
    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;
        /// <summary>
        /// Assigning parent keeps localPosition, so the object moves with its new parent; Unity's
        /// parent setter keeps the world position instead.
        /// </summary>
        public Transform parent;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void Rotate(Vector3 eulers) => rotation.eulerAngles += eulers;
    }

    public class MonoBehaviour : Component
    {
        internal bool started, enabledSeen;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine, null);
        public void StartCoroutine(string methodName) => Engine.Run(this, (IEnumerator)Send(methodName), methodName);
        public void StopCoroutine(string methodName) => Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
        public void Invoke(string methodName, float time) => Engine.Schedule(this, time, () => Send(methodName));

        /// <summary>Calls a message method by name, private or public, as Unity does.</summary>
        internal object Send(string methodName, params object[] args) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>The stand-in's own entry, not a Unity API: it plays the scene one frame at a time.</summary>
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public double wake;
            public int frame;
        }

        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        internal static double now;
        static int frame;

        /// <summary>Empties the scene and rewinds time, for a new play in the same process.</summary>
        public static void Reset()
        {
            objects.Clear();
            routines.Clear();
            touching.Clear();
            now = frame = 0;
            Input.fingerDown = false;
        }

        /// <summary>Runs a coroutine to its first yield at once, as Unity does.</summary>
        internal static void Run(MonoBehaviour owner, IEnumerator body, string name)
        {
            var routine = new Routine { owner = owner, body = body, name = name };
            routines.Add(routine);
            Step(routine);
        }

        internal static void Schedule(MonoBehaviour owner, float delay, Action action) => Run(owner, After(delay, action), null);

        static IEnumerator After(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        static void Step(Routine routine)
        {
            routine.frame = frame;
            if (!routine.body.MoveNext())
                routines.Remove(routine);
            else
                routine.wake = now + (routine.body.Current is WaitForSeconds wait ? wait.seconds : 0);
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static bool Active(MonoBehaviour b) => b.gameObject.activeInHierarchy;

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            now += deltaTime;
            frame++;
            objects.RemoveAll(g => g.destroyed);

            foreach (var b in Behaviours())
            {
                if (Active(b) && !b.enabledSeen)
                    b.Send("OnEnable");
                b.enabledSeen = Active(b);
            }
            foreach (var b in Behaviours().Where(b => Active(b) && !b.started))
            {
                b.started = true;
                b.Send("Start");
            }

            var colliders = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider>()).ToList();
            var overlapping = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (Overlap(colliders[i], colliders[j]))
                        overlapping.Add((colliders[i], colliders[j]));
            var entered = overlapping.Except(touching).ToList();
            touching = overlapping;
            foreach (var (a, b) in entered)
            {
                // Any two overlapping active BoxColliders raise OnTriggerEnter here; Unity also
                // needs a trigger collider and a Rigidbody on at least one side.
                Trigger(a.gameObject, b);
                Trigger(b.gameObject, a);
            }

            foreach (var b in Behaviours().Where(b => b.started))
                if (Active(b))
                    b.Send("Update");

            foreach (var routine in routines.ToList())
            {
                if (!routines.Contains(routine) || routine.frame == frame || routine.wake > now + 1e-6)
                    continue;
                if (routine.owner != null && !Active(routine.owner))
                    routines.Remove(routine);
                else
                    Step(routine);
            }
        }

        static void Trigger(GameObject go, Collider other)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (go.activeInHierarchy && other.gameObject.activeInHierarchy)
                    b.Send("OnTriggerEnter", other);
        }

        /// <summary>Box centre at the position, size times local scale, rotation ignored.</summary>
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 d = a.transform.position - b.transform.position;
            Vector3 sa = a.size, la = a.transform.localScale, sb = b.size, lb = b.transform.localScale;
            return Math.Abs(d.x) * 2 < sa.x * la.x + sb.x * lb.x
                && Math.Abs(d.y) * 2 < sa.y * la.y + sb.y * lb.y
                && Math.Abs(d.z) * 2 < sa.z * la.z + sb.z * lb.z;
        }
    }
}
