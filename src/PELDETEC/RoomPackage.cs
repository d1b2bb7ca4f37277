/*
 * Editor-created asset that groups room templates into one set.
 */
namespace PELDETEC
{
    using PELDETEC.Collections;
    using UnityEngine;

    [CreateAssetMenu]
    public class RoomPackage : ScriptableObject
    {
        public RoomTemplate[] m_RoomTemplates;
    }
}
