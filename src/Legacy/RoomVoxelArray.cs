/*
 * Names a serializable three-dimensional grid of RoomVoxel values, sized x by y by z.
 */
using System;
using UnityEngine;
using PELDETEC.Collections;

namespace Legacy
{
    [Serializable]
    public class RoomVoxelArray : Array3<RoomVoxel>
    {
        public RoomVoxelArray(int x, int y, int z) : base(x, y, z) { } 
    }
}
