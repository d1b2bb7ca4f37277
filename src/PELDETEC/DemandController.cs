/*
 * Keeps a running demand count per inhabitant type in the one instance that Awake stores in MAIN,
 * and raises GridEvents.DemandChanged after each change. The static methods all read and write
 * through MAIN, so they need that Awake to have run first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC
{
    public class DemandController : MonoBehaviour
    {
        public static DemandController MAIN;
        private Dictionary<InhabitantType, int> m_Demand = new Dictionary<InhabitantType, int>();

        void Awake()
        {
            MAIN = this;
        }

        public static bool HasDemand(InhabitantType type, int amount)
        {
            return GetDemand(type) >= amount;
        }

        public static void AddDemand(InhabitantType type, int amount)
        {
            MAIN.m_Demand[type] = GetDemand(type) + amount;
            // The args carry the new total and the signed step: removing 3 from a demand of 5
            // gives amount 2 and change -3.
            GridEvents.DemandChanged?.Invoke(MAIN, new DemandArgs(type, MAIN.m_Demand[type], amount));
        }

        public static void RemoveDemand(InhabitantType type, int amount)
        {
            AddDemand(type, -amount);
        }

        private static int GetDemand(InhabitantType type)
        {
            int demand;
            // A type never added reads as 0, because TryGetValue leaves the out value at its
            // default when the key is missing.
            MAIN.m_Demand.TryGetValue(type, out demand);
            return demand;
        }
    }
}
