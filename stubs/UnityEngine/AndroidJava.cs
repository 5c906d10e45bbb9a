// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaRunnable, AndroidJNI):
// Java class names map to C# stand-in types registered with AndroidJavaObject.Register and are called by
// reflection. Also the UnityPlayer class and its currentActivity (UnityActivity, extended in stubs/Android).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public static class AndroidJNI
    {
        /// <summary>
        /// These are fixed results with no JNI behind them: PopLocalFrame gives IntPtr.Zero instead
        /// of a reference for ptr in the previous frame, as Unity returns.
        /// </summary>
        public static int AttachCurrentThread() { return 0; }
        public static int PushLocalFrame(int capacity) { return 0; }
        public static IntPtr PopLocalFrame(IntPtr ptr) { return IntPtr.Zero; }
    }

    /// <summary>com.unity3d.player.UnityPlayer: only its static currentActivity.</summary>
    public class UnityPlayer
    {
        public static UnityActivity currentActivity = new UnityActivity();
    }

    /// <summary>The game's Android activity; stubs/Android adds the methods the game calls on it.</summary>
    public partial class UnityActivity { }

    public class AndroidJavaObject : IDisposable
    {
        static readonly Dictionary<string, Type> registry = new Dictionary<string, Type>();
        static AndroidJavaObject() { Register("com.unity3d.player.UnityPlayer", typeof(UnityPlayer)); }

        /// <summary>Maps a Java class name to the C# type that stands in for it.</summary>
        public static void Register(string javaClassName, Type implType) { lock (registry) registry[javaClassName] = implType; }

        protected Type implType;
        /// <summary>The C# object behind this Java object (null for a class or an unregistered name).</summary>
        public object Instance { get; protected set; }

        public AndroidJavaObject(string className, params object[] args)
        {
            implType = Lookup(className);
            // An unregistered class name throws nothing here and leaves Instance null, so later
            // calls return defaults, whereas Unity throws AndroidJavaException when the Java class
            // is not found.
            if (implType == null) return;
            args = args ?? new object[0];
            foreach (var c in implType.GetConstructors())
                if (c.GetParameters().Length == args.Length && TryArgs(c.GetParameters(), args, out var a))
                {
                    try { Instance = c.Invoke(a); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
                    return;
                }
        }
        protected AndroidJavaObject(string className, bool isClass) { implType = Lookup(className); }
        internal AndroidJavaObject(object instance) { Instance = instance; implType = instance?.GetType(); }

        static Type Lookup(string className) { lock (registry) return className != null && registry.TryGetValue(className, out var t) ? t : null; }

        /// <summary>
        /// This does nothing here, whereas Unity releases the Java reference.
        /// </summary>
        public void Dispose() { }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args, false, out _); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(Invoke(methodName, args, false, out bool found), found);
        }
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args, true, out _); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(Invoke(methodName, args, true, out bool found), found);
        }
        public FieldType GetStatic<FieldType>(string fieldName)
        {
            object v = null;
            bool found = false;
            if (implType != null)
            {
                const BindingFlags f = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;
                var fi = implType.GetField(fieldName, f);
                var pi = fi == null ? implType.GetProperty(fieldName, f) : null;
                if (fi != null) { v = fi.GetValue(null); found = true; }
                else if (pi != null) { v = pi.GetValue(null); found = true; }
            }
            return Result<FieldType>(v, found);
        }

        object Invoke(string name, object[] args, bool isStatic, out bool found)
        {
            found = false;
            args = args ?? new object[0];
            // The runnable runs at once on the calling thread, whereas on Android the activity
            // posts it to its UI thread.
            if (name == "runOnUiThread" && args.Length == 1 && args[0] is AndroidJavaRunnable r) { r(); return null; }
            if (implType == null) return null;
            var flags = BindingFlags.Public | (isStatic || Instance == null ? BindingFlags.Static : BindingFlags.Instance | BindingFlags.Static);
            foreach (var m in implType.GetMethods(flags))
            {
                if (m.Name != name || m.GetParameters().Length != args.Length || !TryArgs(m.GetParameters(), args, out var a)) continue;
                found = true;
                try { return m.Invoke(m.IsStatic ? null : Instance, a); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw(); }
            }
            // A method that is not found gives null, or the default for Call<T>, whereas Unity
            // throws AndroidJavaException.
            return null;
        }

        /// <summary>Arguments as the parameters take them: as is, unwrapped from an AndroidJavaObject, a runnable as an Action, or converted.</summary>
        static bool TryArgs(ParameterInfo[] ps, object[] args, out object[] result)
        {
            result = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                var t = ps[i].ParameterType;
                object a = args[i];
                if (a == null || t.IsInstanceOfType(a)) result[i] = a;
                else if (a is AndroidJavaObject j && t.IsInstanceOfType(j.Instance)) result[i] = j.Instance;
                else if (a is AndroidJavaRunnable r && t == typeof(Action)) result[i] = new Action(r);
                else if (a is IConvertible && typeof(IConvertible).IsAssignableFrom(t))
                {
                    try { result[i] = Convert.ChangeType(a, t, CultureInfo.InvariantCulture); }
                    catch (Exception) { return false; }
                }
                else return false;
            }
            return true;
        }

        static T Result<T>(object v, bool found)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                if (!found) return (T)(object)new AndroidJavaObject((object)null);
                if (v == null || v is AndroidJavaObject) return (T)v;
                return (T)(object)new AndroidJavaObject(v);
            }
            if (v is T t) return t;
            if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(typeof(T)))
                return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
