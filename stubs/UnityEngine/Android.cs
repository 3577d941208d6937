// Engine stand-in: the Android bridge. A Java class name resolves to the C# class of the same full name ('$' for a nested class)
// in stubs/Plugins, whose members are called by reflection; an AndroidJavaProxy is called back by method name.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic;
        internal readonly Type javaClass;
        internal readonly object instance;

        internal AndroidJavaObject(Type type, object instance) { javaClass = type; this.instance = instance; }
        public AndroidJavaObject(string className, params object[] args)
        {
            javaClass = Resolve(className);
            var unwrapped = Unwrap(args);
            // A constructor matches on argument count and type, and any primitive argument fits
            // any primitive parameter and is then converted. Unity instead builds the JNI
            // signature from the C# argument types.
            var ctor = javaClass.GetConstructors(Any | BindingFlags.Instance).FirstOrDefault(c => Fits(c.GetParameters(), unwrapped))
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: no constructor of " + className + " with " + args.Length + " arguments");
            instance = ctor.Invoke(Convert(ctor.GetParameters(), unwrapped));
        }

        // The Java object a stand-in class wraps (the Java side's own value).
        public object JavaInstance { get { return instance; } }

        internal static Type Resolve(string className)
        {
            var name = className.Replace('/', '.').Replace('$', '+');
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = asm.GetType(name, false);
                if (t != null) return t;
            }
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);
        }

        static object[] Unwrap(object[] args) { return (args ?? new object[0]).Select(a => a is AndroidJavaObject o && !(a is AndroidJavaClass) ? o.instance : a).ToArray(); }
        static bool Fits(ParameterInfo[] ps, object[] args)
        {
            if (ps.Length != args.Length) return false;
            for (int i = 0; i < ps.Length; i++)
            {
                var pt = ps[i].ParameterType;
                if (args[i] == null) { if (pt.IsValueType) return false; continue; }
                if (!pt.IsInstanceOfType(args[i]) && !(pt.IsPrimitive && args[i].GetType().IsPrimitive)) return false;
            }
            return true;
        }
        static object[] Convert(ParameterInfo[] ps, object[] args)
        {
            return args.Select((a, i) => a != null && ps[i].ParameterType.IsPrimitive && a.GetType() != ps[i].ParameterType ? System.Convert.ChangeType(a, ps[i].ParameterType) : a).ToArray();
        }

        internal static object Wrap(object value, Type wanted)
        {
            if (value == null) return null;
            if (wanted == typeof(AndroidJavaObject)) return value as AndroidJavaObject ?? new AndroidJavaObject(value.GetType(), value);
            if (wanted == typeof(object) || wanted.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, wanted);
        }

        internal object CallOn(object target, string methodName, object[] args, Type returnType)
        {
            var unwrapped = Unwrap(args);
            var flags = Any | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            var m = javaClass.GetMethods(flags).FirstOrDefault(x => x.Name == methodName && Fits(x.GetParameters(), unwrapped))
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + methodName + "' in " + javaClass.FullName);
            try { return Wrap(m.Invoke(target, Convert(m.GetParameters(), unwrapped)), returnType); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.Message); }
        }
        internal object FieldOf(object target, string fieldName, Type returnType)
        {
            var flags = Any | (target == null ? BindingFlags.Static : BindingFlags.Instance);
            var f = javaClass.GetField(fieldName, flags);
            if (f != null) return Wrap(f.GetValue(target), returnType);
            // A missing field falls back to a C# property of the same name here; Unity looks up
            // Java fields only.
            var p = javaClass.GetProperty(fieldName, flags) ?? throw new AndroidJavaException("java.lang.NoSuchFieldError: no field with name='" + fieldName + "' in " + javaClass.FullName);
            return Wrap(p.GetValue(target), returnType);
        }

        public void Call(string methodName, params object[] args) { CallOn(instance, methodName, args, typeof(object)); }
        public T Call<T>(string methodName, params object[] args) { return (T)CallOn(instance, methodName, args, typeof(T)); }
        public void CallStatic(string methodName, params object[] args) { CallOn(null, methodName, args, typeof(object)); }
        public T CallStatic<T>(string methodName, params object[] args) { return (T)CallOn(null, methodName, args, typeof(T)); }
        public T Get<T>(string fieldName) { return (T)FieldOf(instance, fieldName, typeof(T)); }
        public void Set<T>(string fieldName, T value) { javaClass.GetField(fieldName, Any | BindingFlags.Instance).SetValue(instance, value is AndroidJavaObject o ? o.instance : value); }
        public T GetStatic<T>(string fieldName) { return (T)FieldOf(null, fieldName, typeof(T)); }
        public void SetStatic<T>(string fieldName, T value) { javaClass.GetField(fieldName, Any | BindingFlags.Static).SetValue(null, value); }
        /// <summary>
        /// Always zero here, unlike Unity, which returns the object's JNI reference.
        /// </summary>
        public IntPtr GetRawObject() { return IntPtr.Zero; }
        /// <summary>
        /// Releases nothing here; in Unity, Dispose frees the object's global JNI reference.
        /// </summary>
        public void Dispose() { }
        public override string ToString() { return instance?.ToString() ?? javaClass.FullName; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(Resolve(className), null) { }
    }

    public class AndroidJavaException : Exception { public AndroidJavaException(string message) : base(message) { } }

    // The C# side of a Java interface: the Java side calls its methods by name, as the engine's bridge does.
    public class AndroidJavaProxy
    {
        public readonly string javaInterface;
        public AndroidJavaProxy(string javaInterface) { this.javaInterface = javaInterface; }

        // Called by a Java-side stand-in: arguments that are Java objects reach the proxy wrapped in AndroidJavaObject.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            var m = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == methodName && x.GetParameters().Length == args.Length)
                ?? throw new AndroidJavaException("No such proxy method: " + GetType().Name + "." + methodName);
            var ps = m.GetParameters();
            var converted = args.Select((a, i) => AndroidJavaObject.Wrap(a, ps[i].ParameterType)).ToArray();
            try { return AndroidJavaObject.Wrap(m.Invoke(this, converted), typeof(AndroidJavaObject)) as AndroidJavaObject; }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
        public AndroidJavaObject Invoke(string methodName, params AndroidJavaObject[] javaArgs) { return Invoke(methodName, javaArgs.Cast<object>().ToArray()); }
    }
}
