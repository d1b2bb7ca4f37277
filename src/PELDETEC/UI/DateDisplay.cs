/*
 * Shows the current date as day.month.year text each time the day-changed event fires.
 */
namespace PELDETEC.UI
{
    using TMPro;
    using UnityEngine;

    public class DateDisplay : MonoBehaviour
    {
        public TextMeshProUGUI m_DateDisplay;

        private void Start()
        {
            // Subscribed in Start, so a DayChanged raised before Start is missed and the text
            // waits for the next one.
            GridEvents.DayChanged += DateChanged;
        }

        private void OnDestroy()
        {
            GridEvents.DayChanged -= DateChanged;
        }

        private void DateChanged(object sender, DateArgs args)
        {
            int d = args.day;
            int m = args.month;
            int y = args.year;

            // Day and month arrive zero-based; one is added and values below 9 get a leading zero,
            // so day 4, month 0 shows 05.01.
            string day = (d < 9 ? "0" : string.Empty) + (d + 1);
            string month = (m < 9 ? "0" : string.Empty) + (m + 1);
            string year = $"{y}";

            m_DateDisplay.text = $"{day}.{month}.{year}";
        }
    }
}
