/*
 * Sells a timed unlock: if the controller's money covers m_Price, it is deducted and each listed
 * TimeLock is unlocked for m_Time × 12 month ends. A negative m_Time makes the locks unlimited.
 */
using UnityEngine;

namespace Legacy
{
    public class RoomUnlock : MonoBehaviour
    {
        public GameController m_Controller;
        public int m_Price = 0;
        public int m_Time = 0;
        public TimeLock[] m_Locks;

        public void Unlock()
        {
            if (m_Controller.m_Money >= m_Price)
            {
                m_Controller.m_Money -= m_Price;

                for (int i = 0; i < m_Locks.Length; i++)
                {
                    m_Locks[i].Unlock((m_Time) * 12);
                }
            }
        }
    }
}
