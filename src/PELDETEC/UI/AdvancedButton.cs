/*
 * Base class that turns raw mouse polling into button callbacks by testing each frame whether the
 * pointer lies inside the element's screen rectangle. Start caches the RectTransform and then
 * calls OnStart, so subclasses do their setup there. Update fires one inside callback, or the
 * outside callbacks followed by OnLeft. Subclasses only override the empty virtual hooks.
 */
namespace PELDETEC.UI
{
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public class AdvancedButton : MonoBehaviour
    {
        public MouseButton m_MouseButton = MouseButton.Left;
        protected RectTransform m_RectTransform;

        /// <summary>
        /// Values match Unity's Input mouse button indices: 0 left, 1 right, 2 middle.
        /// </summary>
        public enum MouseButton
        {
            Left = 0,
            Middle = 2,
            Right = 1
        }

        private void Start()
        {
            m_RectTransform = GetComponent<RectTransform>();
            OnStart();
        }

        private void Update()
        {
            // Inside the rectangle exactly one callback fires per frame, checked in the order
            // press, release, held, hover.
            if (RectTransformToScreenSpace(m_RectTransform).Contains(Input.mousePosition))
            {
                if (Input.GetMouseButtonDown((int)m_MouseButton))
                    OnClick();
                else if (Input.GetMouseButtonUp((int)m_MouseButton))
                    OnRelease();
                else if (Input.GetMouseButton((int)m_MouseButton))
                    OnDrag();
                else OnHover(); 
            }
            else
            {
                if (Input.GetMouseButtonDown((int)m_MouseButton))
                    OnClickOutside();
                else if (Input.GetMouseButtonUp((int)m_MouseButton))
                    OnReleaseOutside();
                else if (Input.GetMouseButton((int)m_MouseButton))
                    OnDragOutside();
                // OnLeft is outside the else chain, so it runs every frame the pointer is outside,
                // after any outside press, release or drag callback.
                OnLeft();
            }
        }

        /// <summary>
        /// The result is in screen pixels with the origin at the bottom left, matching
        /// Input.mousePosition; the math treats transform.position as pixels and ignores rotation.
        /// The two y flips reduce to bottom = position.y − pivot.y × height: position (100, 200),
        /// size 50×20 and pivot (0.5, 0.5) give x 75..125 and y 190..210.
        /// </summary>
        public static Rect RectTransformToScreenSpace(RectTransform transform)
        {
            Vector2 size = Vector2.Scale(transform.rect.size, transform.lossyScale);
            Rect rect = new Rect(transform.position.x, Screen.height - transform.position.y, size.x, size.y);
            rect.x -= (transform.pivot.x * size.x);
            rect.y -= ((1.0f - transform.pivot.y) * size.y);
            rect.y = Screen.height - rect.y - rect.height;
            return rect;
        }

        protected virtual void OnStart() { }
        protected virtual void OnHover() { }
        protected virtual void OnLeft() { }
        protected virtual void OnDrag() { }
        protected virtual void OnClick() { }
        protected virtual void OnRelease() { }
        protected virtual void OnClickOutside() { }
        protected virtual void OnReleaseOutside() { }
        protected virtual void OnDragOutside() { }
    }
}
