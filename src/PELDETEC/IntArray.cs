/*
 * A serializable three-dimensional int array built on Array3.
 */
using UnityEngine;

namespace PELDETEC
{
    [System.Serializable]
    public class IntArray : Collections.Array3<int>
    {
        public IntArray( int x, int y, int z ) : base( x, y, z ) { }
    }
}
