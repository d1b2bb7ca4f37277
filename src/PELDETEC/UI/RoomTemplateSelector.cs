/*
 * Button for one room template. SetTemplate shows the template's icon and colours. The overlay is
 * moved vertically to m_Difference when up and to half of it when pressed or dragged over. A click
 * raises GridEvents.TemplateSelected with the template.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace PELDETEC.UI
{
    public class RoomTemplateSelector : AdvancedButton
    {

        //=== Fields ===//
        public RawImage m_Icon;
        public MaskableGraphic m_Overlay;

        public RoomTemplate m_Template;
        public float m_Difference = 4.0f;

        private MaskableGraphic m_Shadow;



        //=== Click Methods ===//
        public void SetTemplate(RoomTemplate template)
        {
            // The shadow graphic is fetched on first use, since SetTemplate can be the first call
            // the button receives.
            if(m_Shadow == null)
            {
                m_Shadow = GetComponent<MaskableGraphic>();
            }

            m_Template = template;

            // Without a texture, the icon is made transparent rather than showing whatever image
            // it held before.
            if(template.m_Icon)
            {
                m_Icon.texture = template.m_Icon;
                m_Icon.color = Color.white;
            }
            else
            {
                m_Icon.color = Color.clear;
            }
            m_Overlay.color = template.m_ButtonColor;
            m_Shadow.color = template.m_ButtonShadowColor;
        }


        /// <summary>
        /// Selection is announced through the event only; this button keeps no selected state of
        /// its own.
        /// </summary>
        protected override void OnClick()
        {
            GridEvents.TemplateSelected(this, new TemplateSelectedArgs(m_Template));
            var loc = m_Overlay.transform.localPosition;
            loc.y = m_Difference / 2.0f;
            m_Overlay.transform.localPosition = loc;
        }

        protected override void OnDrag()
        {
            var loc = m_Overlay.transform.localPosition;
            loc.y = m_Difference / 2.0f;
            m_Overlay.transform.localPosition = loc;
        }

        protected override void OnDragOutside()
        {
            var loc = m_Overlay.transform.localPosition;
            loc.y = m_Difference;
            m_Overlay.transform.localPosition = loc;
        }

        protected override void OnRelease()
        {
            var loc = m_Overlay.transform.localPosition;
            loc.y = m_Difference;
            m_Overlay.transform.localPosition = loc;
        }

    }

}
