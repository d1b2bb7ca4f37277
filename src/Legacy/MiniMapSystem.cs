/*
 * Builds the mini map at Start: one FloorPack for each full m_PackSize floors of the grid's
 * height, each holding m_PackSize Floor instances, then stacks the packs and opens pack 0. It
 * records the active pack and the closed and open heights the packs animate between, and
 * AlignAnchors restacks the packs whenever one of them changes height.
 */
namespace Legacy
{
    using UnityEngine;
    using UnityEngine.UI;

    public class MiniMapSystem : MonoBehaviour
    {
        public RoomGrid m_Grid;
        public GameObject m_FloorPackPrefab;
        public GameObject m_FloorPrefab;
        public int m_PackSize = 10;
        public int m_ActivePackID = 0;

        public float m_ClosedPackSize;
        public float m_OpenPackSize;


        private FloorPack[] m_FloorPacks;
        private RectTransform m_RectTransform;

        void Start()
        {
            this.m_RectTransform = this.GetComponent<RectTransform>();

            // Integer division drops floors past the last full pack; e.g. a grid 35 high with pack
            // size 10 yields 3 packs covering floors 0 to 29.
            int packs = this.m_Grid.m_Size.y / this.m_PackSize;
            FloorPack pack = this.m_FloorPackPrefab.GetComponent<FloorPack>();
            this.m_ClosedPackSize = this.m_FloorPackPrefab.GetComponent<RectTransform>().sizeDelta.y;


            // Each pack besides the open one takes its closed height minus both borders, since
            // borders overlap in AlignAnchors; e.g. a 500-high map, 3 packs, closed height 40 and
            // borders (5, 5) give decrease 60 and open size 440.
            float decrease = (this.m_ClosedPackSize - pack.m_Border.x - pack.m_Border.y) * (packs - 1);
            Debug.Log(decrease);
            this.m_OpenPackSize = this.m_RectTransform.sizeDelta.y - decrease;

            this.m_FloorPacks = new FloorPack[packs];
            for (int i = 0; i < this.m_FloorPacks.Length; i++)
            {
                GameObject pack_gameObject = Instantiate(this.m_FloorPackPrefab);
                pack_gameObject.transform.SetParent(this.transform);
                pack_gameObject.transform.localScale = Vector3.one;
                pack_gameObject.transform.localRotation = Quaternion.identity;
                this.m_FloorPacks[i] = pack_gameObject.GetComponent<FloorPack>();
                // The pack's m_RectTransform is already cached because Awake runs inside
                // Instantiate; the real position comes from AlignAnchors.
                this.m_FloorPacks[i].m_RectTransform.anchoredPosition3D = Vector3.zero;
                this.m_FloorPacks[i].m_PackID = i;
                this.m_FloorPacks[i].m_MiniMap = this;
                this.m_FloorPacks[i].m_Floors = new Floor[this.m_PackSize];

                for(int j = 0; j < this.m_FloorPacks[i].m_Floors.Length; j++)
                {
                    GameObject floor_gameObject = Instantiate(this.m_FloorPrefab);
                    floor_gameObject.transform.SetParent(pack_gameObject.transform);
                    floor_gameObject.transform.localScale = Vector3.one;
                    floor_gameObject.transform.localRotation = Quaternion.identity;
                    this.m_FloorPacks[i].m_Floors[j] = floor_gameObject.GetComponent<Floor>();
                    this.m_FloorPacks[i].m_Floors[j].m_RectTransform.anchoredPosition3D = Vector3.zero;
                    // Floor IDs run on across packs; pack 2, index 4, pack size 10 gives floor 24.
                    this.m_FloorPacks[i].m_Floors[j].m_PackID = i * this.m_PackSize + j;
                    this.m_FloorPacks[i].m_Floors[j].m_MiniMap = this;
                }
            }

            this.AlignAnchors();
            this.m_FloorPacks[0].Open();
        }

        public void ClosePack(int id)
        {
            // Pack IDs equal array indices, so the ID indexes the array directly.
            this.m_FloorPacks[id].Close();
        }

        public void OpenPack(int id)
        {
            this.m_FloorPacks[id].Open();
        }

        /// <summary>
        /// Stacks packs from y 0, pulling each down by its m_Border.x and starting the next at its
        /// height minus m_Border.y; e.g. heights 440 and 40 with borders (5, 5) place them at -5
        /// and 430.
        /// </summary>
        public void AlignAnchors()
        {
            float currentY = 0f;
            for (int i = 0; i < this.m_FloorPacks.Length; i++)
            {
                Vector3 currentPos = this.m_FloorPacks[i].m_RectTransform.anchoredPosition3D;
                currentPos.y = currentY - this.m_FloorPacks[i].m_Border.x;
                this.m_FloorPacks[i].m_RectTransform.anchoredPosition3D = currentPos;
                currentY += this.m_FloorPacks[i].m_RectTransform.sizeDelta.y - this.m_FloorPacks[i].m_Border.y;
            }
        }
    }
}
