using UnityEngine;

using System;

using PELDETEC.Saving;

namespace PELDETEC.History
{
    [Serializable]
    public class HistoryEntry : ISerializationCallbackReceiver
    {
        public string m_Title, m_Text;
        public Texture m_Icon;
        public ISelectable m_Selected;
        [SerializeField]
        private string m_SelectableID;
        [SerializeField]
        public string m_IconID;

        /// <summary>
        /// Building an entry records it at once through HistoryController.AddEntry, so no separate
        /// add call is needed.
        /// </summary>
        public HistoryEntry(string title, string text, Texture icon = null, ISelectable selected = null)
        {
            m_Title = title;
            m_Text = text;
            m_Icon = icon;
            m_Selected = selected;

            HistoryController.AddEntry(this);
        }
        /// <summary>
        /// Only the GUID of the selectable is saved, as a string since the engine serializes no
        /// Guid. The object reference itself is rebuilt from that GUID on load.
        /// </summary>
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            if (m_Selected != null)
            {
                m_SelectableID = m_Selected.guid.ToString();
            }
            else
            {
                m_SelectableID = Guid.Empty.ToString();
            }
        }

        /// <summary>
        /// If the referenced savable can't be resolved, m_Selected is whatever GUIDToSavable
        /// returns for that GUID.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            Guid id;
            m_Selected = Guid.TryParse(m_SelectableID, out id) ? (ISelectable)SaveController.GUIDToSavable(id) : null;
        }
    }
}
