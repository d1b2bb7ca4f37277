/*
 * Advances an in-game calendar from frame time scaled by the speed mode. It raises day, month and
 * year events as the date moves, and offers static helpers for month lengths and weekday names.
 */
using UnityEngine;

namespace PELDETEC
{
    public class TimeSystem : MonoBehaviour
    {
        public static TimeSystem MAIN;
        /// <summary>
        /// The numeric value is the multiplier on elapsed time; Pause at 0 stops the calendar.
        /// </summary>
        public enum SpeedMode
        {
            Pause = 0,
            Play = 1,
            x2 = 2,
            x3 = 3,
            x4 = 4,
            x5 = 5,
            x6 = 6,
            x7 = 7,
            x8 = 8,
        }
        public SpeedMode m_SpeedMode = SpeedMode.Play;
        /// <summary>
        /// Real seconds one month takes at Play speed.
        /// </summary>
        public float m_SecondsPerMonth = 20;
        private float m_MonthProcess;
        private int m_Year = 2028;
        /// <summary>
        /// Day last announced; DayChanged fires only when the computed day differs from it.
        /// </summary>
        private int m_LastDay;
        private int m_Day;
        private int m_Month;

        void Awake()
        {
            MAIN = this;
        }

        void Start()
        {
            GridEvents.SpeedModeChanged.Invoke(this, new SpeedModeArgs(m_SpeedMode));
        }

        void Update()
        {
            // E.g. at x2, a 0.05 s frame adds 0.1 to the month's progress.
            m_MonthProcess += Time.deltaTime * (int)m_SpeedMode;
            if (m_MonthProcess >= m_SecondsPerMonth)
            {
                m_Month += 1;
                // Leftover time past the month boundary is thrown away rather than carried over to
                // the next month, which starts on day 0.
                m_MonthProcess = 0;
                m_Day = 0;

                // Months are numbered 0 to 11, so the year rolls over at 12, before the month change
                // is told.
                if (m_Month >= 12)
                {
                    m_Year += 1;
                    m_Month = 0;

                    GridEvents.YearChanged?.Invoke(this, new DateArgs(m_Day, m_Month, m_Year));
                }

                GridEvents.MonthChanged.Invoke(this, new DateArgs(m_Day, m_Month, m_Year));
            }
            // Day comes from progress through the month, in the range 0 to length - 1; e.g. 10 of
            // 20 seconds into a 31-day month gives floor(15.5) = 15.
            m_Day = Mathf.FloorToInt(Mathf.Lerp(0, GetMonthLength(m_Month, m_Year), Mathf.InverseLerp(0, m_SecondsPerMonth, m_MonthProcess)));

            if(m_LastDay != m_Day)
            {
                m_LastDay = m_Day;

                GridEvents.DayChanged.Invoke(this, new DateArgs(m_Day, m_Month, m_Year));
            }
        }

        /// <summary>
        /// Months are 0-based. February has 29 days in any year divisible by 4, e.g. 2028, else 28,
        /// and unknown months get 30.
        /// </summary>
        public static int GetMonthLength(int month, int year)
        {
            switch (month)
            {
                case 0:
                    return 31;
                case 1:
                    return (year % 4f > float.Epsilon) ? 28 : 29;
                case 2:
                    return 31;
                case 3:
                    return 30;
                case 4:
                    return 31;
                case 5:
                    return 30;
                case 6:
                    return 31;
                case 7:
                    return 31;
                case 8:
                    return 30;
                case 9:
                    return 31;
                case 10:
                    return 30;
                case 11:
                    return 31;
                default:
                    return 30;
            }
        }

        public static int GetWeekDay(int day, int month, int year)
        {
            //https://de.wikipedia.org/wiki/Zellersche_Kongruenz
            int yearShift = month <= 1 ? 1 : 0;
            int adjustedYear = year - yearShift;
            // Splits the year as text into century j and year-of-century k, so a four-digit year
            // is expected; e.g. 2028 gives j 20 and k 28.
            int k = int.Parse((adjustedYear+string.Empty).Substring(2, 2));
            int j = int.Parse((adjustedYear+string.Empty).Substring(0, 2));
            int q = day + 1;
            int m = Essentials.MathExt.Mod(month - 2,12)+1;

            int h = Essentials.MathExt.Mod((q + Mathf.FloorToInt((26 * m - 2) / 10) + k + Mathf.FloorToInt(k / 4) + Mathf.FloorToInt(j / 4) - 2 * j), 7);

            // h counts from Sunday as 0, so subtracting 1 makes Monday 0 to match
            // ConvertToWeekDay; e.g. 1 March 2028 (day 0, month 2) gives q 1, m 1, h 3 and returns
            // 2, Wednesday.
            return (Essentials.MathExt.Mod((h - 1), 7));
        }

        public static string GetWeekDayName(int day, int month, int year, bool shortened = false)
        {
            return ConvertToWeekDay(GetWeekDay(day,month,year), shortened);
        }

        /// <summary>
        /// 0 is Monday through 6 Sunday; any other value returns "unknown".
        /// </summary>
        public static string ConvertToWeekDay(int w, bool shortened = false)
        {
            switch(w)
            {
                case 0:
                    return shortened ? "Mo" : "Monday";
                case 1:
                    return shortened ? "Tu" : "Tuesday";
                case 2:
                    return shortened ? "We" : "Wednesday";
                case 3:
                    return shortened ? "Th" : "Thursday";
                case 4:
                    return shortened ? "Fr" : "Friday";
                case 5:
                    return shortened ? "Sa" : "Saturday";
                case 6:
                    return shortened ? "Su" : "Sunday";   
            }

            return "unknown";
        }

        /// <summary>
        /// Raises SpeedModeChanged only when the mode really changes.
        /// </summary>
        public static void SetSpeedMode(SpeedMode mode)
        {
            if (MAIN.m_SpeedMode != mode)
            {
                MAIN.m_SpeedMode = mode;
                GridEvents.SpeedModeChanged.Invoke(MAIN, new SpeedModeArgs(mode));
            }
        }
    }
}
