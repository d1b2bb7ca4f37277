using System;
using UnityEngine;

namespace PELDETEC
{
    public class UserEvent : ScriptableObject
    {
        [SerializeField]
        protected string m_GUID;
        public CastableEvent[] m_CastableEvents = new CastableEvent[0];

        public Guid guid
        {
            get
            {
                return new Guid(m_GUID);
            }
        }

        /// <summary>
        /// Gives each asset a stable GUID the first time it is enabled, so events stay the same
        /// across saves; it is kept as a string, as the engine serializes no Guid.
        /// </summary>
        private void OnEnable()
        {
            if(string.IsNullOrEmpty(m_GUID))
            {
                m_GUID = Guid.NewGuid().ToString();
            }
        }

        virtual public void RegisterEvent() { }

        virtual public void UnregisterEvent() { }

        /// <summary>
        /// Records this event as finished before unsubscribing it.
        /// </summary>
        protected void Finish()
        {
            UserEventController.RegisterEvent(this);
            UnregisterEvent();
        }
    }
}
