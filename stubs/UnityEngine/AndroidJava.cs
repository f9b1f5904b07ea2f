/*
 * Stand-in for the Unity engine's Java bridge (AndroidJavaObject, AndroidJavaClass,
 * AndroidJavaRunnable). A Java class name is looked up as the C# class of that full name in this
 * assembly, the Java side's stand-in; calls and fields reach its members by name. An unknown
 * class throws, as the engine does for a class it cannot find.
 */
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly Type m_Class;
        readonly object m_Object;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_Class = FindClass(className);
            m_Object = Activator.CreateInstance(m_Class, Unwrap(args));
        }

        internal AndroidJavaObject(Type javaClass, object javaObject)
        {
            m_Class = javaClass;
            m_Object = javaObject;
        }

        internal static Type FindClass(string className)
        {
            var found = typeof(AndroidJavaObject).Assembly.GetType(className);
            if (found == null)
            {
                // Unity throws AndroidJavaException here rather than a plain Exception.
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            }
            return found;
        }

        static object[] Unwrap(object[] args)
        {
            return args.Select(arg => arg is AndroidJavaObject ? ((AndroidJavaObject)arg).m_Object : arg).ToArray();
        }

        static T Wrap<T>(object value)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return value == null ? default(T) : (T)(object)new AndroidJavaObject(value.GetType(), value);
            }
            return (T)value;
        }

        object Invoke(bool isStatic, string methodName, object[] args)
        {
            var flags = BindingFlags.Public | (isStatic ? BindingFlags.Static : BindingFlags.Instance);
            // Chooses the first public method with this name and argument count, whatever the
            // argument types; Unity's bridge matches a Java signature built from the arguments'
            // types.
            var method = m_Class.GetMethods(flags).FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            if (method == null)
            {
                throw new Exception("java.lang.NoSuchMethodError: " + methodName);
            }
            return method.Invoke(isStatic ? null : m_Object, Unwrap(args));
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(false, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(false, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Invoke(true, methodName, args);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(true, methodName, args));
        }

        public T Get<T>(string fieldName)
        {
            return Wrap<T>(m_Class.GetField(fieldName).GetValue(m_Object));
        }

        public void Set<T>(string fieldName, T val)
        {
            m_Class.GetField(fieldName).SetValue(m_Object, val);
        }

        public T GetStatic<T>(string fieldName)
        {
            return Wrap<T>(m_Class.GetField(fieldName).GetValue(null));
        }

        /// <summary>
        /// Empty in this stub; in Unity, Dispose releases the reference to the Java object.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(FindClass(className), null)
        {
        }
    }
}
