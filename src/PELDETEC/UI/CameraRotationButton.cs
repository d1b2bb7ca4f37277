/*
 * Raises the CameraRotated event with the configured direction when its mouse button is pressed
 * over it.
 */
namespace PELDETEC.UI
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class CameraRotationButton : AdvancedButton
    {
        public RotationArgs.Direction m_Direction;

        protected override void OnClick()
        {
            GridEvents.CameraRotated.Invoke(this, new RotationArgs(m_Direction));
        }
    }
}
