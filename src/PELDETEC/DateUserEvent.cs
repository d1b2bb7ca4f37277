/*
 * A date-triggered event asset. It subscribes to one of the time system's date events. When the
 * date in that event matches every field chosen in m_DateType, it runs each of its castable events
 * with the configured date. Then it finishes itself unless it is repeatable.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC
{
    [CreateAssetMenu( menuName = "Events/Date Event" )]
    public class DateUserEvent : UserEvent
    {
        [Flags]
        public enum DateType
        {
            Day = 1,
            Month = 2,
            Year = 4
        }

        public DateType m_DateType;
        public int m_Day, m_Month, m_Year;

        public bool m_Repeatable = false;

        /// <summary>
        /// Subscribes to only one event, chosen by the first flag set in the order Day, Month,
        /// Year; e.g. Day|Month listens to DayChanged, and OnDateChanged still checks both fields.
        /// </summary>
        public override void RegisterEvent()
        {
            if((m_DateType & DateType.Day) != 0)
            {
                GridEvents.DayChanged += OnDateChanged;
            }
            else if((m_DateType & DateType.Month) != 0)
            {
                GridEvents.MonthChanged += OnDateChanged;
            }
            else if ((m_DateType & DateType.Year) != 0)
            {
                GridEvents.YearChanged += OnDateChanged;
            }
        }

        /// <summary>
        /// Follows RegisterEvent's flag order, so it removes the same handler that was added.
        /// </summary>
        public override void UnregisterEvent()
        {
            if ((m_DateType & DateType.Day) != 0)
            {
                GridEvents.DayChanged -= OnDateChanged;
            }
            else if ((m_DateType & DateType.Month) != 0)
            {
                GridEvents.MonthChanged -= OnDateChanged;
            }
            else if ((m_DateType & DateType.Year) != 0)
            {
                GridEvents.YearChanged -= OnDateChanged;
            }
        }

        public void OnDateChanged(object sender, DateArgs args)
        {
            bool other = true;

            // A field is compared only when its flag is set; e.g. with Day|Month, day 5 and month
            // 2, a DayChanged carrying day 5 of month 3 does not match.
            if ((m_DateType & DateType.Day) != 0 && args.day != m_Day)
            {
                other = false;
            }

            if ((m_DateType & DateType.Month) != 0 && args.month != m_Month)
            {
                other = false;
            }

            if ((m_DateType & DateType.Year) != 0 && args.year != m_Year)
            {
                other = false;
            }

            if (other)
            {
                for (int i = 0; i < m_CastableEvents.Length; i++)
                {
                    // The keys {1}, {2} and {3} are placeholders that HistoryCastableEvent
                    // replaces in its title and text.
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    dict.Add("{1}", m_Day);
                    dict.Add("{2}", m_Month);
                    dict.Add("{3}", m_Year);
                    m_CastableEvents[i].Cast(dict, null);
                }
            }

            // Finish records the event as done and unsubscribes it, so a non-repeatable event
            // fires once.
            if(other && !m_Repeatable)
            {
                Finish();
            }
        }
    }
}
