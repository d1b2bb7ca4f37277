/*
 * Swings an object like a hanging weight when it moves: each frame's movement feeds
 * m_Acceleration, a spring pulls m_Offset back, m_SwingDeacceleration damps it, and the result
 * tilts the object around its local X and Z.
 */
namespace PELDETEC.Essentials
{
    using UnityEngine;
    
    public class SwingAnchor : MonoBehaviour
    {
        public float m_SwingDeacceleration = 0.95f;

        private Vector3 m_OldPos;
        private Vector3 m_Acceleration = Vector3.zero;
        private Vector3 m_Offset = Vector3.zero;

        void OnEnable()
        {
            this.m_OldPos = transform.position;
        }

        void LateUpdate()
        {
            this.m_Acceleration += (this.transform.position - this.m_OldPos) * 5f;
            this.m_OldPos = this.transform.position;

            this.m_Offset += this.m_Acceleration * 10f * Time.deltaTime;
            this.m_Acceleration += -this.m_Offset * Time.deltaTime;

            this.m_Acceleration *= this.m_SwingDeacceleration;

            // Converts into the parent's frame so the tilt is relative to the parent; afterwards y
            // is zeroed and x and z are clamped to ±40.
            Vector3 rot = Quaternion.Inverse(this.transform.parent.rotation) * this.m_Acceleration;
            this.transform.localRotation = Quaternion.Slerp(this.transform.localRotation, Quaternion.Euler(rot.z, 0f, -rot.x), 25f * Time.deltaTime);

            this.m_Acceleration = new Vector3(Mathf.Clamp(this.m_Acceleration.x, -40f, 40f), 0f, Mathf.Clamp(this.m_Acceleration.z, -40f, 40f));
        }
    }
}
