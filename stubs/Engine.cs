// Stand-in for the Unity engine API: objects, components, transforms, the life cycle, coroutines, scenes and the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object
    {
        string m_name = "";
        internal bool destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object other ? this == other : o == null && this == null; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays); }

        public static void Destroy(Object obj)
        {
            // Anything other than a GameObject or Component, such as a Material, is marked
            // destroyed at once here, whereas Unity delays every destruction until after the
            // current update loop.
            if (obj is GameObject || obj is Component) Engine.destroyQueue.Add(obj);
            else if ((object)obj != null) obj.destroyed = true;
        }

        /// <summary>
        /// Called on a child, this stub walks up and marks the child's root persistent, whereas
        /// Unity applies DontDestroyOnLoad only to root objects and components on them and warns
        /// for any other object.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? ((Component)obj).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.persistent = true;
        }

        /// <summary>
        /// Only components are searched, so FindObjectsOfType&lt;GameObject&gt;() returns an empty
        /// array here, whereas Unity returns the active GameObjects.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in Engine.components.ToArray())
                if (c is T t && !c.destroyed && !c.gameObject.isPrefab && c.gameObject.activeInHierarchy) found.Add(t);
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, isPrefab, persistent;
        public int layer;
        public string tag = "Untagged";
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            isPrefab = Engine.BuildingPrefabs;
            transform = new Transform();
            Attach(transform);
            Engine.gameObjects.Add(this);
        }

        internal bool live { get { return !isPrefab && !destroyed && !Engine.loading; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (live && was != activeInHierarchy) Engine.SetLive(this, !was);
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                UseRectTransform();
                return transform;
            }
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.type == typeof(RectTransform)) UseRectTransform();
                else if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (live && activeInHierarchy) Engine.Wake(c);
            return c;
        }

        internal void UseRectTransform()
        {
            if (transform is RectTransform) return;
            RectTransform r = new RectTransform();
            r.gameObject = this;
            r.localPosition = transform.localPosition;
            r.localRotation = transform.localRotation;
            r.localScale = transform.localScale;
            r.parentT = transform.parentT;
            if (r.parentT != null) r.parentT.children[r.parentT.children.IndexOf(transform)] = r;
            r.children = transform.children;
            foreach (Transform child in r.children) child.parentT = r;
            components[components.IndexOf(transform)] = r;
            Engine.components[Engine.components.IndexOf(transform)] = r;
            transform = r;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.FindAll(c => c is T).ConvertAll(c => (T)(object)c).ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            Collect(this, found, true);
            return found.ToArray();

            // The object itself is always searched; its children only while active, unless asked.
            void Collect(GameObject go, List<T> list, bool self)
            {
                if (!self && !includeInactive && !go.activeInHierarchy) return;
                foreach (Component c in go.components)
                    if (c is T t) list.Add(t);
                foreach (Transform child in go.transform.children)
                    Collect(child.gameObject, list, false);
            }
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent(typeof(T)) is T found) return found;
            return default(T);
        }

        // Calls a one-argument message (collisions, triggers) on every script of this object that has it.
        internal void Send(string message, object arg)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour) Engine.Call(c, message, arg);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        internal bool awake, started;

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;
        internal bool enableSent;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (awake && !destroyed && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Wake(this);
                    else Engine.Disable(this);
                }
            }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentT; } set { SetParent(value); } }
        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, q = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(q.x / s.x, q.y / s.y, q.z / s.z);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if (parentT != null) parentT.children.Remove(this);
            parentT = newParent;
            if (newParent != null) newParent.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (gameObject.live && was != gameObject.activeInHierarchy) Engine.SetLive(gameObject, !was);
        }

        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public void DetachChildren()
        {
            foreach (Transform child in children.ToArray()) child.SetParent(null);
        }

        /// <summary>
        /// Only a direct child with exactly this name matches, whereas Unity's Transform.Find also
        /// accepts a slash-separated path that descends several levels.
        /// </summary>
        public Transform Find(string childName)
        {
            foreach (Transform child in children)
                if (child.name == childName) return child;
            return null;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        /// <summary>
        /// With no anchors or pivots in this stub, anchoredPosition is simply the local x and y. In
        /// Unity it is measured from the anchor reference point, so the two agree only when that
        /// point sits at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class YieldInstruction { }
    /// <summary>
    /// Yielding a Coroutine here does not wait for it to finish. Resume treats the yielded object
    /// like null, so the yielding routine continues on the next frame, whereas Unity resumes it
    /// only when the yielded coroutine has finished.
    /// </summary>
    public class Coroutine : YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.Run(this, routine, null); }
        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.Run(this, (IEnumerator)Engine.Find(GetType(), methodName, 0).Invoke(this, null), methodName);
        }
        public void StopCoroutine(string methodName) { Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName); }
        public void StopAllCoroutines() { Engine.routines.RemoveAll(r => r.owner == this); }
    }

    public static class Time
    {
        internal static float delta;
        internal static bool inFixedStep;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : delta; } }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Application
    {
        internal static bool quitting;
        /// <summary>
        /// These are fixed values whatever the host: isEditor is always false and isMobilePlatform
        /// always true, whereas Unity reports the real editor and platform.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static int targetFrameRate = -1;
        /// <summary>
        /// Only prints the URL to standard output, whereas Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        /// <summary>
        /// Only sets the flag the host reads through Engine.QuitRequested. No OnApplicationQuit
        /// message is sent and frames keep running until the host stops, whereas Unity shuts the
        /// player down.
        /// </summary>
        public static void Quit() { quitting = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
    }

    // The host's side of the engine: builds prefabs and scenes, runs frames.
    public static class Engine
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float until;
            public int frame;
        }

        internal static List<GameObject> gameObjects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static List<Routine> routines = new List<Routine>();
        internal static bool loading;
        static float fixedTime;
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        // While true, new GameObjects are prefabs: no part of any scene, no messages, never found.
        public static bool BuildingPrefabs;
        public static bool QuitRequested { get { return Application.quitting; } }

        // Live root objects of the loaded scene and of DontDestroyOnLoad, in creation order.
        public static List<GameObject> Roots()
        {
            return gameObjects.FindAll(g => !g.isPrefab && !g.destroyed && g.transform.parent == null);
        }

        internal static MethodInfo Find(Type type, string name, int args)
        {
            string key = type.FullName + "." + name + args;
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { found = m; break; }
            return methods[key] = found;
        }

        internal static object Call(Component c, string message, object arg = null)
        {
            MethodInfo m = Find(c.GetType(), message, arg == null ? 0 : 1);
            if (m == null) return null;
            try
            {
                return m.Invoke(c, arg == null ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        // Awake once, then OnEnable, for a component on an object that is active in the hierarchy.
        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy) return;
            if (!c.awake)
            {
                c.awake = true;
                if (c is MonoBehaviour) Call(c, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.enableSent && c.gameObject.activeInHierarchy && !c.destroyed)
            {
                b.enableSent = true;
                if (c is MonoBehaviour) Call(c, "OnEnable");
            }
        }

        internal static void Disable(Behaviour b)
        {
            if (!b.enableSent) return;
            b.enableSent = false;
            if (b is MonoBehaviour) Call(b, "OnDisable");
        }

        // The object became active (or inactive) in the hierarchy: messages to it and its active children.
        internal static void SetLive(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (active) Wake(c);
                else if (c is Behaviour b)
                {
                    Disable(b);
                    routines.RemoveAll(r => r.owner == c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.active) SetLive(child.gameObject, active);
        }

        internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Routine r = new Routine { owner = owner, name = name };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return new Coroutine();
        }

        static void Advance(Routine r)
        {
            try
            {
                while (r.stack.Count > 0)
                {
                    IEnumerator top = r.stack.Peek();
                    if (!top.MoveNext()) { r.stack.Pop(); continue; }
                    if (top.Current is IEnumerator nested) { r.stack.Push(nested); continue; }
                    r.wait = top.Current;
                    r.frame = Time.frameCount;
                    if (r.wait is WaitForSeconds s) r.until = Time.time + s.seconds;
                    if (r.wait is WaitForSecondsRealtime rt) r.until = Time.unscaledTime + rt.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            routines.Remove(r);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (!routines.Contains(r)) continue;
                bool ready = endOfFrame ? r.wait is WaitForEndOfFrame
                    : r.wait is WaitForSeconds ? Time.time >= r.until
                    : r.wait is WaitForSecondsRealtime ? Time.unscaledTime >= r.until
                    : !(r.wait is WaitForEndOfFrame) && r.frame < Time.frameCount;
                if (ready) Advance(r);
            }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && b.started && b.enabled && !b.destroyed && !b.gameObject.isPrefab && b.gameObject.activeInHierarchy)
                    Call(b, message);
        }

        static void RunStarts()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour b && b.awake && !b.started && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator routine) Run(b, routine, null);
                }
        }

        // One frame: fixed steps, Start, Update, coroutines, LateUpdate, UI layout, end of frame, destroys, scene load.
        public static void Step(Action beforeUpdate = null)
        {
            Time.frameCount++;
            // Every frame lasts exactly 1/60 s of unscaled time, so Time.deltaTime is
            // timeScale/60: at a timeScale of 0.5 it is 1/120 s, and 1.2 fixed steps' worth of
            // time (0.02 s each) builds up every three frames. Unity instead measures the real
            // time between frames.
            Time.unscaledDeltaTime = 1f / 60f;
            Time.unscaledTime += Time.unscaledDeltaTime;
            Time.delta = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.delta;
            RunStarts();
            fixedTime += Time.delta;
            Time.inFixedStep = true;
            while (fixedTime >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0)
            {
                fixedTime -= Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.inFixedStep = false;
            RunStarts();
            // The host's UI events (a click, an edit, a drag): a script's exception is logged and the frame goes on.
            try
            {
                if (beforeUpdate != null) beforeUpdate();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            Broadcast("Update");
            Resume(false);
            Broadcast("LateUpdate");
            UI.LayoutRebuilder.Layout();
            Resume(true);
            DestroyQueued();
            if (SceneManager.pending >= 0) LoadPending();
        }

        static void DestroyQueued()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyNow(go);
                else DestroyNow((Component)obj);
            }
            gameObjects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
        }

        static void DestroyNow(Component c)
        {
            if (c is Behaviour b) Disable(b);
            routines.RemoveAll(r => r.owner == c);
            if (c.awake && c is MonoBehaviour) Call(c, "OnDestroy");
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            go.transform.parentT = null;
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) DestroyNow(c);
            foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
            go.destroyed = true;
        }

        // Loads the scene asked for by SceneManager.LoadScene now: the old scene goes, the builder runs, then Awake/OnEnable.
        public static void LoadPending()
        {
            Scene old = SceneManager.active;
            foreach (GameObject root in Roots())
                if (!root.persistent) DestroyNow(root);
            DestroyQueued();
            SceneManager.active = new Scene { buildIndex = SceneManager.pending, name = "Scene" + SceneManager.pending };
            int first = components.Count;
            loading = true;
            SceneManager.builders[SceneManager.pending]();
            loading = false;
            SceneManager.pending = -1;
            foreach (Component c in components.GetRange(first, components.Count - first))
                if (!c.gameObject.isPrefab) Wake(c);
            SceneManager.Changed(old);
        }
    }

    // Instantiate: clones a GameObject tree, its components and their serialized fields.
    static class Cloner
    {
        public static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (!(original is GameObject) && !(original is Component))
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, null, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, map);
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields(pair.Key, pair.Value, map, false);
                    if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
                }
            clone.name = source.name + "(Clone)";
            if (parent == null || worldPositionStays)
            {
                clone.transform.localPosition = source.transform.position;
                clone.transform.localRotation = source.transform.rotation;
            }
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            if (clone.live && clone.activeInHierarchy) Engine.SetLive(clone, true);
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.active = source.active;
            go.layer = source.layer;
            go.tag = source.tag;
            map[source] = go;
            if (source.transform is RectTransform sr)
            {
                go.UseRectTransform();
                ((RectTransform)go.transform).sizeDelta = sr.sizeDelta;
            }
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.parentT = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        // Scripts: public and [SerializeField] fields. Engine types: all their own fields.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!all && !engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map != null && map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Copy(item, map));
                return copy;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false) && value.GetType().Assembly != typeof(object).Assembly)
            {
                object copy = value.GetType().IsValueType ? value : Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, copy, map, true);
                return copy;
            }
            // Public fields of a type that is neither an engine Object, an array, a generic list
            // nor a [Serializable] class (a Dictionary, for instance) end up sharing one reference
            // between the original and the clone here. Unity does not serialize such fields, so
            // its clone keeps its own initializer value.
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        internal static Dictionary<int, Action> builders = new Dictionary<int, Action>();
        internal static int pending = -1;
        internal static Scene active;

        public static event Action<Scene, Scene> activeSceneChanged;

        // The host registers the code that builds a scene's objects.
        public static void AddScene(int buildIndex, Action builder) { builders[buildIndex] = builder; }
        public static void LoadScene(int sceneBuildIndex) { pending = sceneBuildIndex; }

        internal static void Changed(Scene old)
        {
            if (activeSceneChanged != null) activeSceneChanged(old, active);
        }
    }
}
