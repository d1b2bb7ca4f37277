/*
 * Category button whose overlay sinks while pressed; on release over it, it toggles the selection
 * bar with its room templates. The overlay sits at m_Difference when up and half that when
 * pressed, so 4 and 2 with the default.
 */
namespace PELDETEC.UI
{
    using UnityEngine;

    public class CategorySelector : AdvancedButton
    {
        public RoomTemplate[] m_Templates;
        public Transform m_Overlay;

        public SelectionBar m_SelectionBar;
        public float m_Difference = 4f;

        protected override void OnClick()
        {
            Vector3 overlayPos = m_Overlay.localPosition;
            overlayPos.y = m_Difference / 2;
            m_Overlay.localPosition = overlayPos;
        }

        protected override void OnRelease()
        {
            m_SelectionBar.Toggle(gameObject, m_Templates, true);

            Vector3 overlayPos = m_Overlay.localPosition;
            overlayPos.y = m_Difference;
            m_Overlay.localPosition = overlayPos;
        }

        protected override void OnDrag()
        {
            Vector3 overlayPos = m_Overlay.localPosition;
            overlayPos.y = m_Difference / 2;
            m_Overlay.localPosition = overlayPos;
        }

        /// <summary>
        /// Dragging off the button restores the raised overlay without toggling the bar, since
        /// OnRelease fires only inside.
        /// </summary>
        protected override void OnDragOutside()
        {
            Vector3 overlayPos = m_Overlay.localPosition;
            overlayPos.y = m_Difference;
            m_Overlay.localPosition = overlayPos;
        }
    }
}
