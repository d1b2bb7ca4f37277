// Stand-in for the Unity engine: the base of every engine object, cloning and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextID;
        internal static readonly List<Object> s_Objects = new List<Object>();
        internal static readonly Dictionary<int, Object> s_ByID = new Dictionary<int, Object>();
        internal static readonly List<Object> s_ToDestroy = new List<Object>();

        int m_InstanceID;
        internal bool m_Destroyed;
        string m_Name = "";

        /// <summary>
        /// A class of the game's own that derives from Object itself has no engine side, as in
        /// Unity: it gets no instance ID, so JSON writes it as a reference to nothing.
        /// </summary>
        public Object()
        {
            if (GetType().Assembly == typeof(Object).Assembly || this is Component || this is ScriptableObject) Register();
        }

        void Register()
        {
            m_InstanceID = ++s_NextID;
            s_Objects.Add(this);
            s_ByID[m_InstanceID] = this;
        }

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public int GetInstanceID() { return m_InstanceID; }

        internal static Object FromInstanceID(int id)
        {
            Object o;
            return s_ByID.TryGetValue(id, out o) && !o.m_Destroyed ? o : null;
        }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return m_InstanceID; }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj) && !s_ToDestroy.Contains(obj)) s_ToDestroy.Add(obj);
        }

        internal static void DestroyPending()
        {
            while (s_ToDestroy.Count > 0)
            {
                Object o = s_ToDestroy[0];
                s_ToDestroy.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.gameObject);
                go.transform.SetParentInternal(null);
                foreach (Component component in go.m_Components) component.Forget();
            }
            else if (o is Component c && c.m_GameObject != null && !(c is Transform)) c.m_GameObject.m_Components.Remove(c);
            o.Forget();
        }

        internal void Forget()
        {
            // Only OnDestroy is sent here and in DestroyAll. Unity first sends OnDisable to a
            // behaviour that is enabled and active when it is destroyed, and this stub never does.
            if (this is MonoBehaviour awake && awake.m_Awake && !m_Destroyed) MonoBehaviour.SendMessage(awake, "OnDestroy");
            m_Destroyed = true;
            s_Objects.Remove(this);
            s_ByID.Remove(m_InstanceID);
            if (this is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                MonoBehaviour.s_Behaviours.Remove(mb);
            }
        }

        internal static void DestroyAll()
        {
            foreach (MonoBehaviour mb in MonoBehaviour.s_Behaviours.ToArray()) if (mb.m_Awake) MonoBehaviour.SendMessage(mb, "OnDestroy");
            foreach (Object o in s_Objects.ToArray()) o.m_Destroyed = true;
            s_Objects.Clear();
            s_ByID.Clear();
            s_ToDestroy.Clear();
            MonoBehaviour.s_Behaviours.Clear();
        }

        /// <summary>Live objects of T; components only while their object is active in the hierarchy.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return s_Objects.OfType<T>().Where(o => !o.m_Destroyed &&
                (!(o is Component c) || (c.m_GameObject != null && c.m_GameObject.activeInHierarchy)) &&
                (!(o is GameObject g) || g.activeInHierarchy)).ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, false, default(Vector3), default(Quaternion)); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, true, position, rotation);
        }

        /// <summary>
        /// Clones a GameObject with its children and components (or the GameObject of a component).
        /// Fields of the clones that point into the cloned hierarchy point at the clones, and
        /// UnityEvent listeners on cloned objects call the clones.
        /// </summary>
        static T Instantiate<T>(T original, bool place, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original is Component oc ? oc.gameObject : original as GameObject;
            if (source == null)
            {
                Object copy = (Object)Cloning.NewInstance(original.GetType());
                Cloning.CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                MonoBehaviour.SendMessage(copy, "Awake");
                MonoBehaviour.SendMessage(copy, "OnEnable");
                return (T)copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component) Cloning.CopyFields(pair.Key, pair.Value, map);
            if (place)
            {
                clone.transform.position = position;
                clone.transform.rotation = rotation;
            }
            if (clone.activeInHierarchy) GameObject.Activate(clone);
            return (T)map[original];
        }

        static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name, false);
            clone.m_ActiveSelf = source.m_ActiveSelf;
            map[source] = clone;
            foreach (Component c in source.m_Components)
            {
                Component copy = clone.AttachNew(c.GetType());
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_Children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParentInternal(clone.transform);
            }
            return clone;
        }
    }

    /// <summary>Copies the fields Unity would serialize, deep, with references remapped.</summary>
    internal static class Cloning
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (s_Fields.TryGetValue(type, out fields)) return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
                }
            }
            return s_Fields[type] = list.ToArray();
        }

        internal static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return RuntimeHelpers.GetUninitializedObject(type);
            return Activator.CreateInstance(type, true);
        }

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(source.GetType()))
                f.SetValue(target, CloneValue(f.GetValue(source), map, 0));
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object c) ? c : o;
                case string _: return value;
                case UnityEvent e: return e.Retarget(map);
                case Delegate _: return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                    return array;
                // Any generic list type is rebuilt element by element. Unity serializes List<T>
                // but no other generic collection.
                case IList list when value.GetType().IsGenericType:
                    IList copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(CloneValue(item, map, depth + 1));
                    return copy;
            }
            Type type = value.GetType();
            // Dictionaries here, delegates above and instances of classes without the Serializable
            // attribute below all go to the clone as the same shared object. Unity does not
            // serialize these, so a Unity clone keeps what its own field initializers gave it
            // instead of sharing the source's.
            if (type.IsPrimitive || type.IsEnum || depth > 10 || value is IDictionary) return value;
            if (!type.IsValueType && !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            object clone = type.IsValueType ? value : NewInstance(type);
            if (type.IsValueType) clone = RuntimeHelpers.GetObjectValue(value);
            foreach (FieldInfo f in SerializedFields(type)) f.SetValue(clone, CloneValue(f.GetValue(value), map, depth + 1));
            return clone;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            so.name = "";
            MonoBehaviour.SendMessage(so, "Awake");
            MonoBehaviour.SendMessage(so, "OnEnable");
            return so;
        }
    }
}
