/*
 * Spreads one effect from a sender cell into an int grid that holds, per cell, the effects
 * reaching it. SendEffect picks cells by m_SpreadMethod and m_Radius and skips any that fall
 * outside the grid. It combines the value from Effects.Convert into each remaining cell with a
 * bitwise OR, so effects from many senders build up in the same array without erasing each other.
 * Cells that Effects.Contains already reports as holding the effect are left unwritten.
 */
using System;
using UnityEngine;

namespace PELDETEC
{
    [Serializable]
    public class EffectSender
    {
        public enum SpreadMethod { Radial, Square, Flat, FlatRadial, Vertical }

        public Effect m_Effect;

        public SpreadMethod m_SpreadMethod = SpreadMethod.Radial;
        /// <summary>
        /// Offset reach from the sender on each axis the method uses; 0 limits every method to the
        /// sender cell itself.
        /// </summary>
        public int m_Radius;

        public void SendEffect(Vector3Int position, IntArray array)
        {
            switch (m_SpreadMethod)
            {
                // A square of (2r+1) by (2r+1) cells on the sender's floor; radius 1 gives 9
                // cells. Only x and z are bounds-checked, since y stays at position.y.
                case SpreadMethod.Flat:
                    for (int x = -m_Radius; x <= m_Radius; x++)
                    {
                        for (int z = -m_Radius; z <= m_Radius; z++)
                        {
                            if (position.x + x >= 0 && position.x + x < array.GetLength(0) &&
                                position.z + z >= 0 && position.z + z < array.GetLength(2))
                            {
                                // Writing only when the effect is missing leaves cells that
                                // already carry it untouched.
                                if (!Effects.Contains(array[position.x + x, position.y, position.z + z], m_Effect))
                                {
                                    array[position.x + x, position.y, position.z + z] = array[position.x + x, position.y, position.z + z] | Effects.Convert(m_Effect);
                                }
                            }
                        }
                    }
                    break;
                // The Flat square trimmed to cells whose distance, rounded up, is at most
                // m_Radius. Radius 1 drops the four diagonals at sqrt 2 and keeps 5 cells. Radius
                // 2 drops offsets such as (2,1) at sqrt 5 and (2,2) at sqrt 8, keeping 13.
                case SpreadMethod.FlatRadial:
                    for (int x = -m_Radius; x <= m_Radius; x++)
                    {
                        for (int z = -m_Radius; z <= m_Radius; z++)
                        {
                            if (Mathf.CeilToInt(Vector3Int.Distance(position, position + new Vector3Int(x, 0, z))) <= m_Radius &&
                                position.x + x >= 0 && position.x + x < array.GetLength(0) &&
                                position.z + z >= 0 && position.z + z < array.GetLength(2) &&
                                !Effects.Contains(array[position.x + x, position.y, position.z + z], m_Effect))
                            {
                                array[position.x + x, position.y, position.z + z] = array[position.x + x, position.y, position.z + z] | Effects.Convert(m_Effect);
                            }
                        }
                    }
                    break;
                // The sphere form over all three axes: offsets whose length, rounded up, is at
                // most m_Radius. Radius 1 keeps the sender and its 6 face neighbours, 7 cells,
                // because edge offsets lie sqrt 2 away and corner offsets sqrt 3.
                case SpreadMethod.Radial:
                    for (int x = -m_Radius; x <= m_Radius; x++)
                    {
                        for (int y = -m_Radius; y <= m_Radius; y++)
                        {
                            for (int z = -m_Radius; z <= m_Radius; z++)
                            {
                                // The distance and bounds tests come before the array read, so
                                // short-circuiting means the read happens only for cells inside
                                // the grid.
                                if (Mathf.CeilToInt(Vector3Int.Distance(position, position + new Vector3Int(x, y, z))) <= m_Radius &&
                                    position.x + x >= 0 && position.x + x < array.GetLength(0) &&
                                    position.y + y >= 0 && position.y + y < array.GetLength(1) &&
                                    position.z + z >= 0 && position.z + z < array.GetLength(2) &&
                                    !Effects.Contains(array[position.x + x, position.y + y, position.z + z], m_Effect))
                                {
                                    array[position.x + x, position.y + y, position.z + z] = array[position.x + x, position.y + y, position.z + z] | Effects.Convert(m_Effect);
                                }
                            }
                        }
                    }
                    break;
                // A full (2r+1)^3 cube with no distance test; radius 1 reaches 27 cells, all 26
                // neighbours included.
                case SpreadMethod.Square:
                    for (int x = -m_Radius; x <= m_Radius; x++)
                    {
                        for (int y = -m_Radius; y <= m_Radius; y++)
                        {
                            for (int z = -m_Radius; z <= m_Radius; z++)
                            {
                                if (position.x + x >= 0 && position.x + x < array.GetLength(0) &&
                                    position.y + y >= 0 && position.y + y < array.GetLength(1) &&
                                    position.z + z >= 0 && position.z + z < array.GetLength(2) &&
                                    !Effects.Contains(array[position.x + x, position.y + y, position.z + z], m_Effect))
                                {
                                    array[position.x + x, position.y + y, position.z + z] = array[position.x + x, position.y + y, position.z + z] | Effects.Convert(m_Effect);
                                }
                            }
                        }
                    }
                    break;
                // A column through the sender from r below to r above, 2r+1 cells, clipped at the
                // bottom and top of the grid; only y is bounds-checked here.
                case SpreadMethod.Vertical:
                    for (int y = -m_Radius; y <= m_Radius; y++)
                    {
                        if (position.y + y >= 0 && position.y + y < array.GetLength(1) &&
                            !Effects.Contains(array[position.x, position.y + y, position.z], m_Effect))
                        {
                            array[position.x, position.y + y, position.z] = array[position.x, position.y + y, position.z] | Effects.Convert(m_Effect);
                        }
                    }
                    break;
            }
        }
    }
}
