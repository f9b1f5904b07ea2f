/*
 * Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject and components):
 * one scene of game objects whose lifecycle messages (Awake, OnEnable, Start, OnDisable,
 * OnDestroy) are called by name, as the engine does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Models one scene as GameObject.s_Scene, calling every script message by name through
    /// reflection and Component.Run. SetActive wakes parent before children (Awake once, then
    /// OnEnable) and puts children to sleep before the parent (OnDisable). Destroy kills a whole
    /// subtree, children first, giving each component OnDisable and then, if it was awoken,
    /// OnDestroy. Outside the scene, a prefab from AssetBundle never wakes, because
    /// activeInHierarchy stays false for it.
    /// </summary>
    public class Object
    {
        internal bool m_Destroyed;

        public virtual string name { get; set; }

        // Unity's bool test: false for null and for an object that has been destroyed.
        public static implicit operator bool(Object exists)
        {
            return !ReferenceEquals(exists, null) && !exists.m_Destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (!x || !y)
            {
                return !x && !y;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return other is Object && this == (Object)other;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Destruction happens inside this call, whereas Unity's Destroy waits until the end of the
        /// current frame; here the object tests false as soon as Destroy returns.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            var go = obj as GameObject;
            if (go != null)
            {
                go.DestroyTree();
                go.transform.parent = null;
                return;
            }
            var component = obj as Component;
            if (component != null)
            {
                component.gameObject.m_Components.Remove(component);
                component.Kill();
            }
            obj.m_Destroyed = true;
        }

        // One scene only: nothing is unloaded, so there is nothing to keep.
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Unity's Instantiate copies the original with all its components and accepts any Object;
        /// this stub throws for anything but a GameObject and returns a fresh object that holds
        /// only a Transform and is named with "(Clone)".
        /// </summary>
        public static Object Instantiate(Object original)
        {
            var go = original as GameObject;
            if (go == null)
            {
                throw new ArgumentException("only GameObject prefabs can be instantiated here");
            }
            return new GameObject(go.name + "(Clone)");
        }

        public static Object FindObjectOfType(Type type)
        {
            return GameObject.s_Scene.Where(go => go.activeInHierarchy)
                .SelectMany(go => go.m_Components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        internal readonly List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;
        readonly bool m_InScene;

        public GameObject(string name) : this(name, true)
        {
        }

        // A prefab (inScene false) stays out of the scene until it is instantiated.
        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_InScene = inScene;
            m_Components.Add(new Transform { m_GameObject = this });
            if (inScene)
            {
                s_Scene.Add(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)m_Components[0]; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        internal bool activeInHierarchy
        {
            get
            {
                return m_InScene && !m_Destroyed && m_ActiveSelf
                    && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Only a whole name matches here; Unity's Find also takes a path with '/' separators,
        /// which this stub compares as a plain name.
        /// </summary>
        public static GameObject Find(string name)
        {
            return s_Scene.FirstOrDefault(go => go.activeInHierarchy && go.name == name);
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.m_GameObject = this;
            var newTransform = component as Transform;
            if (newTransform != null)
            {
                // A RectTransform takes the place of the plain Transform, children and parent included.
                var old = transform;
                newTransform.parent = old.parent;
                old.parent = null;
                foreach (var child in old.m_Children.ToArray())
                {
                    child.parent = newTransform;
                }
                m_Components[0] = newTransform;
            }
            else
            {
                m_Components.Add(component);
            }
            if (activeInHierarchy)
            {
                component.Wake();
            }
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            return m_Components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (!was && activeInHierarchy)
            {
                WakeTree();
            }
            else if (was && !activeInHierarchy)
            {
                SleepTree();
            }
        }

        // Awake (once) and OnEnable for this object and its active children, parent first; a
        // component may deactivate an object on the way, which then stays asleep.
        void WakeTree()
        {
            foreach (var component in m_Components.ToArray())
            {
                if (activeInHierarchy)
                {
                    component.Wake();
                }
            }
            foreach (var child in transform.m_Children.ToArray())
            {
                if (child.gameObject.activeInHierarchy)
                {
                    child.gameObject.WakeTree();
                }
            }
        }

        void SleepTree()
        {
            foreach (var child in transform.m_Children.ToArray())
            {
                child.gameObject.SleepTree();
            }
            foreach (var component in m_Components.ToArray())
            {
                component.Sleep();
            }
        }

        internal void DestroyTree()
        {
            foreach (var child in transform.m_Children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (var component in m_Components.ToArray())
            {
                component.Kill();
            }
            m_Destroyed = true;
            s_Scene.Remove(this);
        }

        /// <summary>
        /// Unity also calls a receiver that has no parameters and ignores the value; here only
        /// methods with one parameter that accepts the value are found.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var component in m_Components.ToArray())
            {
                var method = component.GetType().GetMethod(methodName,
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { value.GetType() }, null);
                if (method != null)
                {
                    received = true;
                    component.Run(() => method.Invoke(component, new[] { value }));
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // Called by the frame: Start runs once, before the first frame of each live component.
        internal static void StartPending()
        {
            foreach (var go in s_Scene.ToArray())
            {
                foreach (var component in go.m_Components.ToArray())
                {
                    if (go.activeInHierarchy && component.m_Enabled && !component.m_Started)
                    {
                        component.m_Started = true;
                        component.Message("Start");
                    }
                }
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;
        internal bool m_Awoken;
        internal bool m_Enabled;
        internal bool m_Started;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return m_GameObject.transform; }
        }

        public override string name
        {
            get { return m_GameObject.name; }
            set { m_GameObject.name = value; }
        }

        public T GetComponent<T>() where T : class
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>() where T : class
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal void Wake()
        {
            if (!m_Awoken)
            {
                m_Awoken = true;
                Message("Awake");
            }
            if (!m_Enabled && m_GameObject.activeInHierarchy && !m_Destroyed)
            {
                m_Enabled = true;
                Message("OnEnable");
            }
        }

        internal void Sleep()
        {
            if (m_Enabled)
            {
                m_Enabled = false;
                Message("OnDisable");
            }
        }

        internal void Kill()
        {
            Sleep();
            if (m_Awoken)
            {
                Message("OnDestroy");
            }
            m_Destroyed = true;
        }

        internal void Message(string methodName)
        {
            var method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                Run(() => method.Invoke(this, null));
            }
        }

        // As in the engine, an exception thrown by a script is logged and the frame goes on.
        internal void Run(Action call)
        {
            try
            {
                call();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(System.Collections.IEnumerator routine)
        {
            return new Coroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.m_Done = true;
        }
    }

    public class Transform : Component
    {
        Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        public Transform parent
        {
            get { return m_Parent; }
            set
            {
                if (m_Parent != null)
                {
                    m_Parent.m_Children.Remove(this);
                }
                m_Parent = value;
                if (value != null)
                {
                    value.m_Children.Add(this);
                }
            }
        }
    }

    public class RectTransform : Transform
    {
        // The setter is for the host, which lays out the canvas in place of the engine.
        public Rect rect { get; set; }
        public Vector3 localScale { get; set; }
    }

    public class Canvas : Behaviour
    {
    }

    public class Camera : Behaviour
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class Font : Object
    {
    }

    public class TextAsset : Object
    {
        readonly string m_Text;

        // For the host, which reads the asset's file in place of the engine.
        public TextAsset(string text)
        {
            m_Text = text;
        }

        public string text
        {
            get { return m_Text; }
        }

        public byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(m_Text); }
        }
    }
}
