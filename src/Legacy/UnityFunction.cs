/*
 * Wraps a parameterless delegate returning T so that it survives Unity serialization. Before
 * serializing, the delegate's target object and method name are stored. After deserializing, a
 * delegate is rebuilt from them by name. Evaluate calls the delegate, or returns
 * Activator.CreateInstance<T>() when none is set.
 */
using UnityEngine;

namespace Legacy
{
    public abstract class UnityFunctionBase
    {
        [SerializeField]
        public string m_Method;
        [SerializeField]
        public Object m_Target;
        [SerializeField]
        public System.Type m_Type;
    }

    [System.Serializable]
    public class UnityFunction<T> : UnityFunctionBase, ISerializationCallbackReceiver
    {
        public delegate T GetValue();
        public GetValue m_GetValue;

        public UnityFunction()
        {
            m_Type = typeof(T);
        }

        public void OnBeforeSerialize()
        {
            m_Type = typeof(T);

            if(m_GetValue != null)
            {
                m_Target = (Object)m_GetValue.Target;
                m_Method = m_GetValue.Method.Name;
            }
        }

        public void OnAfterDeserialize()
        {
            m_Type = typeof(T);
            if(m_Target != null && !string.IsNullOrEmpty(m_Method))
            {
                // CreateDelegate looks the method up by name on the target's type and needs a
                // signature matching GetValue.
                m_GetValue = System.Delegate.CreateDelegate(typeof(GetValue), m_Target, m_Method) as GetValue;
            }
        }

        public T Evaluate()
        {
            if(m_GetValue != null)
            {
                return m_GetValue();
            }

            return System.Activator.CreateInstance<T>();
        }

    }

}
