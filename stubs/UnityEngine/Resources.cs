// Stand-in for the Unity engine: Resources.Load from the game's Assets/Resources folder copied next to
// the program. Text tables load from <path>.txt, prefabs from <path>.prefab; art is a blank placeholder.
//
// The prefab format, one line each (# starts a comment):
//   PATH X Y W H [Component ...]     an object: its path under the root ("." is the root, a leading "!"
//                                    starts it inactive), anchored position, size and components
//   @ PATH FIELD = VALUE             a serialized field or property of one of its components; FIELD may go
//                                    through [Serializable] fields and list indices (m_List.0.rect); VALUE is
//                                    another object's path, a number, a word, "x,y[,z]" or a resource path
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        internal static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Assets", "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        /// <summary>
        /// Loading with the base Object type finds only prefabs and text here, while Unity's
        /// untyped Load returns whatever asset is at the path; any requested type other than those
        /// handled below gives null.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var file = Path.Combine(Root, path);
            if ((type == typeof(GameObject) || type == typeof(Object)) && File.Exists(file + ".prefab"))
                return LoadPrefab(path, file + ".prefab");
            // Only .txt files become text assets here, whereas Unity also reads other extensions
            // such as .json, .bytes or .csv as TextAsset.
            if ((type == typeof(TextAsset) || type == typeof(Object)) && File.Exists(file + ".txt"))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            // A sprite or audio clip comes back as a new blank object named after the last path
            // segment even when no such file exists, unlike Unity, which returns null for a
            // missing asset; each call also makes a fresh object rather than handing back the same
            // asset.
            if (type == typeof(Sprite) || type == typeof(AudioClip))
            {
                var art = (Object)Activator.CreateInstance(type);
                art.name = path.Substring(path.LastIndexOf('/') + 1);
                return art;
            }
            return null;
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which frees assets no longer referenced and
        /// returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        internal static void Clear() { s_Cache.Clear(); }

        static GameObject LoadPrefab(string path, string file)
        {
            if (s_Cache.TryGetValue(path, out var cached)) return (GameObject)cached;
            GameObject root = null;
            var lines = File.ReadAllLines(file);
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("@")) continue;
                var parts = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                bool active = !parts[0].StartsWith("!");
                var objPath = parts[0].TrimStart('!');
                GameObject go;
                if (objPath == ".") go = root = new GameObject(Path.GetFileName(path), true);
                else
                {
                    int slash = objPath.LastIndexOf('/');
                    var parent = slash < 0 ? root.transform : root.transform.Find(objPath.Substring(0, slash));
                    go = new GameObject(objPath.Substring(slash + 1), true);
                    go.transform.SetParent(parent, false);
                }
                go.m_Active = active;
                var rt = (RectTransform)go.transform;
                rt.anchoredPosition = new Vector2(F(parts[1]), F(parts[2]));
                rt.sizeDelta = new Vector2(F(parts[3]), F(parts[4]));
                for (int i = 5; i < parts.Length; i++) go.AddComponent(FindType(parts[i]));
            }
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (!line.StartsWith("@")) continue;
                int eq = line.IndexOf(" = ");
                var left = line.Substring(1, eq - 1).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                SetField(root, Find(root, left[0]), left[1], line.Substring(eq + 3).Trim());
            }
            s_Cache[path] = root;
            return root;
        }

        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static GameObject Find(GameObject root, string path)
        {
            var t = path == "." ? root.transform : root.transform.Find(path);
            if (t == null) throw new InvalidDataException("prefab " + root.name + ": no object " + path);
            return t.gameObject;
        }

        static Type FindType(string name)
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                foreach (var t in asm.GetTypes())
                    if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
            throw new InvalidDataException("no component type " + name);
        }

        static void SetField(GameObject root, GameObject go, string fieldPath, string value)
        {
            var names = fieldPath.Split('.');
            foreach (var c in go.m_Components)
            {
                var member = Member(c.GetType(), names[0]);
                if (member == null) continue;
                object target = c;
                for (int i = 0; i < names.Length - 1; i++) target = Step(target, names[i]);
                Assign(target, names[names.Length - 1], root, value);
                return;
            }
            throw new InvalidDataException("prefab " + root.name + ": no field " + fieldPath + " on " + go.name);
        }

        static MemberInfo Member(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(name, all);
                if (f != null) return f;
                var p = t.GetProperty(name, all);
                if (p != null && p.CanWrite) return p;
            }
            return null;
        }

        static Type MemberType(MemberInfo m) { return m is FieldInfo f ? f.FieldType : ((PropertyInfo)m).PropertyType; }

        static object Get(object target, MemberInfo m) { return m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target); }

        static void Put(object target, MemberInfo m, object v)
        {
            if (m is FieldInfo f) f.SetValue(target, v); else ((PropertyInfo)m).SetValue(target, v);
        }

        // One step into a [Serializable] object or a list, creating what is missing.
        static object Step(object target, string name)
        {
            if (target is IList list)
            {
                int index = int.Parse(name);
                var elem = list.GetType().GetGenericArguments()[0];
                while (list.Count <= index) list.Add(elem.IsValueType ? Activator.CreateInstance(elem) : Activator.CreateInstance(elem, true));
                return list[index];
            }
            var m = Member(target.GetType(), name);
            var v = Get(target, m);
            if (v == null) { v = Activator.CreateInstance(MemberType(m), true); Put(target, m, v); }
            return v;
        }

        static void Assign(object target, string name, GameObject root, string value)
        {
            if (target is IList list)
            {
                int index = int.Parse(name);
                var elem = list.GetType().GetGenericArguments()[0];
                while (list.Count <= index) list.Add(elem.IsValueType ? Activator.CreateInstance(elem) : null);
                list[index] = Convert(elem, root, value);
                return;
            }
            var m = Member(target.GetType(), name);
            Put(target, m, Convert(MemberType(m), root, value));
        }

        static object Convert(Type type, GameObject root, string value)
        {
            if (type == typeof(GameObject)) return Find(root, value);
            if (typeof(Component).IsAssignableFrom(type)) return Find(root, value).GetComponent(type);
            if (typeof(Object).IsAssignableFrom(type)) return Load(value, type);
            if (type == typeof(string)) return value;
            if (type.IsEnum) return Enum.Parse(type, value);
            if (type == typeof(Vector2) || type == typeof(Vector3))
            {
                var n = value.Split(',').Select(F).ToArray();
                var v = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
                return type == typeof(Vector2) ? (object)(Vector2)v : v;
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
