/*
 * Button that picks a TimeSystem speed mode and shows whether its mode is the active one. On each
 * GridEvents.SpeedModeChanged it marks itself active only when the event's mode equals its own. It
 * then sets the enabled or disabled colour and moves the overlay. The overlay sits at half of
 * m_Difference when pressed or active and at full m_Difference otherwise, so releasing or dragging
 * off an active button keeps it looking pressed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PELDETEC.UI
{
    public class SpeedButton : AdvancedButton
    {

        //=== Fields ===//
        public TimeSystem.SpeedMode m_SpeedMode;
        public MaskableGraphic m_Overlay;

        /// <summary>
        /// Stays false until the first SpeedModeChanged event arrives.
        /// </summary>
        private bool m_Active = false;
        public Color m_DisabledColor = Color.white;
        public Color m_EnabledColor = Color.grey;
        public float m_Difference = 4.0f;


        private void Awake()
        {
            GridEvents.SpeedModeChanged += OnSpeedChanged;
        }

        private void OnDestroy()
        {
            GridEvents.SpeedModeChanged -= OnSpeedChanged;
        }

        protected override void OnClick()
        {
            // Only requests the mode; the active flag and colour change in OnSpeedChanged, not
            // here.
            TimeSystem.SetSpeedMode(m_SpeedMode);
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

        protected override void OnRelease()
        {
            var loc = m_Overlay.transform.localPosition;

            if(m_Active)
            {
                loc.y = m_Difference / 2.0f;
            }
            else
            {
                loc.y = m_Difference;
            }

            m_Overlay.transform.localPosition = loc;
        }

        protected override void OnDragOutside()
        {
            var loc = m_Overlay.transform.localPosition;

            if(m_Active)
            {
                loc.y = m_Difference / 2.0f;
            }
            else
            {
                loc.y = m_Difference;
            }

            m_Overlay.transform.localPosition = loc;
        }

        /// <summary>
        /// Every button receives the event, so exactly the buttons whose mode matches become active
        /// and all others reset.
        /// </summary>
        private void OnSpeedChanged(object sender, SpeedModeArgs args)
        {
            if(args.mode == m_SpeedMode)
            {
                m_Active = true;
            }
            else
            {
                m_Active = false;
            }

            var loc = m_Overlay.transform.localPosition;

            if(m_Active)
            {
                loc.y = m_Difference / 2.0f;
                m_Overlay.color = m_EnabledColor;
            }
            else
            {
                loc.y = m_Difference;
                m_Overlay.color = m_DisabledColor;
            }

            m_Overlay.transform.localPosition = loc;
        }



    }

}
