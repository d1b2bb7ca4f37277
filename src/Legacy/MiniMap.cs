/*
 * Widgets for a mini map in which packs group consecutive floors. Opening a pack closes the pack
 * recorded as active, hides the pack's own image and label, shows its floors, and animates the
 * pack's height to the open size; closing animates back and then restores the pack's controls.
 * While a pack resizes, the whole column of packs and its floors are realigned every frame. Each
 * Update recolours the widget from the grid's shared active floor. MiniMapSystem has to assign
 * m_MiniMap, m_PackID and m_Floors before the first Update.
 */
namespace Legacy
{
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections;

    /// <summary>
    /// A single floor button whose image and number colour show whether it is the grid's active
    /// floor; floor 0 is drawn disabled.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    [RequireComponent(typeof(Button))]
    public class Floor : MonoBehaviour
    {
        public int m_PackID = 0;
        public Texture m_Normal;
        public Texture m_Active;
        public Texture m_Disabled;
        public Text m_FloorNumber;
        public Color m_NumberNormal = Color.white;
        public Color m_NumberActive = Color.blue;
        public Color m_NumberDisabled = Color.red;
        [HideInInspector] public MiniMapSystem m_MiniMap;
        [HideInInspector] public RectTransform m_RectTransform;

        private RawImage m_Image;
        private Button m_Button;

        void Awake()
        {
            this.m_Image = this.GetComponent<RawImage>();
            this.m_Button = this.GetComponent<Button>();
            this.m_RectTransform = this.GetComponent<RectTransform>();

            // Floors start invisible and only appear when their pack opens.
            this.Hide();
        }

        public void Hide()
        {
            this.m_Image.enabled = false;
            this.m_Button.enabled = false;
            this.m_FloorNumber.enabled = false;
        }

        public void Unhide()
        {
            this.m_Image.enabled = true;
            this.m_Button.enabled = true;
            this.m_FloorNumber.enabled = true;
        }

        public void Activate()
        {
            // Floor 0 can never become the active floor, so its button does nothing.
            if (this.m_PackID == 0) return;

            // The active floor lives on the grid and is read by every Floor and FloorPack in
            // Update, so this one write recolours the whole map; the camera is then moved to match
            // the grid.
            this.m_MiniMap.m_Grid.m_ActiveFloor = this.m_PackID;
            CameraController.main.UpdateHeightToGrid(this.m_MiniMap.m_Grid);
        }

        void Update()
        {
            // The number is refreshed every frame because m_PackID is assigned after
            // instantiation; e.g. pack 1 with pack size 10 and index 3 shows 13.
            this.m_FloorNumber.text = "" + this.m_PackID;

            if (this.m_PackID == 0)
            {
                this.m_Image.texture = this.m_Disabled;
                this.m_FloorNumber.color = this.m_NumberDisabled;
                return;
            }

            if (this.m_MiniMap.m_Grid.m_ActiveFloor == this.m_PackID)
            {
                this.m_Image.texture = this.m_Active;
                this.m_FloorNumber.color = this.m_NumberActive;
            }
            else
            {
                this.m_Image.texture = this.m_Normal;
                this.m_FloorNumber.color = this.m_NumberNormal;
            }
        }
    }

    /// <summary>
    /// A collapsible group of floors: while closed its own image and label show the floor range,
    /// and while open its floors are shown instead.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    [RequireComponent(typeof(Button))]
    public class FloorPack : MonoBehaviour
    {
        public int m_PackID = 0;
        public Texture m_Normal;
        public Texture m_Active;
        public Text m_FloorNumber;
        [HideInInspector] public MiniMapSystem m_MiniMap;
        [HideInInspector] public Floor[] m_Floors;
        [HideInInspector] public RectTransform m_RectTransform;

        public Vector2 m_Border = Vector2.zero;
        public float m_FoldSpeed = 5f;


        private RawImage m_Image;
        private Button m_Button;
        /// <summary>
        /// Holds the running open or close animation so the next call can stop it before starting
        /// another that resizes the same rect.
        /// </summary>
        private Coroutine m_ActiveCoroutine;


        void Awake()
        {
            this.m_Image = this.GetComponent<RawImage>();
            this.m_Button = this.GetComponent<Button>();
            this.m_RectTransform = this.GetComponent<RectTransform>();
        }

        public void Open()
        {
            if (this.m_ActiveCoroutine != null)
                this.StopCoroutine(this.m_ActiveCoroutine);
            this.m_ActiveCoroutine = this.StartCoroutine(this.OpenCoroutine());
        }

        public IEnumerator OpenCoroutine()
        {
            // Closes the pack recorded as active before recording this one as active.
            this.m_MiniMap.ClosePack(this.m_MiniMap.m_ActivePackID);
            this.m_MiniMap.m_ActivePackID = this.m_PackID;

            // Swaps the pack's own controls for its floors before growing, so the floors are
            // visible during the unfold.
            this.m_Image.enabled = false;
            this.m_Button.enabled = false;
            this.m_FloorNumber.enabled = false;
            for (int i = 0; i < this.m_Floors.Length; i++)
            {
                this.m_Floors[i].Unhide();
            }

            Vector2 startSize = this.m_RectTransform.sizeDelta;
            float time = 0f;
            // The loop ends once Lerp reaches t >= 1, compared with what Lerp gives there: start +
            // (target - start) can miss a non-integer target by a rounding step.
            while (Mathf.Abs(this.m_RectTransform.sizeDelta.y - Mathf.Lerp(startSize.y, this.m_MiniMap.m_OpenPackSize, 1f)) >= 3e-45f)
            {
                Vector2 currentSize = this.m_RectTransform.sizeDelta;
                // time grows by deltaTime * m_FoldSpeed per frame, so with m_FoldSpeed 5 the
                // resize takes about 0.2 s; the other packs are realigned because this pack's
                // height changes where they sit.
                currentSize.y = Mathf.Lerp(startSize.y, this.m_MiniMap.m_OpenPackSize, time);
                this.m_RectTransform.sizeDelta = currentSize;
                this.m_MiniMap.AlignAnchors();
                this.AlignFloors();

                time += Time.deltaTime * this.m_FoldSpeed;
                yield return null;
            }

            // Sets the exact target height after the loop.
            Vector2 newSize = this.m_RectTransform.sizeDelta;
            newSize.y = this.m_MiniMap.m_OpenPackSize;
            this.m_RectTransform.sizeDelta = newSize;
        }

        public void Close()
        {
            if (this.m_ActiveCoroutine != null)
                this.StopCoroutine(this.m_ActiveCoroutine);
            this.m_ActiveCoroutine = this.StartCoroutine(this.CloseCoroutine());
        }

        public IEnumerator CloseCoroutine()
        {
            // Same animation toward m_ClosedPackSize; the floors are hidden and the pack's
            // controls restored only after the height has arrived.
            Vector2 startSize = this.m_RectTransform.sizeDelta;
            float time = 0f;
            while (Mathf.Abs(this.m_RectTransform.sizeDelta.y - Mathf.Lerp(startSize.y, this.m_MiniMap.m_ClosedPackSize, 1f)) >= 3e-45f)
            {
                Vector2 currentSize = this.m_RectTransform.sizeDelta;
                currentSize.y = Mathf.Lerp(startSize.y, this.m_MiniMap.m_ClosedPackSize, time);
                this.m_RectTransform.sizeDelta = currentSize;
                this.m_MiniMap.AlignAnchors();
                this.AlignFloors();

                time += Time.deltaTime * this.m_FoldSpeed;
                yield return null;
            }

            Vector2 newSize = this.m_RectTransform.sizeDelta;
            newSize.y = this.m_MiniMap.m_ClosedPackSize;
            this.m_RectTransform.sizeDelta = newSize;

            for (int i = 0; i < this.m_Floors.Length; i++)
            {
                this.m_Floors[i].Hide();
            }
            this.m_Image.enabled = true;
            this.m_Button.enabled = true;
            this.m_FloorNumber.enabled = true;
        }


        /// <summary>
        /// Spaces floors evenly: the height minus m_Border.y is split into Length + 1 steps, and
        /// the first floor starts at an offset that grows from 0 when closed to half of m_Border.y
        /// when open. E.g. height 220 at full open size, m_Border.y 20 and 9 floors give a step of
        /// 20 and floors at 10, 30, up to 170.
        /// </summary>
        private void AlignFloors()
        {
            float pct = Mathf.InverseLerp(this.m_MiniMap.m_ClosedPackSize,
                                          this.m_MiniMap.m_OpenPackSize,
                                          this.m_RectTransform.sizeDelta.y);

            float moveBy = (this.m_RectTransform.sizeDelta.y - this.m_Border.y) / (this.m_Floors.Length + 1);

            float currentMove = pct * this.m_Border.y * 0.5f;
            for (int i = 0; i < this.m_Floors.Length; i++)
            {
                Vector3 currentPos = this.m_Floors[i].m_RectTransform.anchoredPosition3D;
                currentPos.y = currentMove;
                this.m_Floors[i].m_RectTransform.anchoredPosition3D = currentPos;
                currentMove += moveBy;
            }
        }

        void Update()
        {
            // Shows the pack's floor range on two lines; with m_PackSize 10, pack 2 shows "20 -"
            // and "29".
            this.m_FloorNumber.text = (this.m_PackID * this.m_MiniMap.m_PackSize) + " -\n"+ ((this.m_PackID + 1) * this.m_MiniMap.m_PackSize - 1);
            // Integer division already truncates, so floor 23 with pack size 10 lights pack 2.
            if (Mathf.FloorToInt(this.m_MiniMap.m_Grid.m_ActiveFloor / this.m_MiniMap.m_PackSize) == this.m_PackID)
            {
                this.m_Image.texture = this.m_Active;
            }
            else
            {
                this.m_Image.texture = this.m_Normal;
            }
        }
    }
}
