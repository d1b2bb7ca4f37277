/*
 * Registers the listed user events with their triggers at start and keeps the GUIDs of events that
 * have finished, which EventRegistered checks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC
{
    public class UserEventController : MonoBehaviour
    {
        public static UserEventController MAIN;
        public UserEvent[] m_ListenToEvents;
        /// <summary>
        /// Filled by UserEvent.Finish; a GUID is added again if the same event finishes twice.
        /// </summary>
        private List<Guid> m_RegisteredEvents = new List<Guid>();

        void Awake()
        {
            MAIN = this;
        }
        void Start()
        {
            for (int i = 0; i < m_ListenToEvents.Length; i++)
            {
                m_ListenToEvents[i].RegisterEvent();
            }
        }

        public static bool EventRegistered(UserEvent userEvent)
        {
            return MAIN.m_RegisteredEvents.Contains(userEvent.guid);
        }

        public static void RegisterEvent(UserEvent userEvent)
        {
            MAIN.m_RegisteredEvents.Add(userEvent.guid);
        }
    }
}
