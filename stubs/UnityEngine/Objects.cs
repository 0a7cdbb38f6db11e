// Stand-in for the Unity engine's object model (UnityEngine): Object with Unity's null rule, GameObject,
// Component, Behaviour, MonoBehaviour (coroutines, Invoke), ScriptableObject and the attributes the scripts use.
// The work behind them (messages, cloning, destroying) is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string objectName = string.Empty;
        [NonSerialized] static int nextId;
        [NonSerialized] readonly int instanceId = ++nextId;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() => instanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object o) => o is Object u ? this == u : (o == null && destroyed);
        public override int GetHashCode() => instanceId;
        public override string ToString() => name + " (" + GetType().Name + ")";

        internal void Check()
        {
            if (destroyed)
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, null, null, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Instantiate(original, null, null, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, position, rotation, null, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Instantiate(original, position, rotation, parent, true);

        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (typeof(T) == typeof(GameObject)) return (T)(Object)g;
                T c = g.GetComponent<T>();
                if (c != null) return c;
            }
            return null;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type t)
        {
            ScriptableObject o = (ScriptableObject)Activator.CreateInstance(t, true);
            Engine.InitSerialized(o, t, 0);
            // The new instance is named after its type here, whereas Unity's
            // ScriptableObject.CreateInstance leaves the name empty.
            o.name = t.Name;
            return o;
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject { get { Check(); return owner; } }
        public Transform transform { get { Check(); return owner.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return owner != null ? owner.name : objectName; } set { if (owner != null) owner.name = value; } }
        public bool CompareTag(string t) => gameObject.tag == t;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type t) => gameObject.GetComponent(t);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool enableCalled;
        [NonSerialized] internal bool started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => !destroyed && m_Enabled && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine, null);
        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, null, routine);
        public void StopAllCoroutines() => Engine.StopCoroutine(this, null, null);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
        public void CancelInvoke() => Engine.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int waitFrame = -1;
        internal float waitUntil = -1;
        internal Coroutine waitFor;
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal Transform m_Transform;
        [NonSerialized] internal bool assetRoot;
        [NonSerialized] bool m_Active = true;
        [NonSerialized] string m_Tag = "Untagged";
        [NonSerialized] public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.owner = this;
            this.components.Add(m_Transform);
            Engine.Register(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform))
                    AddComponent(t);
            }
        }

        public Transform transform { get { Check(); return m_Transform; } }
        public GameObject gameObject => this;
        /// <summary>
        /// Any string is accepted as a tag here and null becomes "Untagged", while Unity rejects a
        /// tag name that isn't defined in the project's tag list.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool CompareTag(string t) => m_Tag == t;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && (m_Transform.parentInternal == null || m_Transform.parentInternal.owner.activeInHierarchy);

        /// <summary>True for a prefab or other asset that the host built: it stays outside the scene.</summary>
        internal bool IsAsset
        {
            get
            {
                Transform t = m_Transform;
                while (t.parentInternal != null) t = t.parentInternal;
                return t.owner.assetRoot;
            }
        }

        public void SetActive(bool value)
        {
            Check();
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            Engine.ActiveChanged(this, was);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type t)
        {
            Check();
            if (t == typeof(RectTransform))
            {
                if (!(m_Transform is RectTransform)) Engine.ReplaceTransform(this, new RectTransform());
                return m_Transform;
            }
            Component c = (Component)Activator.CreateInstance(t, true);
            c.owner = this;
            components.Add(c);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type t)
        {
            Check();
            foreach (Component c in components)
            {
                if (!c.destroyed && t.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            Check();
            List<T> list = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            Check();
            List<T> list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, bool includeInactive, List<T> list)
        {
            foreach (Component c in g.components)
            {
                if (!c.destroyed && c is T t) list.Add(t);
            }
            foreach (Transform child in g.m_Transform.children)
            {
                if (!child.destroyed && (includeInactive || child.owner.activeSelf))
                    Collect(child.owner, includeInactive, list);
            }
        }

        public T GetComponentInParent<T>()
        {
            Check();
            for (Transform t = m_Transform; t != null; t = t.parentInternal)
            {
                if (!t.owner.activeInHierarchy) continue;
                foreach (Component c in t.owner.components)
                {
                    if (!c.destroyed && c is T found) return found;
                }
            }
            return default(T);
        }
    }
}
