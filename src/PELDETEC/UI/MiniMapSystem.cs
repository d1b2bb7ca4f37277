/*
 * Builds a vertical minimap out of stacked floor packs. Start makes grid height divided by
 * m_PackSize packs, each with m_PackSize floor entries coloured in a checkerboard, and gives every
 * entry ids and a back-reference. It then stacks the packs with AlignAnchors and opens the first
 * one. A closed pack keeps the prefab's height; the open height is whatever panel height the
 * closed packs leave. OpenPack and ClosePack pass the call to the pack at that index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELDETEC.UI
{
    public class MiniMapSystem : MonoBehaviour
    {

        //=== Fields ===//
        public int m_PackSize = 10;
        public Color m_ColorEven = Color.white;
        public Color m_ColorOdd = Color.gray;
              
        [Header("References")]
        public RoomGrid m_Grid;
        public GameObject m_FloorPackPrefab;
        public GameObject m_FloorPrefab;
        public int m_ActivePackID;
        public float m_ClosedPackSize;
        public float m_OpenPackSize;

        private FloorPack[] m_FloorPacks;
        private RectTransform m_RectTransform;


        //=== Unity Functions ===//
        void Start()
        {
            m_RectTransform = GetComponent<RectTransform>();
            // Integer division drops a partial pack, e.g. 25 floors with packs of 10 give 2 packs
            // and floors 20 to 24 get no entry. Start needs at least one pack for its final Open.
            int packAmount = m_Grid.m_Size.y / m_PackSize;
            FloorPack prefabPack = m_FloorPackPrefab.GetComponent<FloorPack>();
            m_ClosedPackSize = m_FloorPackPrefab.GetComponent<RectTransform>().sizeDelta.y;

            // Neighbouring packs overlap at their borders, so each closed pack shows its height
            // minus both borders. E.g. panel 500, closed 60, borders 5 and 5, 4 packs: the 3
            // closed packs take 150 and the open one gets 350.
            var packSum = ((m_ClosedPackSize - prefabPack.m_Border.x - prefabPack.m_Border.y) * (packAmount - 1));
            Debug.Log(packSum);
            Debug.Log(m_RectTransform.rect.height);
            m_OpenPackSize = m_RectTransform.rect.height - packSum;

            m_FloorPacks = new FloorPack[packAmount];
            for(int p = 0 ; p < m_FloorPacks.Length ; ++p)
            {
                GameObject packObject = Instantiate(m_FloorPackPrefab);
                packObject.transform.SetParent(transform);
                packObject.transform.localScale = Vector3.one;
                packObject.transform.localRotation = Quaternion.identity;

                m_FloorPacks[p] = packObject.GetComponent<FloorPack>();
                m_FloorPacks[p].m_RectTransform.anchoredPosition3D = Vector3.zero;
                packObject.GetComponent<MaskableGraphic>().color = p % 2 == 0 ? m_ColorEven : m_ColorOdd;
                m_FloorPacks[p].m_PackID = p;
                m_FloorPacks[p].m_MiniMap = this;

                m_FloorPacks[p].m_Floors = new Floor[m_PackSize];

                for(int i = 0 ; i < m_FloorPacks[p].m_Floors.Length ; ++i)
                {
                    GameObject floorObject = Instantiate(m_FloorPrefab);
                    floorObject.transform.SetParent(packObject.transform);
                    floorObject.transform.localScale = Vector3.one;
                    floorObject.transform.localRotation = Quaternion.identity;

                    m_FloorPacks[p].m_Floors[i] = floorObject.GetComponent<Floor>();
                    m_FloorPacks[p].m_Floors[i].m_RectTransform.anchoredPosition3D = Vector3.zero;
                    // (p + i) parity gives each pack's first floor the same colour as its pack,
                    // then alternates from there.
                    floorObject.GetComponent<MaskableGraphic>().color = (p + i) % 2 == 0 ? m_ColorEven : m_ColorOdd;
                    // A floor's m_PackID holds its global floor index, e.g. pack 2, entry 3 with
                    // size 10 gives 23.
                    m_FloorPacks[p].m_Floors[i].m_PackID = (p * m_PackSize) + i;
                    m_FloorPacks[p].m_Floors[i].m_MiniMap = this;
                }
            }
            AlignAnchors();

            m_FloorPacks[0].Open();
        }

        public void ClosePack(int id)
        {
            m_FloorPacks[id].Close();
        }

        public void OpenPack(int id)
        {
            m_FloorPacks[id].Open();
        }

        public void AlignAnchors()
        {
            var sum = 0.0f;

            for(int i = 0 ; i < m_FloorPacks.Length ; ++i)
            {
                Vector3 anchor = m_FloorPacks[i].m_RectTransform.anchoredPosition3D;
                // Each pack sits at the running sum minus its top border, and the sum grows by its
                // height minus its bottom border. E.g. heights 60 and borders 5: pack 0 at -5 with
                // sum 55, pack 1 at 50 with sum 110. Current heights are used, so an opened pack
                // shifts every pack after it.
                anchor.y = sum - m_FloorPacks[i].m_Border.x;
                m_FloorPacks[i].m_RectTransform.anchoredPosition3D = anchor;
                sum += m_FloorPacks[i].m_RectTransform.sizeDelta.y - m_FloorPacks[i].m_Border.y;
            }
        }

    }

}
