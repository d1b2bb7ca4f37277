/*
 * Event effect that adds m_AddMoney to the player's money; negative values spend.
 */
using UnityEngine;

namespace PELDETEC
{
    public class MoneyCastableEvent : CastableEvent
    {
        public int m_AddMoney;

        public override void Cast(ISelectable selectable)
        {
            MoneySystem.Add(m_AddMoney);
        }
    }
}
