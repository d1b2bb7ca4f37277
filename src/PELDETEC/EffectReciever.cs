/*
 * Decides whether a room meets one effect requirement and turns the result into income.
 * RecieveEffect counts cells around a room's coordinates where m_Effect's CheckEffect reports the
 * effect and compares that count with m_Amount. It writes the outcome into a caller-held
 * fullfilled flag, which stays true for the rest of a pass marked by one update token. UpdateCache
 * copies that flag into a nullable cache, inverted when m_WantedValue is false, and Valid,
 * ModifyIncome and ValidateIncome read that cache. Must requirements make income all or nothing;
 * Optional ones add m_ExtraIncome.
 */
using System;
using UnityEngine;

namespace PELDETEC
{
    [Serializable]
    public class EffectReciever
    {
        public enum CheckMethod { Point, FlatRadial, Above }
        public enum CheckType { Min, Max, Only, Exactly }

        public enum RequirementState { Must, Optional }

        public Effect m_Effect;
        /// <summary>
        /// When false, the cache holds the inverse of the check, so the requirement counts as met
        /// when the count check fails.
        /// </summary>
        public bool m_WantedValue = true;

        public RequirementState m_RequirementState = RequirementState.Must;

        public int m_ExtraIncome = 0;

        public CheckMethod m_CheckMethod = CheckMethod.Point;
        /// <summary>
        /// Reach of the FlatRadial and Above checks; Point ignores it.
        /// </summary>
        public int m_Radius;

        public CheckType m_CheckType = CheckType.Min;
        public int m_Amount = 1;

        #region Checking methods
        /// <summary>
        /// The cache is true when fullfilled matches m_WantedValue. A null cache means no result is
        /// stored yet, and Valid fills it on demand.
        /// </summary>
        public void UpdateCache(ref bool? cache, ref bool fullfilled)
        {
            cache = m_WantedValue ? fullfilled : !fullfilled;
        }

        public void RecieveEffect(Vector3Int roomCoords, RoomArray roomArray, IntArray effectArray, int updateToken, ref int lastUpdateToken, ref bool fullfilled)
        {
            // A new token marks a new pass, so the result left from the previous pass is dropped
            // before counting.
            if(lastUpdateToken != updateToken)
            {
                fullfilled = false;
                lastUpdateToken = updateToken;
            }

            // Within one pass, the first call that succeeds settles the result, and later calls
            // with the same token return without counting.
            if (fullfilled) { return; }
            
            int amountGood = 0;
            int amountFound = 0;
            switch (m_CheckMethod)
            {
                // A square of side 2r+1 on the room's floor, trimmed to cells whose distance,
                // rounded up, is at most m_Radius. With radius 1 the diagonals lie sqrt 2 away and
                // round up to 2, so they drop out and 5 cells remain.
                case CheckMethod.FlatRadial:
                    for (int x = -m_Radius; x <= m_Radius; x++)
                    {
                        for (int z = -m_Radius; z <= m_Radius; z++)
                        {
                            if (Mathf.CeilToInt(Vector3Int.Distance(roomCoords, roomCoords + new Vector3Int(x, 0, z))) <= m_Radius)
                            {
                                bool isGoodEffect = false;
                                // amountFound counts cells where CheckEffect returns true;
                                // amountGood counts those for which it also set isGoodEffect.
                                if (m_Effect.CheckEffect(roomCoords + new Vector3Int(x, 0, z), roomArray, effectArray, ref isGoodEffect))
                                {
                                    amountGood += isGoodEffect ? 1 : 0;
                                    amountFound++;
                                }
                            }
                        }
                    }
                    break;
                case CheckMethod.Above:
                    // Checks the room's own cell and m_Radius cells above it, radius + 1 cells in
                    // all.
                    for (int i = 0; i <= m_Radius; i++)
                    {
                        bool isGoodEffect = false;
                        if (m_Effect.CheckEffect(roomCoords + new Vector3Int(0, i, 0), roomArray, effectArray, ref isGoodEffect))
                        {
                            amountGood += isGoodEffect ? 1 : 0;
                            amountFound++;
                        }
                    }
                    break;
                case CheckMethod.Point:
                    {
                        bool isGoodEffect = false;
                        if (m_Effect.CheckEffect(roomCoords, roomArray, effectArray, ref isGoodEffect))
                        {
                            amountGood += isGoodEffect ? 1 : 0;
                            amountFound++;
                        }
                    }
                    break;
            }

            switch (m_CheckType)
            {
                case CheckType.Exactly:
                    fullfilled = amountFound == m_Amount;
                    break;
                case CheckType.Max:
                    // Finding zero cells also passes Max.
                    fullfilled = amountFound <= m_Amount;
                    break;
                case CheckType.Min:
                    fullfilled = amountFound >= m_Amount;
                    break;
                case CheckType.Only:
                    // At least one cell must be found, and every found cell must be good.
                    fullfilled = amountFound > 0 && amountGood == amountFound;
                    break;
            }
        }
        #endregion

        #region Income management
        public int ModifyIncome(int income, ref bool? fullfilledCache)
        {
            if (m_RequirementState == RequirementState.Optional)
            {
                // Value needs the cache to hold a result. An Optional requirement adds
                // m_ExtraIncome only when its cache is true.
                income += (fullfilledCache.Value ? 1 : 0) * m_ExtraIncome;
            }
            return income;
        }

        public int ValidateIncome(int income, ref bool? fullfilledCache)
        {
            if (m_RequirementState == RequirementState.Must)
            {
                // A Must requirement zeroes the income unless its cache holds true; a null cache
                // counts as unmet here.
                return (fullfilledCache != null && fullfilledCache.Value) ? income : 0;
            }
            return income;
        }
        #endregion

        public bool Valid(ref bool? fullfilledCache, ref bool fullfilled)
        {
            if (m_RequirementState == RequirementState.Must)
            {
                // Fills an empty cache from the current fullfilled flag before reading it.
                if (fullfilledCache == null)
                {
                    UpdateCache(ref fullfilledCache, ref fullfilled);
                }
                return fullfilledCache.Value;
            }
            // Optional requirements never block validity.
            return true;
        }
    }
}
