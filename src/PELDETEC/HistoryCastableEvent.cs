/*
 * Event effect that writes a history entry from its title, text and icon, replacing placeholder
 * keys with values passed by the caller.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC
{
    public class HistoryCastableEvent : CastableEvent
    {
        public string m_Title, m_Text;
        public Texture m_Icon;

        public override void Cast( ISelectable selectable )
        {
            Cast( null, selectable );
        }

        public override void Cast( Dictionary<string, object> values, ISelectable selectable )
        {
            string title = m_Title;
            string text = m_Text;

            if (values != null)
            {
                foreach (KeyValuePair<string, object> value in values)
                {
                    // Each key is replaced in both strings; e.g. key {1} with value 5 turns "Day
                    // {1}" into "Day 5", and a null value becomes empty.
                    text = text.Replace( value.Key, (value.Value + string.Empty) );
                    title = title.Replace( value.Key, (value.Value + string.Empty) );
                }
            }

            RegisterHistory( title, text, selectable );
        }

        private void RegisterHistory( string title, string text, ISelectable selectable )
        {
            // The entry adds itself to HistoryController in its constructor, so the new object is
            // not kept here.
            new History.HistoryEntry( title, text, m_Icon, selectable );
        }
    }
}
