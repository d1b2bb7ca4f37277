using System;
using UnityEngine;

namespace Legacy
{
    /// <summary>
    /// Stores a 3D grid flat in one array, x fastest, then y, then z.
    /// </summary>
    [Serializable]
    public class Array3<T>
    {
        [SerializeField] private T[] m_Elements;

        [SerializeField] private int m_XLength;
        [SerializeField] private int m_YLength;
        [SerializeField] private int m_ZLength;

        public Array3(int x, int y, int z)
        {
            m_XLength = x;
            m_YLength = y;
            m_ZLength = z;
            m_Elements = new T[x * y * z];

            return;
        }

        public T this[int x, int y, int z]
        {
            get
            {
                // Example: in a 4x3x2 grid, (1,2,1) maps to 1*12 + 2*4 + 1 = 21. Indices are not
                // checked per axis, so an out-of-range x or y can land on another cell.
                return m_Elements[z * m_XLength * m_YLength + y * m_XLength + x];
            }
            set
            {
                m_Elements[z * m_XLength * m_YLength + y * m_XLength + x] = value;
            }
        }

        public int Length { get { return m_Elements.Length; } }
        public int LengthX { get { return m_XLength; } }
        public int LengthY { get { return m_YLength; } }
        public int LengthZ { get { return m_ZLength; } }

        /// <summary>
        /// Axis 0, 1, 2 give X, Y, Z; any other value gives 0.
        /// </summary>
        public int GetLength(int v)
        {
            switch (v)
            {
                case 0:
                    return m_XLength;
                case 1:
                    return m_YLength;
                case 2:
                    return m_ZLength;
            }
            return 0;
        }

        public bool IsInBounds(Vector3Int coords)
        {
            return coords.x >= 0 && coords.x < GetLength(0) && coords.y >= 0 && coords.y < GetLength(1) && coords.z >= 0 && coords.z < GetLength(2);
        }
    }
}
