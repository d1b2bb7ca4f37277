/*
 * A serializable grid cell that is either empty or normal.
 */
namespace PELDETEC
{
    using System;
    using UnityEngine;

    [Serializable]
    public struct RoomVoxel
    {
        public VoxelType m_Type;

        public enum VoxelType { Empty, Normal }
    }
}
