/*
 * Keeps one integer counter per tenant Kind; the constructor adds every enum value at zero, so the
 * indexer never misses a defined kind. The game controller raises the counters each month and
 * passes the object to each room's RentRoom. PopDemand is the consuming path: it checks first and
 * only then takes one unit.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Legacy
{
    public class Demand
    {
        public enum Kind { Student, Single, Family}
        public Dictionary<Kind, int> m_Demands;

        public Demand()
        {
            m_Demands = new Dictionary<Kind, int>();

            // generate new values for all kinds
            List<Kind> types = new List<Kind>(System.Enum.GetValues(typeof(Kind)).Cast<Kind>());
            for(int i = 0; i < types.Count; i++)
            {
                m_Demands.Add(types[i], 0);
            }
        }

        public void SetDemand(Kind kind, int amount)
        {
            m_Demands[kind] = amount;
        }

        public void AddDemand(Kind kind, int amount)
        {
            // Add and Sub both route through SetDemand, so no floor is applied; SubDemand can take
            // a count below zero.
            SetDemand(kind, m_Demands[kind] + amount);
        }

        public void SubDemand(Kind kind, int amount)
        {
            SetDemand(kind, m_Demands[kind] - amount);
        }

        public bool PeekDemand(Kind kind)
        {
            if (m_Demands[kind] > 0)
                return true;

            return false;
        }

        public bool PopDemand(Kind kind)
        {
            // Takes exactly one unit and only when the count is above zero, so a count of 0 or
            // below stays unchanged and the call returns false.
            if (PeekDemand(kind))
            {
                SubDemand(kind, 1);
                return true;
            }

            return false;
        }

        public int GetDemand(Kind kind)
        {
            return m_Demands[kind];
        }
    }
}
