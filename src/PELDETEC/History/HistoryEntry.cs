using UnityEngine;

using System;

using PELDETEC.Saving;

namespace PELDETEC.History
{
    [Serializable]
    public class HistoryEntry : UnityEngine.Object, ISerializationCallbackReceiver
    {
        public string m_Title, m_Text;
        public Texture m_Icon;
        public ISelectable m_Selected;
        [SerializeField]
        private Guid m_SelectableID;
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
        /// Only the GUID of the selectable is saved. The object reference itself is rebuilt from
        /// that GUID on load.
        /// </summary>
        void ISerializationCallbackReceiver.OnBeforeSerialize()
        {
            if (m_Selected != null)
            {
                m_SelectableID = m_Selected.guid;
            }
            else
            {
                m_SelectableID = Guid.Empty;
            }
        }

        /// <summary>
        /// If the referenced savable can't be resolved, m_Selected is whatever GUIDToSavable
        /// returns for that GUID.
        /// </summary>
        void ISerializationCallbackReceiver.OnAfterDeserialize()
        {
            m_Selected = (ISelectable)SaveController.GUIDToSavable(m_SelectableID);
        }
    }
}
