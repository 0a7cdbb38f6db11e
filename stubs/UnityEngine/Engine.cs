// Stand-in for the Unity engine's runtime (UnityEngine): the object registry, messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy), Instantiate's clone with Unity's serialization rule,
// Destroy, coroutines, Invoke, the frame loop and scene loading. The host (the example) drives it through
// the public members of Engine: it registers scene builders, builds assets, runs frames and reads reports.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame here lasts exactly this much game time, multiplied by Time.timeScale, so a
        /// run gives the same times every time. In Unity, a frame's length follows the real clock
        /// and varies.
        /// </summary>
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static readonly List<string> sceneNames = new List<string>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static int building;
        static string pendingScene;

        /// <summary>What the stand-ins report to the host (opened URLs, quit, exceptions), in order; the host drains it.</summary>
        public static readonly List<string> Reports = new List<string>();
        /// <summary>Exceptions thrown by the scripts (Unity logs them and goes on).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        public static void Report(string line)
        {
            Reports.Add(line);
        }

        internal static void ReportException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            Errors.Add(e);
            Report(e.GetType().Name + ": " + e.Message + " " + FirstFrame(e));
        }

        static string FirstFrame(Exception e)
        {
            string s = e.StackTrace ?? string.Empty;
            int nl = s.IndexOf('\n');
            return (nl > 0 ? s.Substring(0, nl) : s).Trim();
        }

        // ---------------------------------------------------------------- host API

        /// <summary>Clears every object, scene, resource, preference and input state: a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) MarkDestroyed(g);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            sceneBuilders.Clear();
            sceneNames.Clear();
            Reports.Clear();
            Errors.Clear();
            pendingScene = null;
            building = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Resources.Clear();
            SceneManagement.SceneManager.active = default(SceneManagement.Scene);
            LayerMask.Reset();
            Physics2D.Reset();
            Application.Reset();
        }

        public static void RegisterScene(string name, Action builder)
        {
            sceneBuilders[name] = builder;
            if (!sceneNames.Contains(name)) sceneNames.Add(name);
        }

        internal static string SceneName(int buildIndex) => sceneNames[buildIndex];
        internal static int SceneIndex(string name) => sceneNames.IndexOf(name);

        /// <summary>Runs the host's code with messages held back, then wakes the new scene objects (not the assets).</summary>
        public static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building == 0) WakeScene();
        }

        /// <summary>Marks a hierarchy that the host built as an asset (prefab, resource): outside the scene.</summary>
        public static T MakeAsset<T>(T g) where T : Object
        {
            if (g is GameObject go)
            {
                go.transform.SetParent(null, true);
                go.assetRoot = true;
            }
            return g;
        }

        /// <summary>The live scene objects, roots in creation order, each followed by its children.</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || g.m_Transform.parentInternal != null || g.assetRoot) continue;
                foreach (GameObject c in Walk(g)) yield return c;
            }
        }

        static IEnumerable<GameObject> Walk(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.m_Transform.children.ToArray())
            {
                foreach (GameObject d in Walk(c.owner)) yield return d;
            }
        }

        /// <summary>Loads a scene at once (the host's start).</summary>
        public static void LoadScene(string name)
        {
            pendingScene = null;
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && g.m_Transform.parentInternal == null && !g.assetRoot) DestroyNow(g);
            }
            coroutines.RemoveAll(c => c.owner.destroyed);
            invokes.RemoveAll(i => i.owner.destroyed);
            destroys.RemoveAll(d => d.Key.destroyed);
            Time.timeSinceLevelLoad = 0;
            SceneManagement.SceneManager.active = new SceneManagement.Scene(name, SceneIndex(name));
            Action builder;
            if (!sceneBuilders.TryGetValue(name, out builder))
                throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            Build(builder);
        }

        internal static void RequestScene(string name)
        {
            if (!sceneBuilders.ContainsKey(name))
            {
                ReportException(new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"));
                return;
            }
            pendingScene = name;
        }

        /// <summary>Runs frames for that many seconds of game time at the current time scale.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (int i = 0; i < frames; i++) Step();
        }

        /// <summary>One frame: Start, FixedUpdate and the physics step, Update, coroutines and Invoke, LateUpdate, destroys.</summary>
        public static void Step()
        {
            if (pendingScene != null) LoadScene(pendingScene);
            float dt = FrameTime * Time.timeScale;
            Time.deltaTime = dt;
            Time.time += dt;
            Time.timeSinceLevelLoad += dt;
            Time.frameCount++;
            RunStarts();
            // Each frame runs exactly one FixedUpdate and one physics step, and that step covers
            // the frame's whole scaled time: 0.02 s at time scale 1, 0.04 s at time scale 2. Unity
            // instead runs zero or more steps of its fixed timestep in a frame. At time scale 0
            // there are none, as in Unity.
            if (dt > 0)
            {
                Broadcast("FixedUpdate");
                Physics2D.Simulate(dt);
            }
            RunStarts();
            Broadcast("Update");
            RunCoroutines();
            RunInvokes();
            Broadcast("LateUpdate");
            Input.EndFrame();
            Physics2D.CheckVisibility();
            float now = Time.time;
            foreach (KeyValuePair<Object, float> d in destroys.ToArray())
            {
                if (d.Value <= now + 1e-5f)
                {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            if (pendingScene != null) LoadScene(pendingScene);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.owner.IsAsset)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        static void Broadcast(string message)
        {
            // Scripts get each message in the order their components were created. Unity's Script
            // Execution Order settings have no counterpart here, so creation order alone sets a
            // script's place.
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && mb.isActiveAndEnabled && !mb.owner.IsAsset) Send(mb, message);
            }
        }

        // ---------------------------------------------------------------- registry and messages

        internal static void Register(GameObject g)
        {
            objects.Add(g);
        }

        internal static void ComponentAdded(Component c)
        {
            InitSerialized(c, c.GetType(), 0);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            GameObject g = c.owner;
            if (building == 0 && !g.IsAsset && g.activeInHierarchy) Wake(c);
        }

        internal static void ReplaceTransform(GameObject g, Transform t)
        {
            Transform old = g.m_Transform;
            t.owner = g;
            t.localPos = old.localPos;
            t.localRot = old.localRot;
            t.localScl = old.localScl;
            t.parentInternal = old.parentInternal;
            t.children = old.children;
            foreach (Transform c in t.children) c.parentInternal = t;
            if (old.parentInternal != null) old.parentInternal.children[old.parentInternal.children.IndexOf(old)] = t;
            g.components[g.components.IndexOf(old)] = t;
            g.m_Transform = t;
        }

        static void WakeScene()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && g.m_Transform.parentInternal == null && !g.assetRoot && g.activeSelf) Activate(g);
            }
        }

        static void Wake(Component c)
        {
            if (!(c is Behaviour b) || b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                if (b is MonoBehaviour mb) Send(mb, "Awake");
            }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.owner.activeInHierarchy)
            {
                b.enableCalled = true;
                if (b is MonoBehaviour mb) Send(mb, "OnEnable");
            }
        }

        static void Activate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (!g.activeInHierarchy) return;
                Wake(c);
            }
            foreach (Transform child in g.m_Transform.children.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (!child.destroyed && child.owner.activeSelf) Activate(child.owner);
            }
        }

        static void Deactivate(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is Behaviour b && b.enableCalled)
                {
                    b.enableCalled = false;
                    if (b is MonoBehaviour mb)
                    {
                        Send(mb, "OnDisable");
                        StopCoroutine(mb, null, null);
                    }
                }
            }
            foreach (Transform child in g.m_Transform.children.ToArray())
            {
                if (!child.destroyed && child.owner.activeSelf) Deactivate(child.owner);
            }
        }

        internal static void ActiveChanged(GameObject g, bool was)
        {
            if (building > 0 || g.IsAsset) return;
            bool now = g.activeInHierarchy;
            if (!was && now) Activate(g);
            else if (was && !now) Deactivate(g);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (building > 0 || b.destroyed || b.owner == null || b.owner.IsAsset || !b.owner.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enableCalled)
            {
                b.enableCalled = false;
                if (b is MonoBehaviour mb) Send(mb, "OnDisable");
            }
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length < found.GetParameters().Length))
                        found = m;
                }
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Sends a message to one script, as Unity does: found by name, private too, the most derived wins.</summary>
        public static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (Exception e)
            {
                ReportException(e);
            }
        }

        /// <summary>Sends a message to every enabled script on an active object.</summary>
        public static void SendToObject(GameObject g, string message, object arg = null)
        {
            if (g.destroyed) return;
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && mb.isActiveAndEnabled) Send(mb, message, arg);
            }
        }

        // ---------------------------------------------------------------- coroutines and Invoke

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == (Object)owner && (co == null || c == co) && (routine == null || c.routine == routine)) c.done = true;
            }
        }

        static void Advance(Coroutine co)
        {
            co.waitFrame = -1;
            co.waitUntil = -1;
            co.waitFor = null;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                ReportException(e);
                return;
            }
            object current = co.routine.Current;
            // Only WaitForSeconds, a Coroutine and an IEnumerator get special handling. Any other
            // yielded value, null included, resumes after the next frame's Update, whatever its
            // type. Unity differs for some of these: WaitForFixedUpdate waits for the next fixed
            // step, WaitForEndOfFrame resumes at the end of the same frame, and an AsyncOperation
            // waits until it is done.
            if (current is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
            else if (current is Coroutine c) co.waitFor = c;
            else if (current is IEnumerator nested) co.waitFor = StartCoroutine(co.owner, nested);
            else co.waitFrame = Time.frameCount;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.owner.destroyed) continue;
                bool ready = co.waitFor != null ? co.waitFor.done
                    : co.waitUntil >= 0 ? Time.time >= co.waitUntil - 1e-4f
                    : Time.frameCount > co.waitFrame;
                if (ready) Advance(co);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new PendingInvoke { owner = owner, method = method, due = Time.time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            invokes.RemoveAll(i => i.owner == (Object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return invokes.Exists(i => i.owner == (Object)owner && i.method == method);
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (Time.time >= i.due - 1e-4f)
                {
                    invokes.Remove(i);
                    Send(i.owner, i.method);
                }
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject g)
            {
                if (!g.IsAsset && g.activeInHierarchy) Deactivate(g);
                CallOnDestroy(g);
                if (g.m_Transform.parentInternal != null) g.m_Transform.parentInternal.children.Remove(g.m_Transform);
                MarkDestroyed(g);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted.");
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.enableCalled)
                {
                    b.enableCalled = false;
                    if (b is MonoBehaviour mb0) Send(mb0, "OnDisable");
                }
                if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                c.owner.components.Remove(c);
                c.destroyed = true;
                if (c is MonoBehaviour m) behaviours.Remove(m);
                if (c is Collider2D col) Physics2D.Forget(col);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void CallOnDestroy(GameObject g)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Send(mb, "OnDestroy");
            }
            foreach (Transform child in g.m_Transform.children.ToArray()) CallOnDestroy(child.owner);
        }

        static void MarkDestroyed(GameObject g)
        {
            foreach (Transform child in g.m_Transform.children.ToArray()) MarkDestroyed(child.owner);
            foreach (Component c in g.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) behaviours.Remove(mb);
                if (c is Collider2D col) Physics2D.Forget(col);
            }
            g.destroyed = true;
            objects.Remove(g);
        }

        // ---------------------------------------------------------------- Instantiate

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, original.GetType(), new Dictionary<object, object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>();
            building++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component src && !(src is Transform))
                        CopyFields(src, pair.Value, src.GetType(), map);
                }
                clone.name = source.name + "(Clone)";
                Transform t = clone.m_Transform;
                if (parent != null) t.SetParent(parent, false);
                if (position.HasValue)
                {
                    t.position = position.Value;
                    t.rotation = rotation.Value;
                }
                else if (parent == null)
                {
                    t.localPos = source.transform.position;
                    t.localRot = source.transform.rotation;
                }
            }
            finally
            {
                building--;
            }
            if (building == 0 && !clone.IsAsset && clone.activeInHierarchy) Activate(clone);
            return original is Component ? (Object)map[original] : clone;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(src.name, src.m_Transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            map[src] = g;
            map[src.m_Transform] = g.m_Transform;
            g.tag = src.tag;
            g.layer = src.layer;
            if (!src.activeSelf) g.SetActive(false);
            Transform t = g.m_Transform;
            t.localPos = src.m_Transform.localPos;
            t.localRot = src.m_Transform.localRot;
            t.localScl = src.m_Transform.localScl;
            if (src.m_Transform is RectTransform rs) ((RectTransform)t).sizeDelta = rs.sizeDelta;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = g;
                g.components.Add(copy);
                if (copy is MonoBehaviour mb) behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (Transform child in src.m_Transform.children)
            {
                if (child.destroyed) continue;
                GameObject cc = CloneTree(child.owner, map);
                cc.m_Transform.parentInternal = t;
                t.children.Add(cc.m_Transform);
            }
            return g;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        /// <summary>Copies what Unity serializes: public or [SerializeField] fields that are not [NonSerialized];
        /// in the engine's own types every field that is not [NonSerialized].</summary>
        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (!engine && (!(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, engine));
                }
            }
            InitSerialized(dst, type, 0);
        }

        /// <summary>As Unity's serializer leaves them: serialized strings, arrays, lists and [Serializable] classes are never null.</summary>
        internal static void InitSerialized(object o, Type type, int depth)
        {
            for (Type t = type; t != null && t != typeof(object) && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral || f.GetValue(o) != null) continue;
                    if (!(f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) || !Serializable(f.FieldType)) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(o, string.Empty);
                    else if (ft.IsArray) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
                    else if (!typeof(Object).IsAssignableFrom(ft) && !ft.IsValueType && depth < 7)
                    {
                        object v = Activator.CreateInstance(ft, true);
                        InitSerialized(v, ft, depth + 1);
                        f.SetValue(o, v);
                    }
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            return t.IsClass && (t.IsSerializable || IsEngineType(t)) && !t.IsAbstract;
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null) return null;
            if (v is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate d)
            {
                if (!engine) return null;
                object target;
                if (d.Target is Object && map.TryGetValue(d.Target, out target)) return Delegate.CreateDelegate(d.GetType(), target, d.Method);
                return d;
            }
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, engine), i);
                return copy;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(t);
                foreach (object e in list) copy.Add(CopyValue(e, map, engine));
                return copy;
            }
            if (!Serializable(t)) return engine ? v : null;
            object clone = Activator.CreateInstance(t, true);
            CopyFields(v, clone, t, map);
            return clone;
        }
    }
}
