/*
 * One collapsible group of floors in a minimap. Open closes the minimap's current pack, swaps this
 * pack's own button for its floor entries and grows the pack to the open height over several
 * frames; Close shrinks it and swaps back. Only one fold animation runs per pack, since each call
 * stops the previous one. Every frame the label shows the pack's first floor and the texture shows
 * whether the active floor lies in this pack. Each pack-change event recolours the packs in
 * alternating colours.
 */
namespace PELDETEC.UI
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    [RequireComponent(typeof(RawImage))]
    [RequireComponent(typeof(Button))]
    public class FloorPack : MonoBehaviour
    {
        //Layout:
        public int m_PackID;

        public Texture m_Normal;
        public Texture m_Active;

        public Text m_FloorNumber;

        //Components:
        [HideInInspector]
        public MiniMapSystem m_MiniMap;
        [HideInInspector]
        public Floor[] m_Floors;
        [HideInInspector]
        public RectTransform m_RectTransform;

        //Caches:
        private RawImage m_Image;
        private Button m_Button;
        /// <summary>
        /// Handle of the running fold animation, kept so Open and Close can stop it and two
        /// coroutines never write sizeDelta at once.
        /// </summary>
        private Coroutine m_ActiveCoroutine;

        public Vector2 m_Border = Vector2.zero;
        public float m_FoldSpeed = 5f;

        private void Awake()
        {
            m_Image = GetComponent<RawImage>();
            m_Button = GetComponent<Button>();
            m_RectTransform = GetComponent<RectTransform>();

            GridEvents.FloorPackChange += OnPackChanged;
        }

        private void OnDestroy()
        {
            GridEvents.FloorPackChange -= OnPackChanged;
        }

        public void Open()
        {
            if (m_ActiveCoroutine != null)
                StopCoroutine(m_ActiveCoroutine);

            // The coroutine runs up to its first yield inside StartCoroutine, so the old pack is
            // closed and m_ActivePackID updated before the pack-change event below is raised.
            m_ActiveCoroutine = StartCoroutine(OpenCoroutine());
            GridEvents.FloorPackChange.Invoke(this, new FloorPackArgs(m_PackID));
        }

        public IEnumerator OpenCoroutine()
        {
            //Toggle Active Pack
            m_MiniMap.ClosePack(m_MiniMap.m_ActivePackID);
            m_MiniMap.m_ActivePackID = m_PackID;

            //Toggle Images
            m_Image.enabled = false;
            m_Button.enabled = false;
            m_FloorNumber.enabled = false;

            for (int floor = 0; floor < m_Floors.Length; floor++)
            {
                m_Floors[floor].Unhide();
            }

            Vector2 startSize = m_RectTransform.sizeDelta;

            float time = 0;
            // The loop ends once time passes 1, compared with what Lerp gives there: start +
            // (target - start) can miss a non-integer target by a rounding step. The size is then
            // set exactly.
            while(Mathf.Abs(m_RectTransform.sizeDelta.y - Mathf.Lerp(startSize.y, m_MiniMap.m_OpenPackSize, 1f)) >= 3e-45f)
            {
                Vector2 currentSize = m_RectTransform.sizeDelta;
                currentSize.y = Mathf.Lerp(startSize.y, m_MiniMap.m_OpenPackSize, time);
                m_RectTransform.sizeDelta = currentSize;

                // Anchors and floor positions are realigned every frame so neighbouring elements
                // follow the changing height.
                m_MiniMap.AlignAnchors();
                AlignFloors();

                // The step is frame time times m_FoldSpeed, so the default 5 takes about 0.2 s;
                // Mathf.Lerp clamps time above 1 to the target.
                time += Time.deltaTime * m_FoldSpeed;
                yield return null;
            }


            Vector2 finalSize = m_RectTransform.sizeDelta;
            finalSize.y = m_MiniMap.m_OpenPackSize;
            m_RectTransform.sizeDelta = finalSize;
        }

        public void Close()
        {
            if (m_ActiveCoroutine != null)
                StopCoroutine(m_ActiveCoroutine);

            m_ActiveCoroutine = StartCoroutine(CloseCoroutine());
        }

        public IEnumerator CloseCoroutine()
        {
            Vector2 startSize = m_RectTransform.sizeDelta;

            float time = 0;
            while (Mathf.Abs(m_RectTransform.sizeDelta.y - Mathf.Lerp(startSize.y, m_MiniMap.m_ClosedPackSize, 1f)) >= 3e-45f)
            {
                Vector2 currentSize = m_RectTransform.sizeDelta;
                currentSize.y = Mathf.Lerp(startSize.y, m_MiniMap.m_ClosedPackSize, time);
                m_RectTransform.sizeDelta = currentSize;

                m_MiniMap.AlignAnchors();
                AlignFloors();

                time += Time.deltaTime * m_FoldSpeed;
                yield return null;
            }

            Vector2 finalSize = m_RectTransform.sizeDelta;
            finalSize.y = m_MiniMap.m_ClosedPackSize;
            m_RectTransform.sizeDelta = finalSize;


            // Floors stay visible during the shrink and are hidden only once the closed height is
            // reached; when Open stops this coroutine first, Open shows the floors itself.
            for (int floor = 0; floor < m_Floors.Length; floor++)
            {
                m_Floors[floor].Hide();
            }

            m_Image.enabled = true;
            m_Button.enabled = true;
            m_FloorNumber.enabled = true;
        }

        /// <summary>
        /// Spaces floors evenly over the pack height minus the border. packScale runs from 0 closed
        /// to 1 open, as InverseLerp clamps, and the first floor starts half the border up when
        /// open. Height 200, border y 20 and four floors give a step of 180 / 5 = 36 and positions
        /// 10, 46, 82 and 118.
        /// </summary>
        private void AlignFloors()
        {
            float packScale = Mathf.InverseLerp(m_MiniMap.m_ClosedPackSize, m_MiniMap.m_OpenPackSize, m_RectTransform.sizeDelta.y);

            float differenceIn = (m_RectTransform.sizeDelta.y - m_Border.y) / (m_Floors.Length + 1);
            float pivot = packScale * m_Border.y * 0.5f;

            for (int floor = 0; floor < m_Floors.Length; floor++)
            {
                Vector3 pos = m_Floors[floor].m_RectTransform.anchoredPosition3D;
                pos.y = pivot;
                m_Floors[floor].m_RectTransform.anchoredPosition3D = pos;

                pivot += differenceIn;
            }
        }

        private void Update()
        {
            // The label shows the pack's first floor; pack 2 with pack size 5 shows 10.
            m_FloorNumber.text = $"{m_PackID * m_MiniMap.m_PackSize}";

            // The active floor divided by the pack size gives the pack holding it: floor 12 with
            // size 5 falls in pack 2.
            if (Mathf.FloorToInt(m_MiniMap.m_Grid.GetActiveFloor()/m_MiniMap.m_PackSize) == m_PackID)
            {
                m_Image.texture = m_Active;
                return;
            }
            
            m_Image.texture = m_Normal;

        }

        private void OnPackChanged(object sender, FloorPackArgs args)
        {
            // Packs above the opened one shift their parity by one: opening pack 2 makes pack 1
            // odd, pack 2 even and pack 3 even too, as 3 + 1 = 4.
            int d = 0;

            if(m_PackID > args.packID)
            {
                d = 1;
            }

            m_Image.color = ((m_PackID + d) % 2 == 0 ? m_MiniMap.m_ColorEven : m_MiniMap.m_ColorOdd);
        }
    }
}
