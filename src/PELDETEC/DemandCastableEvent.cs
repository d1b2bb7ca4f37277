/*
 * Event effect that adds m_AddDemand to the demand of one inhabitant type, ignoring the
 * selectable.
 */
using UnityEngine;

namespace PELDETEC
{
    public class DemandCastableEvent : CastableEvent
    {
        public InhabitantType m_DemandType;
        public int m_AddDemand;

        public override void Cast( ISelectable selectable )
        {
            DemandController.AddDemand( m_DemandType, m_AddDemand );
        }
    }
}
