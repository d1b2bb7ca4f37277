/*
 * Two extension helpers: rounding each component of a Vector3 to an int, and finding where an int
 * array's largest value sits.
 */
using UnityEngine;

namespace PELDETEC.Essentials
{
    public static class Extensions
    {
        public static Vector3Int RoundToInt(this Vector3 v)
        {
            return new Vector3Int(Mathf.RoundToInt(v.x), Mathf.RoundToInt(v.y), Mathf.RoundToInt(v.z));
        }

        /// <summary>
        /// The first index of the largest value.
        /// </summary>
        public static int IndexOfMax(this int[] array)
        {
            // Ties keep the earlier index because the test is strictly greater; an empty array
            // gives 0.
            int index = 0;
            for (int i = 1; i < array.Length; i++)
            {
                if (array[i] > array[index]) index = i;
            }
            return index;
        }
    }
}
