namespace Legacy
{
    using System;
    using UnityEngine;
    using OA.Admin;

    /// <summary>
    /// Effect.None means no overlay is shown.
    /// </summary>
    public enum Effect { None, Empty, Connection, Students, Single, Family, Fitness, Park, Kindergarden, Ground }

    [Serializable]
    public struct RoomVoxel
    {
        /// <summary>
        /// Legacy.RoomVoxel is separate from OA.RoomVoxel, even though the two share their
        /// VoxelType values.
        /// </summary>
        [SerializeField]
        public VoxelType type;
        [SerializeField]
        public GameObject[] connectedObjects;

        [Serializable]
        public enum VoxelType { Empty, Normal }
    }
}
