// Stands in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJavaRunnable, AndroidJNI, jvalue). The "Java" classes are the C# classes of the same full
// name (stubs/Android), reached by name through reflection.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    /// <summary>
    /// Only the object field l is kept in this stub; Unity's jvalue also has a field for each
    /// primitive type (z, b, c, s, i, j, f, d).
    /// </summary>
    public struct jvalue
    {
        public System.IntPtr l;
    }

    public class AndroidJavaObject
    {
        private static readonly Dictionary<string, System.Type> s_Types = new Dictionary<string, System.Type>();
        private static bool s_LoadedBeside;

        internal readonly object m_Object;
        internal readonly System.Type m_Type;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Type = FindType(className);
            if (GetType() != typeof(AndroidJavaClass))
            {
                args = Unwrap(args);
                m_Object = Invoke(Pick(m_Type.GetConstructors(), null, args), null, args);
            }
        }

        internal AndroidJavaObject(object javaObject)
        {
            m_Object = javaObject;
            m_Type = javaObject.GetType();
        }

        // Releases the reference to the Java object; here the object is a managed one, so there is
        // nothing to release.
        public void Dispose()
        {
        }

        // "a.b.C", "a/b/C" and "a.b.C$D" name the C# type a.b.C / a.b.C+D.
        private static System.Type FindType(string className)
        {
            string name = className.Replace('/', '.').Replace('$', '+');
            lock (s_Types)
            {
                if (!s_Types.TryGetValue(name, out System.Type type))
                {
                    type = Search(name);
                    if (type == null && !s_LoadedBeside)
                    {
                        s_LoadedBeside = true;
                        foreach (string dll in Directory.GetFiles(System.AppContext.BaseDirectory, "*.dll"))
                        {
                            try
                            {
                                Assembly.Load(AssemblyName.GetAssemblyName(dll));
                            }
                            catch (System.Exception)
                            {
                            }
                        }
                        type = Search(name);
                    }
                    if (type == null)
                    {
                        // A class that is not found throws a plain System.Exception in this stub,
                        // where Unity throws AndroidJavaException.
                        throw new System.Exception("java class not found: " + className);
                    }
                    s_Types[name] = type;
                }
                return type;
            }
        }

        private static System.Type Search(string name)
        {
            foreach (Assembly assembly in System.AppDomain.CurrentDomain.GetAssemblies())
            {
                System.Type type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        // A copy of the arguments with each AndroidJavaObject replaced by its Java-side object.
        private static object[] Unwrap(object[] args)
        {
            object[] raw = (object[])args.Clone();
            for (int i = 0; i < raw.Length; i++)
            {
                if (raw[i] is AndroidJavaObject jo)
                {
                    raw[i] = jo.m_Object;
                }
            }
            return raw;
        }

        // The member of that name whose parameters take the arguments: an exact fit first, else one
        // that takes them after a number conversion (converted in place).
        internal static MethodBase Pick(IEnumerable<MethodBase> candidates, string name, object[] args)
        {
            MethodBase loose = null;
            foreach (MethodBase m in candidates)
            {
                ParameterInfo[] ps = m.GetParameters();
                if ((name != null && m.Name != name) || ps.Length != args.Length)
                {
                    continue;
                }
                int fit = 2;
                for (int i = 0; i < ps.Length; i++)
                {
                    fit = System.Math.Min(fit, Fit(ps[i].ParameterType, args[i]));
                }
                if (fit == 2)
                {
                    return m;
                }
                if (fit == 1 && loose == null)
                {
                    loose = m;
                }
            }
            if (loose == null)
            {
                // When no method fits, this stub throws a plain System.Exception, where Unity
                // throws AndroidJavaException.
                throw new System.Exception("no java method " + (name ?? "<init>") + " taking " + args.Length + " argument(s)");
            }
            ParameterInfo[] parameters = loose.GetParameters();
            for (int i = 0; i < args.Length; i++)
            {
                if (Fit(parameters[i].ParameterType, args[i]) == 1)
                {
                    args[i] = System.Convert.ChangeType(args[i], parameters[i].ParameterType);
                }
            }
            return loose;
        }

        private static int Fit(System.Type parameter, object arg)
        {
            if (arg == null)
            {
                return parameter.IsValueType ? 0 : 2;
            }
            if (parameter.IsInstanceOfType(arg))
            {
                return 2;
            }
            bool number = arg.GetType().IsPrimitive && !(arg is bool) && !(arg is char);
            return number && parameter.IsPrimitive && parameter != typeof(bool) && parameter != typeof(char) ? 1 : 0;
        }

        internal static object Invoke(MethodBase method, object target, object[] args)
        {
            try
            {
                return method is ConstructorInfo ctor ? ctor.Invoke(args) : method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // The called method's own exception is rethrown as it is, where Unity wraps a Java
                // exception in AndroidJavaException.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static T Result<T>(object result)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)(result == null || result is AndroidJavaObject ? result : new AndroidJavaObject(result));
            }
            if (result == null || result is T)
            {
                return (T)result;
            }
            return (T)System.Convert.ChangeType(result, typeof(T));
        }

        private object CallOn(bool isStatic, string methodName, object[] args)
        {
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            args = Unwrap(args);
            return Invoke(Pick(m_Type.GetMethods(flags), methodName, args), isStatic ? null : m_Object, args);
        }

        public void Call(string methodName, params object[] args)
        {
            CallOn(false, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Result<T>(CallOn(false, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            CallOn(true, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Result<T>(CallOn(true, methodName, args));
        }

        private object GetOn(bool isStatic, string fieldName)
        {
            BindingFlags flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            object target = isStatic ? null : m_Object;
            FieldInfo field = m_Type.GetField(fieldName, flags);
            // When there is no field of that name, a property of that name is read; Unity's bridge
            // reads only Java fields.
            return field != null ? field.GetValue(target) : m_Type.GetProperty(fieldName, flags).GetValue(target);
        }

        public T Get<T>(string fieldName)
        {
            return Result<T>(GetOn(false, fieldName));
        }

        public T GetStatic<T>(string fieldName)
        {
            return Result<T>(GetOn(true, fieldName));
        }

        public System.IntPtr GetRawObject()
        {
            // Unity gives a JNI reference to the Java object here; this stub gives a new GCHandle
            // of the managed object on each call.
            return GCHandle.ToIntPtr(GCHandle.Alloc(m_Object));
        }

        public System.IntPtr GetRawClass()
        {
            return GCHandle.ToIntPtr(GCHandle.Alloc(m_Type));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public class AndroidJavaProxy
    {
        public readonly string javaInterface;

        public AndroidJavaProxy(string javaInterface)
        {
            this.javaInterface = javaInterface;
        }

        // The Java side calls this (on the engine thread) with its raw objects; they reach the
        // proxy's public method of that name wrapped as AndroidJavaObject.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            object[] wrapped = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                object a = args[i];
                bool plain = a == null || a is string || a.GetType().IsPrimitive || a is AndroidJavaObject || a is AndroidJavaProxy;
                wrapped[i] = plain ? a : new AndroidJavaObject(a);
            }
            MethodBase method = AndroidJavaObject.Pick(GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance), methodName, wrapped);
            object result = AndroidJavaObject.Invoke(method, this, wrapped);
            return result == null ? null : new AndroidJavaObject(result);
        }
    }

    // Method IDs and raw objects are GCHandles of the MethodInfo and of the Java-side object.
    public static class AndroidJNI
    {
        public static System.IntPtr GetMethodID(System.IntPtr clazz, string name, string sig)
        {
            System.Type type = (System.Type)GCHandle.FromIntPtr(clazz).Target;
            // The sig argument is ignored and the first public method with that name is taken,
            // where JNI's GetMethodID picks the method whose signature matches.
            MethodInfo method = System.Array.Find(type.GetMethods(), m => m.Name == name);
            return GCHandle.ToIntPtr(GCHandle.Alloc(method));
        }

        public static void CallVoidMethod(System.IntPtr obj, System.IntPtr methodID, jvalue[] args)
        {
            MethodInfo method = (MethodInfo)GCHandle.FromIntPtr(methodID).Target;
            object[] values = System.Array.ConvertAll(args, a => (object)a.l);
            AndroidJavaObject.Invoke(method, GCHandle.FromIntPtr(obj).Target, values);
        }
    }
}
