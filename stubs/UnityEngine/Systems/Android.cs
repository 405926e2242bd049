// Part of the stand-in for the Unity engine: AndroidJavaObject, AndroidJavaClass and AndroidJNI. Java is not
// here: calls go to C# stand-ins registered by Java class name (AndroidJavaClass.Register), whose methods,
// fields and properties are found by name; a class with no stand-in is logged once and answers the default.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, object> s_Handlers = new Dictionary<string, object>();
        static readonly HashSet<string> s_Logged = new HashSet<string>();

        internal readonly string m_ClassName;
        internal object m_Handler; // the stand-in this object's calls go to (a Type for static-only stand-ins)

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
            m_Handler = HandlerFor(className);
        }

        internal AndroidJavaObject(string className, object handler, bool bound)
        {
            m_ClassName = className;
            m_Handler = handler;
        }

        /// <summary>Registers the C# stand-in for a Java class: an object (its instance methods answer both static and
        /// instance calls) or a Type (its static members answer).</summary>
        internal static void RegisterHandler(string javaClass, object handler)
        {
            lock (s_Handlers)
            {
                if (handler == null) s_Handlers.Remove(javaClass); else s_Handlers[javaClass] = handler;
            }
        }

        static object HandlerFor(string className)
        {
            lock (s_Handlers)
            {
                object h;
                return className != null && s_Handlers.TryGetValue(className, out h) ? h : null;
            }
        }

        static void LogOnce(string key, string text)
        {
            lock (s_Logged) { if (!s_Logged.Add(key)) return; }
            Debug.Log("[Android] " + text);
        }

        /// <summary>
        /// This is empty here, while Unity releases the Java reference the object holds.
        /// </summary>
        public void Dispose() { }

        public void Call(string methodName, params object[] args) { Invoke<object>(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Invoke<T>(methodName, args); }
        /// <summary>
        /// Unlike Unity, CallStatic finds static and instance methods alike, matching the name
        /// without regard to case. Java lookup is case-sensitive, and Unity throws on a missing
        /// method, where this stub logs once and returns the default.
        /// </summary>
        public void CallStatic(string methodName, params object[] args) { Invoke<object>(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Invoke<T>(methodName, args); }
        public T GetStatic<T>(string fieldName) { return GetMember<T>(fieldName); }

        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase;

        Type HandlerType { get { return m_Handler as Type ?? m_Handler.GetType(); } }
        object Target { get { return m_Handler is Type ? null : m_Handler; } }

        bool Missing(string member)
        {
            if (m_Handler != null) return false;
            LogOnce(m_ClassName + "|", "no stand-in for Java class " + m_ClassName + ": its calls answer the default (first: " + member + ")");
            return true;
        }

        T Invoke<T>(string methodName, object[] args)
        {
            if (Missing(methodName)) return default(T);
            args = args ?? new object[0];
            MethodInfo best = null;
            foreach (MethodInfo m in HandlerType.GetMethods(Any))
            {
                if (!string.Equals(m.Name, methodName, StringComparison.OrdinalIgnoreCase) || m.GetParameters().Length != args.Length) continue;
                if (best == null || Fits(m, args)) best = m;
                if (Fits(m, args)) break;
            }
            if (best == null)
            {
                LogOnce(m_ClassName + "." + methodName, "stand-in for " + m_ClassName + " has no " + methodName + "(" + args.Length + " args): answers the default");
                return default(T);
            }
            ParameterInfo[] ps = best.GetParameters();
            var real = new object[args.Length];
            for (int i = 0; i < args.Length; i++) real[i] = ConvertArg(args[i], ps[i].ParameterType);
            object result;
            try { result = best.Invoke(best.IsStatic ? null : Target, real); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            return ConvertResult<T>(result);
        }

        static bool Fits(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            for (int i = 0; i < args.Length; i++)
            {
                object a = args[i] is AndroidJavaObject ? ((AndroidJavaObject)args[i]).m_Handler : args[i];
                if (a != null && !ps[i].ParameterType.IsInstanceOfType(a)) return false;
            }
            return true;
        }

        static object ConvertArg(object a, Type t)
        {
            if (a is AndroidJavaObject && !t.IsInstanceOfType(a)) a = ((AndroidJavaObject)a).m_Handler;
            if (a == null || t.IsInstanceOfType(a)) return a;
            try { return Convert.ChangeType(a, t); } catch (InvalidCastException) { return a; }
        }

        static T ConvertResult<T>(object result)
        {
            if (result == null) return default(T);
            if (result is T) return (T)result;
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(result.GetType().FullName, result, true);
            if (typeof(T) == typeof(string)) return (T)(object)result.ToString();
            try { return (T)Convert.ChangeType(result, typeof(T)); }
            catch (InvalidCastException) { return default(T); }
        }

        T GetMember<T>(string name)
        {
            if (Missing(name)) return default(T);
            Type ht = HandlerType;
            FieldInfo f = ht.GetField(name, Any);
            if (f != null) return ConvertResult<T>(f.GetValue(f.IsStatic ? null : Target));
            PropertyInfo p = ht.GetProperty(name, Any);
            if (p != null && p.CanRead) return ConvertResult<T>(p.GetValue(p.GetGetMethod(true).IsStatic ? null : Target));
            LogOnce(m_ClassName + "." + name, "stand-in for " + m_ClassName + " has no field " + name + ": answers the default");
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>Registers the C# stand-in that answers for a Java class (see AndroidJavaObject).</summary>
        public static void Register(string javaClass, object handler) { RegisterHandler(javaClass, handler); }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// This returns 0 without attaching anything, while Unity attaches the calling thread to
        /// the Java VM.
        /// </summary>
        public static int AttachCurrentThread() { return 0; }
    }
}
