/*
 * Toggles the game between two modes on release and moves an overlay to show which is current. The
 * overlay follows the game-mode-changed event rather than the click, so it reflects mode changes
 * made from any source.
 */
namespace PELDETEC.UI
{
    using UnityEngine;
    using UnityEngine.UI;

    public class GameModeToggle : AdvancedButton
    {
        /// <summary>
        /// Only m_ValueB has an initializer; m_ValueA starts at the enum's default value unless it
        /// is set in the editor.
        /// </summary>
        public Game.GameMode m_ValueA, m_ValueB = Game.GameMode.Build;

        public Transform m_Overlay;
        public float m_Difference;

        private bool m_Active = false;

        private void Awake()
        {
            GridEvents.GameModeChanged += OnGameModeChanged;
        }

        private void OnDestroy()
        {
            GridEvents.GameModeChanged -= OnGameModeChanged;
        }

        protected override void OnRelease()
        {
            // Any mode other than B switches to B, and B switches back to A.
            if(Game.MAIN.m_GameMode != m_ValueB)
            {
                Game.SetGameMode(m_ValueB);
            }
            else if(Game.MAIN.m_GameMode == m_ValueB)
            {
                Game.SetGameMode(m_ValueA);
            }
        }

        private void OnGameModeChanged(object sender, GameModeArgs args)
        {
            // Mode B lowers the overlay to half of m_Difference and any other mode raises it to
            // m_Difference; until the first event the overlay keeps its scene position.
            if(args.mode == m_ValueB)
            {
                Vector3 overlayPos = m_Overlay.localPosition;
                overlayPos.y = m_Difference / 2;
                m_Overlay.localPosition = overlayPos;
            }
            else
            {
                Vector3 overlayPos = m_Overlay.localPosition;
                overlayPos.y = m_Difference;
                m_Overlay.localPosition = overlayPos;
            }
        }
    }
}
