/*
 * Editor-created asset holding what all rooms of one kind share and what Room reads at run time:
 * look, placement, money, inhabitants, decay, effects and voxel shape. RoomVoxelArray fixes the 3D
 * array's element type to RoomVoxel for the voxel grid.
 */
using PELDETEC.Essentials;
namespace PELDETEC
{
    using PELDETEC.Collections;
    using UnityEngine;

    [CreateAssetMenu]
    public class RoomTemplate : ScriptableObject
    {
        public string m_Title;
        public string m_Description;

        public Texture m_Thumbnail;
        public Texture m_TypeIcon;
        public Texture m_Icon;

        public GameObject m_ModelPrefab;
        public Vector3Int m_RootPosition;

        public GameObject m_PlaceParticles;
        public SoundPackage m_PlaceSounds;
        public int m_Cost;

        public Vector2Int m_HeightConstraints = new Vector2Int(0, 100);

        public int m_Income;
        public int m_IdleCost;
        public InhabitantType m_InhabitantType;
        /// <summary>
        /// Zero means the room never needs inhabitants, since Room then counts it as full from the
        /// start.
        /// </summary>
        public int m_InhabitantAmount;

        public bool m_HasDecay = true;
        /// <summary>
        /// Number of month ticks for quality to fall from 100 to 0; each tick takes 100 /
        /// m_Durability.
        /// </summary>
        [Range(0, 100)]
        public int m_Durability = 36;
        [Range(0, 100)]
        public float m_WarningForQuality = 40;
        [Range(0, 100)]
        public float m_ToBadQuality = 20;
        /// <summary>
        /// Repair price at quality 0; Room scales it down linearly as quality rises.
        /// </summary>
        public int m_RepairCost = 10;

        /// <summary>
        /// Room sizes its per-effect caches from this length when it initializes, so the count must
        /// stay fixed for rooms already initialized.
        /// </summary>
        [SerializeField]
        public EffectReciever[] m_RecievedEffects = new EffectReciever[0];
        [SerializeField]
        public EffectSender[] m_SendEffects = new EffectSender[0];
        [SerializeField]
        public RoomVoxelArray m_VoxelGrid = new RoomVoxelArray(1, 1, 1);

        public RoomMatter m_Matter = null;
        public Color m_ButtonColor = Color.white;
        public Color m_ButtonShadowColor = Color.gray;
    }


    [System.Serializable]
    public class RoomVoxelArray : Array3<RoomVoxel> 
    {
        public RoomVoxelArray(int x, int y, int z) : base(x, y, z)
        { 
        
        }
    }
}
