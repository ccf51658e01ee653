// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// the scene objects, components and messages that the game's scripts rely on. The frame loop that
// drives them is UnityEngine.StandIn.Engine (Engine.cs); Transform is in Transform.cs.
//
// Prefab assets (for the Resources/AssetBundle stand-ins): GameObject.CreateAsset(name, parent) makes a
// node of an asset tree. Asset nodes (and anything below one) get no messages, are not in the scene
// (GameObject.Find and the loop skip them) and come to life only as the copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string objName;
        internal bool destroyed;

        public virtual string name { get => objName; set => objName = value; }
        public int GetInstanceID() => id;
        public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

        // A destroyed object compares equal to null, as in the engine.
        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if ((object)a == null || (object)b == null) return !Alive(a) && !Alive(b);
            // Unlike Unity, where two different destroyed objects compare unequal because their
            // instance IDs differ, this stub treats any two destroyed objects as equal.
            return ReferenceEquals(a, b) || (a.destroyed && b.destroyed);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && destroyed);
        public override int GetHashCode() => id;

        internal Object CloneAsset() { var c = (Object)MemberwiseClone(); c.destroyed = false; c.id = ++nextId; return c; }

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>The first script or component of the type on an active scene object.</summary>
        public static Object FindObjectOfType(Type type) => Engine.FindObjectOfType(type);
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.Root.gameObject.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, keepOnLoad, live; // live: the activeInHierarchy state whose messages were sent
        bool selfActive = true;
        Transform tr;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            tr = new Transform();
            tr.go = this;
            components.Add(tr);
            Engine.Register(this);
        }

        /// <summary>Stand-in hook: a node of a prefab asset tree (see file header).</summary>
        public static GameObject CreateAsset(string name, Transform parent = null)
        {
            var g = new GameObject(name, true);
            if (parent != null) g.transform.parent = parent;
            return g;
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public int layer { get; set; }
        public HideFlags hideFlags { get; set; }
        public Animation animation => GetComponent<Animation>();
        public Collider collider => GetComponent<Collider>();
        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public bool activeSelf { get => selfActive; internal set => selfActive = value; }
        public bool activeInHierarchy => selfActive && (tr.parent == null || tr.parent.gameObject.activeInHierarchy);
        internal bool InAsset => isAsset || (tr.parent != null && tr.parent.gameObject.InAsset);

        public void SetActive(bool value)
        {
            if (destroyed || selfActive == value) return;
            selfActive = value;
            Engine.Refresh(this);
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (var c in components) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            var c = GetComponent<T>();
            if (c != null) return c;
            for (int i = 0; i < tr.childCount; i++)
            {
                var r = tr.GetChild(i).gameObject.GetComponentInChildren<T>();
                if (r != null) return r;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var l = new List<T>();
            Collect(this, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> l)
        {
            if (!inactive && !g.activeInHierarchy) return;
            foreach (var c in g.components) if (c is T t) l.Add(t);
            for (int i = 0; i < g.tr.childCount; i++) Collect(g.tr.GetChild(i).gameObject, inactive, l);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(string className)
        {
            var t = Engine.FindType(className);
            if (t == null) { Debug.LogError("AddComponent: no component class named " + className); return null; }
            return AddComponent(t);
        }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (live) Engine.Wake(c);
            return c;
        }
        internal void Attach(Component c) { c.go = this; components.Add(c); if (c is MonoBehaviour m) Engine.Register(m); }

        /// <summary>Calls the named method on every script of this object (as NGUI's events are delivered).</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Unlike Unity, which sends no message to an inactive object, this stub calls the
            // method whether or not the object is active; it skips only scripts that have been
            // destroyed.
            foreach (var c in components.ToArray()) if (c is MonoBehaviour m && !m.destroyed) Engine.Call(m, methodName, value, true);
        }

        /// <summary>An active scene object by name or by a path with '/' (a leading '/' means from a root).</summary>
        public static GameObject Find(string name) => Engine.Find(name);
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public Animation animation => go?.GetComponent<Animation>();
        public Collider collider => go?.GetComponent<Collider>();
        public AudioSource audio => go?.GetComponent<AudioSource>();
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get => on;
            set { if (on == value) return; on = value; if (this is MonoBehaviour m && go != null && go.live && !destroyed) Engine.Send(m, value ? "OnEnable" : "OnDisable"); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
    }
}
