/*
 * Stores a 3D grid in one flat array where x varies fastest, then y, then z, and finds along a ray
 * the first filled or first empty cell. The indexer, lengths and bounds test all work from the
 * three stored axis lengths. Both public casts defer to one private walk, passing a predicate that
 * compares each cell with default(T). The walk first clips the ray to a search box, then steps
 * cell to cell in the order the ray crosses them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PELDETEC.Collections
{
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
            // The flat array holds x*y*z elements, so a zero in any dimension leaves it empty.
            m_Elements = new T[x * y * z];
        }

        public T this[int x, int y, int z]
        {
            get
            {
                // For lengths 4 by 3 by 2, cell (1,2,1) maps to 1*12 + 2*4 + 1 = 21.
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
            // Any axis number other than 0, 1 or 2 yields 0.
            return 0;
        }

        public bool IsInBounds(Vector3Int coords)
        {
            return coords.x >= 0 && coords.x < GetLength(0) && coords.y >= 0 && coords.y < GetLength(1) && coords.z >= 0 && coords.z < GetLength(2);
        }

        /// <summary>
        /// Walks the cells the ray passes through, in order, within min..max (inclusive, clamped to
        /// the array), and finds the first one that holds a value. The ray is in cell units; cell x
        /// spans [x, x+1).
        /// </summary>
        public bool GridCast(Ray ray, ref Vector3Int hit, Vector3Int min, Vector3Int max)
        {
            // A cell counts as filled when it differs from default(T), such as non-null for
            // references or nonzero for int.
            return GridCast(ray, ref hit, min, max, value => !EqualityComparer<T>.Default.Equals(value, default(T)));
        }

        /// <summary>
        /// Like GridCast, but finds the first empty cell.
        /// </summary>
        public bool GridCastEmpty(Ray ray, ref Vector3Int hit, Vector3Int min, Vector3Int max)
        {
            return GridCast(ray, ref hit, min, max, value => EqualityComparer<T>.Default.Equals(value, default(T)));
        }

        private bool GridCast(Ray ray, ref Vector3Int hit, Vector3Int min, Vector3Int max, Predicate<T> match)
        {
            // The box is the caller's min..max clamped to the array. An empty result makes the
            // loop below return false.
            int[] lo = { Mathf.Max(min.x, 0), Mathf.Max(min.y, 0), Mathf.Max(min.z, 0) };
            int[] hi = { Mathf.Min(max.x, m_XLength - 1), Mathf.Min(max.y, m_YLength - 1), Mathf.Min(max.z, m_ZLength - 1) };
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };

            // Clips the ray to the box lo..hi+1, so a ray from outside starts where it enters.
            float enter = 0f;
            float exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (lo[i] > hi[i]) return false;
                // A ray parallel to this axis never crosses it, so it must already lie inside the
                // slab or it misses entirely.
                if (direction[i] == 0f)
                {
                    if (origin[i] < lo[i] || origin[i] >= hi[i] + 1) return false;
                    continue;
                }
                // These are the ray distances to the slab's two faces. Enter starts at 0, so an
                // origin inside the box begins at its own position and nothing behind it is
                // tested.
                float t0 = (lo[i] - origin[i]) / direction[i];
                float t1 = (hi[i] + 1 - origin[i]) / direction[i];
                enter = Mathf.Max(enter, Mathf.Min(t0, t1));
                exit = Mathf.Min(exit, Mathf.Max(t0, t1));
            }
            if (enter > exit) return false;

            // Amanatides-Woo: next holds the ray distance to the next cell border on each axis.
            int[] cell = new int[3];
            int[] step = new int[3];
            float[] next = new float[3];
            for (int i = 0; i < 3; i++)
            {
                // Clamping keeps float rounding at the entry face from landing one cell outside
                // the box.
                cell[i] = Mathf.Clamp(Mathf.FloorToInt(origin[i] + direction[i] * enter), lo[i], hi[i]);
                step[i] = Math.Sign(direction[i]);
                // For origin x 0.5, direction 2 and cell 0, the next border is reached at (0 + 1 -
                // 0.5) / 2 = 0.25.
                next[i] = step[i] == 0 ? float.PositiveInfinity : (cell[i] + (step[i] > 0 ? 1 : 0) - origin[i]) / direction[i];
            }

            while (true)
            {
                if (match(this[cell[0], cell[1], cell[2]]))
                {
                    hit = new Vector3Int(cell[0], cell[1], cell[2]);
                    return true;
                }

                // Advances along the axis whose border comes first. On ties, the higher-numbered
                // axis wins.
                int axis = next[0] < next[1] ? (next[0] < next[2] ? 0 : 2) : (next[1] < next[2] ? 1 : 2);
                // Only a zero direction vector leaves every next infinite, so the search stops
                // after testing the start cell.
                if (step[axis] == 0) return false;

                cell[axis] += step[axis];
                if (cell[axis] < lo[axis] || cell[axis] > hi[axis]) return false;
                // Each further border on this axis lies 1/|direction| farther. For direction 2,
                // that is 0.5.
                next[axis] += step[axis] / direction[axis];
            }
        }
    }
}
