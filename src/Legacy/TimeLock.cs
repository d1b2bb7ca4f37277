/*
 * Enables a set of behaviours and buttons while a count of months runs. Start hooks MonthEnd to
 * the controller's OnMonthEnd, and each month end lowers a positive count by one. When the count
 * is zero, everything is disabled again. Unlock re-enables everything and sets or extends the
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Legacy
{
    public class TimeLock : MonoBehaviour
    {
        public GameController m_Controller;
        public MonoBehaviour[] m_Disabled;
        public Button[] m_DisabledButtons;

        private int m_RemainingTime = 0;

        public int RemainingTime()
        {
            return m_RemainingTime;
        }

        private void Start()
        {
            m_Controller.OnMonthEnd += MonthEnd;
        }

        private void MonthEnd()
        {
            // A negative count is never decremented and never equals zero, so an unlimited lock
            // stays open.
            if (m_RemainingTime > 0)
            {
                m_RemainingTime--;
            }

            // Also runs for locks that were never unlocked, since the count starts at 0; they are
            // disabled at the first month end.
            if (m_RemainingTime == 0)
            {
                for (int i = 0; i < m_Disabled.Length; i++)
                {
                    m_Disabled[i].enabled = false;
                }
                for (int i = 0; i < m_DisabledButtons.Length; i++)
                {
                    m_DisabledButtons[i].interactable = false;
                }
            }
        }

        /// <summary>
        /// A negative time replaces the count and marks the lock as unlimited; a positive time adds
        /// to what remains of a limited lock.
        /// </summary>
        public void Unlock(int time)
        {
            if (time < 0)
            {
                m_RemainingTime = time;
            } else if (m_RemainingTime >= 0)
            {
                m_RemainingTime += time;
            }

            for (int i = 0; i < m_Disabled.Length; i++)
            {
                m_Disabled[i].enabled = true;
            }
            for (int i = 0; i < m_DisabledButtons.Length; i++)
            {
                m_DisabledButtons[i].interactable = true;
            }
        }
    }
}
