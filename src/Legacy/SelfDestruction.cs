/*
 * Destroys its GameObject once m_Lifetime seconds of frame time have run out.
 */
using UnityEngine;

namespace Legacy
{
    public class SelfDestruction : MonoBehaviour
    {
        public float m_Lifetime = 1.0f;

        void Update()
        {
            if(m_Lifetime <= 0.0f)
            {
                Destroy(gameObject);
            }

            m_Lifetime -= Time.deltaTime;
        }
    }

}
