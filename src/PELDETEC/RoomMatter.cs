/*
 * Editor-created asset naming what a room is made of, with flags for supplying neighbours with air
 * and for carrying rooms built on top.
 */
namespace PELDETEC
{
    using UnityEngine;

    [CreateAssetMenu]
    public class RoomMatter : ScriptableObject
    {
        public string m_Title;
        public string m_Description;

        [Tooltip("Rooms next to this room are supplied with air")]
        public bool m_ActsAsAir;

        [Tooltip("A room can be build on top")]
        public bool m_GivesSupport = true;
    }
}
