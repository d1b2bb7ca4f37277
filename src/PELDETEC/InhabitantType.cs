/*
 * An asset type that holds only an icon and a colour, creatable from the asset menu.
 */
using UnityEngine;

namespace PELDETEC
{
    [CreateAssetMenu]
    public class InhabitantType : ScriptableObject
    {
        public Texture m_Icon;
        public Color m_Color;
    }
}
