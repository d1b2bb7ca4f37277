using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC
{
    [CreateAssetMenu]
    public class Effect : ScriptableObject
    {
        public Texture m_Icon;

        public bool CheckEffect(Vector3Int coordinates, RoomArray roomArray, IntArray effectArray, ref bool isGoodEffect)
        {
            if (!effectArray.IsInBounds(coordinates)) return false;

            isGoodEffect = Effects.Contains(effectArray[coordinates.x, coordinates.y, coordinates.z], this);
            return isGoodEffect;
        }
    }

    /// <summary>
    /// Each effect gets its own bit in the order it is met, so a cell holds at most 32 effects.
    /// </summary>
    public static class Effects
    {
        private static List<Effect> m_Effects = new List<Effect>();

        public static int Convert(Effect effect)
        {
            if (!m_Effects.Contains(effect)) m_Effects.Add(effect);
            return 1 << m_Effects.IndexOf(effect);
        }

        public static bool Contains(int cell, Effect effect)
        {
            return (cell & Convert(effect)) != 0;
        }
    }
}
