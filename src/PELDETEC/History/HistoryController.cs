/*
 * Keeps the most recent history entries in a fixed-size array, newest first, and raises an event
 * for each new entry. The whole component is saved and restored as JSON through the save system.
 */
using UnityEngine;
using System;

using PELDETEC.Saving;

namespace PELDETEC.History
{
    public class HistoryController : MonoBehaviour, ISavable
    {
        public static HistoryController MAIN;
        public int m_StoredEntries = 10;
        [SerializeField]
        private HistoryEntry[] m_Entries;

        [SerializeField]
        private string m_Guid;
        /// <summary>
        /// Created on first read and kept as a string, so the component keeps one GUID across
        /// saves.
        /// </summary>
        public Guid guid
        {
            get
            {
                if (string.IsNullOrEmpty(m_Guid))
                {
                    m_Guid = Guid.NewGuid().ToString();
                }
                return new Guid(m_Guid);
            }
        }
        public int prio
            { get { return 0; } }

        public string OnSave()
        {
            return JsonUtility.ToJson(this);
        }

        public void OnLoad(string info)
        {
            // The engine makes no new component from JSON, so the entries are read back into this
            // one.
            JsonUtility.FromJsonOverwrite(info, this);
        }

        void Awake()
        {
            MAIN = this;
            // The array length is fixed here from m_StoredEntries; later changes to that field do
            // not resize it.
            m_Entries = new HistoryEntry[m_StoredEntries];
        }

        public static void AddEntry(HistoryEntry entry)
        {
            // Shifts every entry one slot back and drops the last; with 10 slots, old entry 9 is
            // overwritten by entry 8, and slot 0 then takes the new one.
            for (int i = MAIN.m_Entries.Length - 2; i >= 0; i--)
            {
                MAIN.m_Entries[i + 1] = MAIN.m_Entries[i];
            }

            MAIN.m_Entries[0] = entry;

            GridEvents.HistoryEntryAdded?.Invoke(MAIN, new HistoryEntryArgs(entry));
        }
    }
}
