/*
 * Tracks the player's money and monthly balance. Whenever the grid changes, the balance is
 * recomputed as the sum of all room incomes. At every month change it is added to the money, and
 * each change is announced with both current values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC
{
    public class MoneySystem : MonoBehaviour
    {
        public static MoneySystem MAIN;
        public int m_Money = 100;
        public int m_Balance = 0;
        public int[] m_FinancialInjections = new int[]{50,100,150};
        private int m_NextFinancialInjections;

        void Awake()
        {
            MAIN = this;
            GridEvents.MonthChanged += MonthEnd;
            GridEvents.GridUpdated += UpdateBalance;
        }

        void OnDestroy()
        {
            GridEvents.MonthChanged -= MonthEnd;
            GridEvents.GridUpdated -= UpdateBalance;
        }

        void Start()
        {
            GridEvents.CurrencyChanged.Invoke(MAIN, new CurrencyArgs(MAIN.m_Money, MAIN.m_Balance));
        }

        /// <summary>
        /// A negative balance lowers the money by that amount.
        /// </summary>
        private void MonthEnd(object sender, DateArgs args)
        {
            Add(m_Balance);
        }

        private void UpdateBalance(object sender, EventArgs args)
        {
            int balance = 0;
            List<Room> rooms = RoomGrid.MAIN.GetRooms();

            foreach(Room room in rooms)
            {
                balance += room.GetIncome();
            }
            m_Balance = balance;

            GridEvents.CurrencyChanged.Invoke(MAIN, new CurrencyArgs(MAIN.m_Money, MAIN.m_Balance));
        }

        /// <summary>
        /// Inclusive: with 100 money, Has(100) is true and Has(101) is false.
        /// </summary>
        public static bool Has( int money )
        {
            return MAIN.m_Money >= money;
        }

        /// <summary>
        /// Spending passes a negative amount, as RoomPlacement does after checking Has.
        /// </summary>
        public static void Add( int money )
        {
            MAIN.m_Money += money;
            GridEvents.CurrencyChanged.Invoke(MAIN, new CurrencyArgs(MAIN.m_Money, MAIN.m_Balance));
        }
    }
}
