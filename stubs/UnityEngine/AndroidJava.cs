/*
 * Stand-in for Unity's Android bridge. There is no JVM: a Java class name reaches the .NET class
 * of the same full name among the Android-side stand-ins, and methods, fields and constructors
 * are called by name. Java objects travel as AndroidJavaObject; a proxy is handed over as itself,
 * and the Java side calls it back through AndroidJavaProxy.Invoke.
 */
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        private const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;
        internal readonly object instance;
        internal readonly Type type;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = Types.Find(className);
            instance = args.Length == 0 && type.IsAbstract && type.IsSealed ? null : Activator.CreateInstance(type, Unwrap(args));
        }

        internal AndroidJavaObject(object instance, Type type)
        {
            this.instance = instance;
            this.type = type;
        }

        internal static object[] Unwrap(object[] args)
        {
            return (args ?? new object[0]).Select(a => a is AndroidJavaObject o ? o.instance : a).ToArray();
        }

        internal static object Wrap(object value, Type wanted)
        {
            if (value == null)
            {
                return null;
            }
            if (wanted == typeof(AndroidJavaObject))
            {
                return new AndroidJavaObject(value, value.GetType());
            }
            if (wanted == typeof(string) || !(value is IConvertible))
            {
                return value is string ? value : wanted == typeof(string) ? value.ToString() : value;
            }
            return Convert.ChangeType(value, wanted);
        }

        private object Invoke(string methodName, bool isStatic, object[] args)
        {
            object[] plain = Unwrap(args);
            // A method is matched by name (ignoring case) and by argument count only, and the
            // first match is taken. Unity's bridge looks a Java method up by its exact name and by
            // a signature built from the argument types.
            MethodInfo method = type.GetMethods(Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance | BindingFlags.Static))
                .FirstOrDefault(m => m.Name.Equals(methodName, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == plain.Length);
            if (method == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchMethodError: " + methodName + " in " + type.FullName);
            }
            try
            {
                return method.Invoke(method.IsStatic ? null : instance, plain);
            }
            catch (TargetInvocationException e)
            {
                throw new AndroidJavaException(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        private object Field(string fieldName, bool isStatic)
        {
            BindingFlags flags = Any | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            FieldInfo field = type.GetField(fieldName, flags);
            if (field != null)
            {
                return field.GetValue(isStatic ? null : instance);
            }
            PropertyInfo property = type.GetProperty(fieldName, flags);
            if (property == null)
            {
                throw new AndroidJavaException("java.lang.NoSuchFieldError: " + fieldName + " in " + type.FullName);
            }
            return property.GetValue(isStatic ? null : instance);
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(methodName, false, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Wrap(Invoke(methodName, false, args), typeof(ReturnType));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(methodName, true, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return (ReturnType)Wrap(Invoke(methodName, true, args), typeof(ReturnType));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return (FieldType)Wrap(Field(fieldName, true), typeof(FieldType));
        }

        /// <summary>
        /// Empty here; in Unity, Dispose frees the reference to the Java object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base((object)null, Types.Find(className))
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

        // Called by the Java side: the method of this name, with Java objects wrapped.
        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            MethodInfo method = GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                throw new AndroidJavaException("No such proxy method: " + methodName);
            }
            object[] wrapped = args.Select((a, i) => AndroidJavaObject.Wrap(a, method.GetParameters()[i].ParameterType)).ToArray();
            object result = method.Invoke(this, wrapped);
            return result == null ? null : result as AndroidJavaObject ?? new AndroidJavaObject(result, result.GetType());
        }
    }

    public static class AndroidJNI
    {
        /// <summary>
        /// Returns 0, the JNI success code, without attaching anything, since there is no JVM.
        /// </summary>
        public static int AttachCurrentThread()
        {
            return 0;
        }

        public static int DetachCurrentThread()
        {
            return 0;
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message)
        {
        }
    }
}
