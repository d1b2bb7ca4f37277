// Stand-in for the Unity engine: game objects, components, behaviours and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components) AddComponent(type);
        }

        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            if (withTransform) AttachNew(typeof(Transform));
        }

        public Transform transform { get { return (Transform)m_Components[0]; } }
        public bool activeInHierarchy
        {
            get { return m_ActiveSelf && !m_Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal Component AttachNew(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = this;
            if (type == typeof(RectTransform) && m_Components.Count > 0)
            {
                // A RectTransform replaces the plain Transform in place, keeping pose and hierarchy.
                Transform old = transform;
                ((Transform)component).TakeOver(old);
                m_Components[0] = component;
                old.Forget();
            }
            else m_Components.Add(component);
            if (component is MonoBehaviour mb) MonoBehaviour.s_Behaviours.Add(mb);
            return component;
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(require.m_Type) == null) AddComponent(require.m_Type);
            }
            if (type == typeof(RectTransform) && transform is RectTransform) return transform;
            Component component = AttachNew(type);
            if (component is MonoBehaviour mb && activeInHierarchy) mb.Wake();
            return component;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return m_Components.OfType<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, found, includeInactive);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> found, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.m_Components.OfType<T>());
            foreach (Transform child in go.transform.m_Children) Collect(child.gameObject, found, includeInactive);
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (!was && activeInHierarchy) Activate(this);
            else if (was && !activeInHierarchy)
            {
                // On deactivation this stub only stops the coroutines; Unity also sends OnDisable
                // to each enabled behaviour, which this stub never does.
                foreach (MonoBehaviour mb in GetComponentsInChildren<MonoBehaviour>(true)) mb.StopAllCoroutines();
            }
        }

        /// <summary>Awake and OnEnable for every behaviour of the now active hierarchy, object by object.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour mb in go.m_Components.OfType<MonoBehaviour>().ToArray()) mb.Wake();
            foreach (Transform child in go.transform.m_Children.ToArray()) Activate(child.gameObject);
        }

        /// <summary>The first active object with this name.</summary>
        public static GameObject Find(string name)
        {
            // Only whole names are compared, so a path such as "Parent/Child" matches only an
            // object with exactly that name. Unity treats a name containing a slash as a path
            // through the hierarchy.
            return s_Objects.OfType<GameObject>().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return Alive().m_GameObject; } }
        public Transform transform { get { return Alive().m_GameObject == null ? null : m_GameObject.transform; } }

        /// <summary>As in Unity, a destroyed component throws when its object or transform is asked for.</summary>
        Component Alive()
        {
            if (m_Destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
            return this;
        }
        public override string name
        {
            get { return m_GameObject == null ? base.name : m_GameObject.name; }
            set { if (m_GameObject == null) base.name = value; else m_GameObject.name = value; }
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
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
                // Only turning a behaviour on sends a message. Setting enabled to false sends no
                // OnDisable, unlike Unity.
                if (value && this is MonoBehaviour mb && mb.m_Awake && isActiveAndEnabled) MonoBehaviour.SendMessage(mb, "OnEnable");
            }
        }

        public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public sealed class Coroutine
    {
        internal IEnumerator m_Routine;
        internal int m_StartFrame;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        internal bool m_Awake;
        internal bool m_Started;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        /// <summary>The most derived method of that name on the class or its bases, private ones too.</summary>
        static MethodInfo FindMessage(Type type, string message)
        {
            MethodInfo method;
            if (s_Messages.TryGetValue((type, message), out method)) return method;
            for (Type t = type; method == null && t != null && t != typeof(object); t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            }
            return s_Messages[(type, message)] = method;
        }

        /// <summary>Calls the message if the object has it; an exception is printed and the caller goes on.</summary>
        internal static void SendMessage(object target, string message)
        {
            MethodInfo method = FindMessage(target.GetType(), message);
            if (method == null) return;
            try { method.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal void Wake()
        {
            if (!m_Awake)
            {
                m_Awake = true;
                SendMessage(this, "Awake");
            }
            if (enabled && !m_Destroyed) SendMessage(this, "OnEnable");
        }

        /// <summary>Runs the coroutine at once up to its first yield; it resumes once a frame after that.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { m_Routine = routine, m_StartFrame = Time.frameCount };
            m_Coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine) { m_Coroutines.Remove(coroutine); }

        public void StopAllCoroutines() { m_Coroutines.Clear(); }

        internal void Step(Coroutine coroutine)
        {
            bool more = false;
            try { more = coroutine.m_Routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); }
            if (!more) m_Coroutines.Remove(coroutine);
        }

        internal void StepCoroutines()
        {
            foreach (Coroutine coroutine in m_Coroutines.ToArray())
            {
                // The value a routine yields is ignored. Each live coroutine advances one step per
                // frame once its start frame has passed, so a yielded wait instruction or a nested
                // coroutine does not delay it as it would in Unity.
                if (coroutine.m_StartFrame < Time.frameCount && m_Coroutines.Contains(coroutine)) Step(coroutine);
            }
        }
    }
}
