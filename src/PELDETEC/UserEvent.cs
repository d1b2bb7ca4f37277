using System;
using UnityEngine;

namespace PELDETEC
{
    public class UserEvent : ScriptableObject
    {
        [SerializeField]
        protected Guid m_GUID;
        public CastableEvent[] m_CastableEvents = new CastableEvent[0];

        public Guid guid
        {
            get
            {
                return m_GUID;
            }
        }

        /// <summary>
        /// Gives each asset a stable GUID the first time it is enabled, so events stay the same
        /// across saves.
        /// </summary>
        private void OnEnable()
        {
            if(m_GUID == Guid.Empty)
            {
                m_GUID = Guid.NewGuid();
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
