namespace Legacy
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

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

    /// <summary>
    /// Spreads its effect to every cell within m_Radius (Chebyshev distance, so a cube of side
    /// 2 * m_Radius + 1) of each of the room's cells.
    /// </summary>
    [Serializable]
    public class SpreadingEffect
    {
        public Effect m_Effect;
        public int m_Radius;
    }

    [Serializable]
    public class RoomRequirement
    {
        public enum RequirementState { Must, Optional }

        public Effect m_Effect;
        public bool m_WantedValue = true;
        public RequirementState m_RequirementState;
        public int m_ExtraIncome;
        public int m_Radius;

        /// <summary>
        /// Set by RoomGrid on every grid update: whether the effect is present within m_Radius
        /// (Chebyshev distance) of one of the room's cells.
        /// </summary>
        [NonSerialized] public bool m_EffectPresent;

        public bool IsFullfilled()
        {
            return m_EffectPresent == m_WantedValue;
        }
    }

    public class Room : BaseRoom
    {
        public string m_RoomName;
        public string m_Description;
        public Texture m_Thumbnail;
        public int m_Cost;
        public int m_Income;

        /// <summary>
        /// The voxel that sits under the cursor while the room is dragged.
        /// </summary>
        public Vector3Int m_RootPosition;
        public RoomVoxelArray m_VoxelGrid = new RoomVoxelArray(1, 1, 1);
        public SpreadingEffect[] m_SpreadedEffects = new SpreadingEffect[0];
        public RoomRequirement[] m_RequiredEffect = new RoomRequirement[0];

        public bool m_NeedDemand;
        public Demand.Kind m_DemandKind;
        public bool m_Inhabited;

        public float m_Quality = 100;
        public float m_ToBadQuality = 20;
        public float m_WearPerMonth = 5;

        [HideInInspector] public Material[] m_Materials;

        private void Awake()
        {
            List<Material> materials = new List<Material>();
            foreach (Renderer r in GetComponentsInChildren<Renderer>())
            {
                materials.AddRange(r.materials);
            }
            m_Materials = materials.ToArray();
        }

        public void RentRoom(Demand demand)
        {
            if (m_NeedDemand && !m_Inhabited && demand.PopDemand(m_DemandKind))
            {
                m_Inhabited = true;
            }
        }

        /// <summary>
        /// Nothing while the room waits for tenants or misses a Must requirement; otherwise the
        /// base income plus the extra of every fulfilled Optional requirement.
        /// </summary>
        public int GetIncome()
        {
            if (m_NeedDemand && !m_Inhabited)
                return 0;

            int income = m_Income;
            foreach (RoomRequirement requirement in m_RequiredEffect)
            {
                if (requirement.m_RequirementState == RoomRequirement.RequirementState.Must)
                {
                    if (!requirement.IsFullfilled())
                        return 0;
                }
                else if (requirement.IsFullfilled())
                {
                    income += requirement.m_ExtraIncome;
                }
            }
            return income;
        }

        public void WearOut()
        {
            m_Quality = Mathf.Max(0, m_Quality - m_WearPerMonth);
        }
    }
}
