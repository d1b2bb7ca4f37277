/*
 * Floats a UI graphic upward at m_Speed local units per second while fading its alpha from the
 * starting value to zero over m_Duration seconds, then destroys the object.
 */
namespace Legacy
{
    using UnityEngine;
    using UnityEngine.UI;

    public class FlyMessage : MonoBehaviour
    {
        public float m_Duration = 2f;
        public float m_Speed = 4f;

        private float m_Time = 0f;
        private MaskableGraphic m_Graphic;
        private float m_StartAlpha = 1f;

        void Start()
        {
            this.m_Graphic = this.GetComponent<MaskableGraphic>();
            this.m_StartAlpha = this.m_Graphic.color.a;
        }

        // Update is called once per frame
        void Update()
        {
            Vector3 position = this.transform.localPosition;
            position.y += this.m_Speed * Time.deltaTime;
            this.transform.localPosition = position;

            Color current = this.m_Graphic.color;
            // Uses the time from before this frame's increment, so the first frame keeps the full
            // start alpha; e.g. with m_Duration 2 at m_Time 1, alpha is half the start value.
            current.a = Mathf.Lerp(this.m_StartAlpha, 0f, Mathf.InverseLerp(0f, this.m_Duration, this.m_Time));
            this.m_Graphic.color = current;

            this.m_Time += Time.deltaTime;
            if (this.m_Time >= this.m_Duration)
            {
                Destroy(this.gameObject);
            }
        }
    }
}
