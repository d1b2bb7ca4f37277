/*
 * Keeps one demand counter in sync with the demand-changed event, showing the amount for its
 * configured inhabitant type along with that type's icon and colour.
 */
namespace PELDETEC.UI
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class DemandDisplay : MonoBehaviour
    {
        public InhabitantType m_DemandType;
        public RawImage m_Icon;
        public TextMeshProUGUI m_DemandAmount;

        public MaskableGraphic m_IconFrame;

        private void Awake()
        {
            GridEvents.DemandChanged += DemandChanged;
            // Seeds the display with a zero-valued event for its own type, so text and icon are
            // set before any real change arrives.
            DemandChanged(this, new DemandArgs(m_DemandType, 0, 0));
            m_IconFrame.color = m_DemandType.m_Color;
        }

        private void OnDestroy()
        {
            GridEvents.DemandChanged -= DemandChanged;
        }

        private void DemandChanged(object sender, DemandArgs args)
        {
            // Events for other inhabitant types are ignored, since every display listens on the
            // same static event.
            if (m_DemandType != args.inhabitantType) return;

            m_DemandAmount.text = $"{args.amount}";

            // Without an icon the image is made fully transparent, so nothing is drawn.
            if (m_DemandType.m_Icon != null)
            {
                m_Icon.texture = m_DemandType.m_Icon;
                m_Icon.color = Color.white;
            }
            else
                m_Icon.color = Color.clear;
        }

    }
}
