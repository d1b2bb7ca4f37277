/*
 * One floor entry in a minimap. It starts hidden and is shown or hidden by its pack. Every frame
 * it picks its texture and number colour by whether its floor is the grid's active one. m_PackID
 * serves both as the shown number and as the floor Activate passes to the grid, and floor 0 keeps
 * the disabled look and is never activated.
 */
namespace PELDETEC.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(RawImage))]
    [RequireComponent(typeof(Button))]
    public class Floor : MonoBehaviour
    {
        //Layout:
        public int m_PackID;

        public Texture m_Normal;
        public Texture m_Active;
        public Texture m_Disabled;

        public Text m_FloorNumber;
        public Color m_NumberNormal = Color.white;
        public Color m_NumberActive = Color.blue;
        public Color m_NumberDisabled = Color.red;

        //Components:
        [HideInInspector]
        public MiniMapSystem m_MiniMap;
        [HideInInspector]
        public RectTransform m_RectTransform;

        //Caches:
        private RawImage m_Image;
        private Button m_Button;

        private void Awake()
        {
            m_Image = GetComponent<RawImage>();
            m_Button = GetComponent<Button>();
            m_RectTransform = GetComponent<RectTransform>();

            // Floors start invisible until their pack opens and calls Unhide.
            Hide();
        }

        public void Hide()
        {
            m_Image.enabled = false;
            m_Button.enabled = false;
            m_FloorNumber.enabled = false;
        }

        public void Unhide()
        {
            m_Image.enabled = true;
            m_Button.enabled = true;
            m_FloorNumber.enabled = true;
        }

        public void Activate()
        {
            if (m_PackID == 0) return;
            m_MiniMap.m_Grid.SetActiveFloor(m_PackID);
        }

        private void Update()
        {
            // Polled every frame, so the look follows active-floor changes made anywhere, without
            // events.
            m_FloorNumber.text = $"{m_PackID}";

            if(m_PackID == 0)
            {
                m_Image.texture = m_Disabled;
                m_FloorNumber.color = m_NumberDisabled;
                return;
            }

            if (m_MiniMap.m_Grid.GetActiveFloor() == m_PackID)
            {
                m_Image.texture = m_Active;
                m_FloorNumber.color = m_NumberActive;
            }
            else
            {
                m_Image.texture = m_Normal;
                m_FloorNumber.color = m_NumberNormal;
            }
        }
    }
}
