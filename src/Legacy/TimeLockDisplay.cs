/*
 * Writes the linked TimeLock's remaining months into this object's Text every frame: "∞" for a
 * negative, unlimited count, otherwise the number followed by "m".
 */
using UnityEngine;
using UnityEngine.UI;

namespace Legacy
{
    public class TimeLockDisplay : MonoBehaviour
    {
        public TimeLock m_Lock;
        Text m_Text;

        private void Start()
        {
            m_Text = GetComponent<Text>();
        }

        private void Update()
        {
            int remTime = m_Lock.RemainingTime();

            if (remTime < 0)
            {
                m_Text.text = "∞";
            } else
            {
                m_Text.text = remTime + "m";
            }
        }
    }
}
