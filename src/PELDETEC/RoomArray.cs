/*
 * A serializable three-dimensional array of rooms built on Array3.
 */
using UnityEngine;

namespace PELDETEC
{
    [System.Serializable]
    public class RoomArray : Collections.Array3<Room>
    {
        public RoomArray( int x, int y, int z ) : base( x, y, z ) { }
    }
}
