/*
 * A button that toggles which effect the grid displays: pressing selects its effect, or clears it
 * to Effect.None if it is already shown. Each frame the button's normal and highlighted colours
 * show whether its effect is the one displayed.
 */
namespace Legacy
{
    using UnityEngine;
    using UnityEngine.UI;

    public class SpreadingEnumToggle : MonoBehaviour
    {
        public RoomGrid m_Grid;
        public Effect m_Effect;
        public Color m_ActiveColor;
        private Color m_NormalColor;

        private Button m_Button;

        void Start()
        {
            this.m_Button = this.GetComponent<Button>();
            // Keeps the initial normal colour for restoring when another effect or none is
            // displayed.
            this.m_NormalColor = this.m_Button.colors.normalColor;
        }

        public void Pressed()
        {
            if (this.m_Grid.m_DisplayEffect != this.m_Effect)
            {
                this.m_Grid.m_DisplayEffect = this.m_Effect;
            }
            else
            {
                this.m_Grid.m_DisplayEffect = Effect.None;
            }
        }

        void Update()
        {
            ColorBlock b = this.m_Button.colors;
            if (this.m_Grid.m_DisplayEffect == this.m_Effect)
            {
                b.normalColor = this.m_ActiveColor;
                b.highlightedColor = this.m_ActiveColor;
            }
            else
            {
                b.normalColor = this.m_NormalColor;
                b.highlightedColor = this.m_NormalColor;
            }
            this.m_Button.colors = b;
        }
    }
}
