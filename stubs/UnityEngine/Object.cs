// Stand-in for the Unity engine: objects, components and the messages the engine sends them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_Destroyed;
        string m_Name = "";

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        internal virtual bool IsAlive { get { return !m_Destroyed; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || !a.IsAlive, bn = b is null || !b.IsAlive;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object o) { return o is Object u ? this == u : (o == null && !IsAlive); }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        /// <summary>
        /// The delay t is ignored: the object is destroyed when FlushDestroyed runs at the end of
        /// the current Frame. Unity destroys it only after t seconds.
        /// </summary>
        public static void Destroy(Object obj, float t = 0f) { Engine.QueueDestroy(obj); }

        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        /// <summary>
        /// Does nothing here. Unity moves the object out of the loaded scene so scene loads keep
        /// it, while Engine.Clear here destroys every root object alike.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Engine.Clone(original, parent); }

    }

    public class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_Active = true;
        internal bool m_IsAsset;
        Transform m_Transform;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = new RectTransform();
            Attach(m_Transform);
            if (!asset) Engine.s_Objects.Add(this);
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && (m_Transform.parent == null || m_Transform.parent.gameObject.activeInHierarchy); }
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool before = activeInHierarchy;
            m_Active = value;
            if (before != activeInHierarchy) Engine.OnActiveChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Canvas canvas && !m_IsAsset) canvas.Fit();
            if (!m_IsAsset && activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && c.IsAlive) return c;
            return null;
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.s_Objects.ToArray())
            {
                if (!go.IsAlive || !go.activeInHierarchy) continue;
                // Only a whole-name match counts here; Unity also accepts a path such as
                // "Canvas/Panel" and searches that hierarchy.
                if (go.name == name) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken, m_Started;

        internal override bool IsAlive { get { return !m_Destroyed && m_GameObject != null && !m_GameObject.m_Destroyed; } }

        public GameObject gameObject { get { return m_GameObject; } }

        public Transform transform { get { return m_GameObject.transform; } }

        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                // Inactive ancestors are searched here too; Unity's GetComponentInParent skips
                // inactive objects unless asked to include them.
                var c = t.gameObject.GetComponent(typeof(T));
                if (c != null) return (T)(object)c;
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_Awoken && gameObject.activeInHierarchy) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && gameObject.activeInHierarchy; } }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal MonoBehaviour m_Owner;
        internal float m_WaitUntil;
        internal Coroutine m_WaitFor;
        internal bool m_Done;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public class MonoBehaviour : Behaviour
    {
        internal class PendingInvoke { public string name; public float time, repeat; }
        internal readonly List<PendingInvoke> m_Invokes = new List<PendingInvoke>();

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            m_Invokes.Add(new PendingInvoke { name = methodName, time = Time.time + time, repeat = repeatRate });
        }

        public void CancelInvoke() { m_Invokes.Clear(); }

        public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.name == methodName); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { m_Owner = this };
            co.m_Stack.Push(routine);
            Engine.s_Coroutines.Add(co);
            Engine.StepCoroutine(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_Done = true; }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Engine.s_Coroutines)
                if (co.m_Owner == this && co.m_Stack.Contains(routine)) co.m_Done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (var co in Engine.s_Coroutines)
                if (ReferenceEquals(co.m_Owner, this)) co.m_Done = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    /// The engine's loop, lifecycle and cloning, driven by Host.
    internal static class Engine
    {
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            if (s_Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name) { found = m; break; }
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        internal static void Send(Component c, string name, object[] args = null)
        {
            if (!(c is MonoBehaviour)) return;
            var m = FindMethod(c.GetType(), name);
            if (m == null) return;
            var ps = m.GetParameters();
            var call = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
                call[i] = args != null && i < args.Length ? args[i] : (ps[i].HasDefaultValue ? ps[i].DefaultValue : null);
            // as in Unity, an exception in a message is logged and the frame goes on
            try { m.Invoke(c, call); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }

        internal static IEnumerable<Transform> Walk(Transform root)
        {
            yield return root;
            for (int i = 0; i < root.childCount; i++)
                foreach (var t in Walk(root.GetChild(i))) yield return t;
        }

        internal static void Awaken(Component c)
        {
            if (c.m_Awoken || !c.IsAlive) return;
            c.m_Awoken = true;
            Send(c, "Awake");
            if (c.IsAlive && (!(c is Behaviour b) || b.enabled) && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static void OnActiveChanged(GameObject go, bool nowActive)
        {
            if (go.m_IsAsset) return;
            foreach (var t in Walk(go.transform))
            {
                if (t != go.transform && !t.gameObject.m_Active) continue;
                foreach (var c in t.gameObject.m_Components.ToArray())
                {
                    if (!nowActive) { if (c.m_Awoken && (!(c is Behaviour b) || b.enabled)) Send(c, "OnDisable"); }
                    else if (!c.m_Awoken) Awaken(c);
                    else if (!(c is Behaviour b) || b.enabled) Send(c, "OnEnable");
                }
            }
        }

        static bool Runs(Component c)
        {
            return c.IsAlive && c.m_Awoken && c is MonoBehaviour mb && mb.enabled && c.gameObject.activeInHierarchy;
        }

        internal static void Frame()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var c in Behaviours())
                    if (!c.m_Started && Runs(c)) { c.m_Started = true; any = true; Send(c, "Start"); }
                if (!any) break;
            }
            // FixedUpdate runs at most once per Frame here. Unity runs it as many times as fixed
            // time steps have passed, which can be zero or several.
            if (Time.timeScale > 0)
                foreach (var c in Behaviours()) if (c.m_Started && Runs(c)) Send(c, "FixedUpdate");
            foreach (var c in Behaviours()) if (c.m_Started && Runs(c)) Send(c, "Update");
            foreach (var c in Behaviours())
            {
                if (!Runs(c)) continue;
                var mb = (MonoBehaviour)c;
                foreach (var inv in mb.m_Invokes.ToArray())
                {
                    if (inv.time > Time.time || !mb.m_Invokes.Contains(inv)) continue;
                    if (inv.repeat > 0) inv.time += inv.repeat; else mb.m_Invokes.Remove(inv);
                    Send(c, inv.name);
                }
            }
            foreach (var co in s_Coroutines.ToArray()) StepCoroutine(co);
            s_Coroutines.RemoveAll(co => co.m_Done);
            FlushDestroyed();
        }

        static List<Component> Behaviours()
        {
            var list = new List<Component>();
            foreach (var go in s_Objects.ToArray())
                foreach (var c in go.m_Components)
                    if (c is MonoBehaviour) list.Add(c);
            return list;
        }

        internal static void StepCoroutine(Coroutine co)
        {
            if (co.m_Done) return;
            if (!co.m_Owner.IsAlive || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; return; }
            if (co.m_WaitFor != null && !co.m_WaitFor.m_Done) return;
            if (co.m_WaitUntil > Time.time) return;
            co.m_WaitFor = null;
            while (co.m_Stack.Count > 0)
            {
                var top = co.m_Stack.Peek();
                if (!top.MoveNext()) { co.m_Stack.Pop(); continue; }
                var cur = top.Current;
                if (cur is WaitForSeconds w) co.m_WaitUntil = Time.time + w.m_Seconds;
                else if (cur is IEnumerator inner) { co.m_Stack.Push(inner); continue; }
                else if (cur is Coroutine other) co.m_WaitFor = other;
                // Any other yielded value, including null and WaitForEndOfFrame, resumes on the
                // next Frame. Unity resumes WaitForEndOfFrame at the end of the same frame.
                return;
            }
            co.m_Done = true;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        internal static void FlushDestroyed()
        {
            while (s_DestroyQueue.Count > 0)
            {
                var obj = s_DestroyQueue[0];
                s_DestroyQueue.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var all = new List<Transform>(Walk(go.transform));
                foreach (var t in all)
                    foreach (var c in t.gameObject.m_Components.ToArray()) DestroyComponent(c);
                foreach (var t in all) { t.gameObject.m_Destroyed = true; s_Objects.Remove(t.gameObject); }
                go.transform.SetParent(null, false);
            }
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Awoken && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled)) Send(c, "OnDisable");
            if (c.m_Awoken) Send(c, "OnDestroy");
            c.m_Destroyed = true;
        }

        internal static void Clear()
        {
            foreach (var go in s_Objects.ToArray())
                if (go.IsAlive && go.transform.parent == null) DestroyNow(go);
            s_Objects.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
        }

        // Instantiate: copies the hierarchy, its components and their serialized fields.
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(src, map);
            copy.name = src.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component sc) CopyFields(sc, (Component)pair.Value, sc.GetType(), map);
            if (parent != null) copy.transform.SetParent(parent, false);
            foreach (var t in Walk(copy.transform))
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.m_Components.ToArray()) Awaken(c);
            return original is Component ? map[original] : copy;
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { m_Active = src.m_Active };
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            for (int i = 0; i < src.transform.childCount; i++)
                CopyTree(src.transform.GetChild(i).gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    // UnityEvent fields are never copied, so a clone keeps the empty event its
                    // constructor made. Unity's Instantiate copies the persistent listeners set in
                    // the inspector.
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(type))
            {
                if (!Serializable(f.FieldType)) continue;
                f.SetValue(dst, CloneValue(f.GetValue(src), map));
            }
        }

        static bool Serializable(Type t)
        {
            // Every value type is copied here, whether it is [Serializable] or not. Unity leaves a
            // custom struct without [Serializable] at its default in the clone.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType;
        }

        static object CloneValue(object v, Dictionary<Object, Object> map)
        {
            // A null field stays null in the clone here. Unity's serializer gives a null field of
            // a [Serializable] class, array or list type a new empty instance.
            if (v == null) return null;
            if (v is Object u) return map.TryGetValue(u, out var m) ? m : u;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CloneValue(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(CloneValue(e, map));
                return nl;
            }
            var copy = Activator.CreateInstance(t, true);
            CopyFields(v, copy, t, map);
            return copy;
        }
    }
}
