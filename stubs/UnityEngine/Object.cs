// Stand-in for the Unity engine (UnityEngine): objects, components and the engine's frame loop.
// A plain stand-in so that the game's scripts run here; it is not the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
        /// <summary>
        /// An empty body: Unity keeps such an object alive across scene loads, but here
        /// Engine.Clear removes it with everything else.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T) return (T)(object)c;
            return null;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        /// <summary>
        /// Unlike Unity, whose Equals treats a destroyed object as equal to null just as == does,
        /// this compares references only.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; }
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            all.Add(this);
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (c is MonoBehaviour) Engine.Refresh((MonoBehaviour)(object)c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>
        /// The search ignores whether objects are active; Unity's GetComponentInParent, by default,
        /// skips inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T c = GetComponent<T>();
            for (int i = 0; c == null && i < transform.childCount; i++)
                c = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
            return c;
        }

        /// <summary>
        /// A script with no method of that name is skipped silently; Unity's default SendMessage
        /// option requires a receiver and logs an error when none is found.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour m in components.OfType<MonoBehaviour>().ToArray())
                Engine.Send(m, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; if (this is MonoBehaviour) Engine.Refresh((MonoBehaviour)this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, live, started;
        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>
    /// The engine's part: Awake, OnEnable/OnDisable, Start and Update as Unity calls them.
    /// Frame() runs one frame; Clear() removes every object (a fresh scene).
    /// </summary>
    public static class Engine
    {
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        static readonly List<KeyValuePair<Object, float>> toDestroy = new List<KeyValuePair<Object, float>>();
        static bool inFrame;

        /// <summary>
        /// Each frame sends only Start and Update; Unity also calls FixedUpdate, LateUpdate and the
        /// other frame messages.
        /// </summary>
        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            inFrame = true;
            MonoBehaviour[] live = Live();
            foreach (MonoBehaviour m in live)
                if (m.live && !m.started) { m.started = true; Send(m, "Start"); }
            foreach (MonoBehaviour m in live)
                if (m.live) Send(m, "Update");
            inFrame = false;
            foreach (KeyValuePair<Object, float> d in toDestroy.ToArray())
            {
                toDestroy.Remove(d);
                if (d.Value <= deltaTime) DestroyNow(d.Key);
                else toDestroy.Add(new KeyValuePair<Object, float>(d.Key, d.Value - deltaTime));
            }
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds; t += 1f / 60f) Frame();
        }

        /// <summary>Tells every live script the app goes to the background (true) or returns (false).</summary>
        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour m in Live()) Send(m, "OnApplicationPause", paused);
        }

        /// <summary>Tells every live script the app closes.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour m in Live()) Send(m, "OnApplicationQuit");
        }

        static MonoBehaviour[] Live()
        {
            return GameObject.all.ToArray().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.live).ToArray();
        }

        /// <summary>
        /// Objects are only marked destroyed; unlike a Unity scene unload, no OnDisable or
        /// OnDestroy is sent.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject g in GameObject.all)
            {
                g.destroyed = true;
                g.components.ForEach(c => c.destroyed = true);
            }
            GameObject.all.Clear();
            toDestroy.Clear();
        }

        /// <summary>
        /// Brings the object and its children up to date: Awake for every newly active script
        /// first, then OnEnable or OnDisable where a script's enabled state changed.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            MonoBehaviour[] scripts = Scripts(go).ToArray();
            foreach (MonoBehaviour m in scripts) Wake(m);
            foreach (MonoBehaviour m in scripts) Refresh(m);
        }

        static IEnumerable<MonoBehaviour> Scripts(GameObject go)
        {
            return go.components.OfType<MonoBehaviour>().Concat(Enumerable.Range(0, go.transform.childCount).SelectMany(i => Scripts(go.transform.GetChild(i).gameObject)));
        }

        static void Wake(MonoBehaviour m)
        {
            if (m.awoken || !m.gameObject.activeInHierarchy || m.destroyed) return;
            m.awoken = true;
            Send(m, "Awake");
        }

        internal static void Refresh(MonoBehaviour m)
        {
            Wake(m);
            bool live = m.awoken && m.enabled && m.gameObject.activeInHierarchy && !m.destroyed;
            if (live == m.live) return;
            m.live = live;
            Send(m, live ? "OnEnable" : "OnDisable");
        }

        internal static void Destroy(Object obj, float t)
        {
            // Outside Frame, a zero delay destroys at once; Unity always waits until after the
            // current Update loop.
            if (t <= 0 && !inFrame) DestroyNow(obj);
            else toDestroy.Add(new KeyValuePair<Object, float>(obj, t));
        }

        /// <summary>
        /// Scripts receive OnDisable through Refresh but never OnDestroy, which Unity sends when a
        /// script is destroyed.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c == null) { obj.destroyed = true; return; }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
                return;
            }
            go.destroyed = true;
            while (go.transform.childCount > 0) DestroyNow(go.transform.GetChild(go.transform.childCount - 1).gameObject);
            foreach (Component c in go.components.ToArray()) DestroyNow(c);
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            GameObject.all.Remove(go);
        }

        /// <summary>Calls a message on the most derived class that declares it, private ones included.</summary>
        internal static void Send(MonoBehaviour m, string name, object value = null)
        {
            string key = m.GetType().FullName + "." + name;
            MethodInfo method;
            if (!messages.TryGetValue(key, out method))
            {
                for (Type t = m.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                messages[key] = method;
            }
            if (method == null) return;
            try { method.Invoke(m, method.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }
}
