// Stand-in for Unity's bridge to Android: AndroidJavaClass/AndroidJavaObject reach the Java stand-ins
// below by name ("a.b.C$D" is the C# type a.b.C+D): their public static members, or their OnCall(name, args).
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        internal readonly Type m_Type;
        internal readonly object m_Instance;

        internal AndroidJavaObject(Type type, object instance) { m_Type = type; m_Instance = instance; }

        protected static Type Resolve(string className)
        {
            var type = typeof(AndroidJavaObject).Assembly.GetType(className.Replace('$', '+'));
            // Throws a plain Exception here, where Unity throws AndroidJavaException carrying this
            // Java message.
            if (type == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
            return type;
        }

        object Run(string name, object[] args, bool isStatic)
        {
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            var m = m_Type.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m != null) return m.Invoke(m_Instance, args.Select(Unwrap).ToArray());
            var fallback = m_Type.GetMethod("OnCall", BindingFlags.Public | BindingFlags.Static);
            if (fallback == null) throw new Exception("java.lang.NoSuchMethodError: " + m_Type.Name + "." + name);
            return fallback.Invoke(null, new object[] { name, args });
        }

        static object Unwrap(object a) { return a is AndroidJavaObject o ? o.m_Instance : a; }

        static T Wrap<T>(object v)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)(v == null ? null : new AndroidJavaObject(v.GetType(), v));
            return v == null ? default(T) : (T)System.Convert.ChangeType(v, typeof(T));
        }

        public void Call(string methodName, params object[] args) { Run(methodName, args, false); }
        public T Call<T>(string methodName, params object[] args) { return Wrap<T>(Run(methodName, args, false)); }
        public void CallStatic(string methodName, params object[] args) { Run(methodName, args, true); }
        public T CallStatic<T>(string methodName, params object[] args) { return Wrap<T>(Run(methodName, args, true)); }

        public T GetStatic<T>(string fieldName)
        {
            var f = m_Type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static);
            return Wrap<T>(f.GetValue(null));
        }

        /// <summary>
        /// Does nothing here; in Unity, Dispose releases the Java-side reference.
        /// </summary>
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Resolve(className), null) { }
    }
}
