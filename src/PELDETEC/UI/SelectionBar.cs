/*
 * Pops up a grid of RoomTemplateSelector buttons, one per template, for whichever object called
 * it, under an arrow moved to the caller's x position. Open first closes any current set. It then
 * lays the new buttons out in rows of up to m_MaxElementCount.x. Finally it either grows the
 * background and scales the buttons up one after another with a sound each, or sets the final size
 * at once. Close shrinks and destroys the buttons in the same staggered way and collapses the
 * background to zero height. m_Caller records which caller owns the bar, so Toggle closes for the
 * same caller and switches for another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PELDETEC.Essentials;

namespace PELDETEC.UI
{

    public class SelectionBar : AdvancedButton
    {

        //=== Fields ===//
        public Vector2Int m_MaxElementCount;
        public Vector2Int m_Border;
        public Vector2Int m_Size;
        public GameObject m_ButtonPrefab;
        public SoundPackage m_ButtonPlopSounds;

        public AnimationCurve m_Scaling = new AnimationCurve(new Keyframe[]{ new Keyframe(0, 0), new Keyframe(1, 1) });
        public float m_OpenOffset = 0.25f;
        public float m_OpenSpeed = 6.0f;
        public float m_CloseOffset = 0.1f;
        public float m_CloseSpeed = 14.0f;
        public float m_BackgroundSpeed = 4.0f;


        public RectTransform m_Arrow;
        private bool m_Open;
        private GameObject m_Caller;
        private GameObject[] m_Buttons;
        private Coroutine m_Coroutine;
        private Coroutine m_OpenCoroutine;


        //=== Unity Functions ===//
        void Start()
        {
            m_RectTransform = GetComponent<RectTransform>();
        }


        //=== Templates Handling ===//
        public void Open(GameObject caller, RoomTemplate[] templates, bool animate = true)
        {
            // The old buttons start shrinking here. AnimateClose holds its own reference to the
            // old array, so replacing m_Buttons below does not stop it destroying them.
            if(m_Caller != null)
            {
                Close(m_Caller, animate);
            }

            // Stops the background resize, the one that Close has just started too; the closing
            // buttons' scale coroutines are not tracked and run to completion.
            if(m_Coroutine != null)
            {
                StopCoroutine(m_Coroutine);
            }

            m_Arrow.gameObject.SetActive(true);
            Vector3 arrowPosition = m_Arrow.position;
            arrowPosition.x = caller.transform.position.x;
            m_Arrow.position = arrowPosition;

            m_Caller = caller;

            // E.g. 7 templates at 3 per row give 3 rows, the last holding one button. Zero
            // templates give 0 rows and no buttons.
            var rows = Mathf.CeilToInt((float)templates.Length / m_MaxElementCount.x);
            var templateCounter = 0;
            // Spacing covers the bar width minus both side borders and one button width. E.g.
            // width 300, border 10, button 60 and 3 per row: width 220 and xStep 110, leaving 10
            // clear at each side.
            var width = m_Size.x - (m_Border.x * 2) - m_ButtonPrefab.GetComponent<RectTransform>().sizeDelta.x;
            var xStep = width / (m_MaxElementCount.x - 1);
            // E.g. m_Size.y 80, border 10 and 2 rows: height 150 and yStep 75, with rows stacking
            // toward positive y.
            var height = ((float)m_Size.y * rows) - m_Border.y;
            var yStep = height / rows;

            m_Buttons = new GameObject[templates.Length];

            for(int j = 0 ; j < rows ; ++j)
            {
                for(int i = 0 ; i < m_MaxElementCount.x ; ++i)
                {
                    if(templateCounter < templates.Length)
                    {
                        Vector3 pos = m_RectTransform.anchoredPosition3D + new Vector3(xStep * i, yStep * j, 0.0f);
                        m_Buttons[templateCounter] = Instantiate(m_ButtonPrefab);
                        m_Buttons[templateCounter].transform.SetParent(transform);
                        var rt = m_Buttons[templateCounter].GetComponent<RectTransform>();
                        // Adding half the button size plus the border moves each button in from
                        // the corner of its cell.
                        rt.anchoredPosition3D = pos + new Vector3((rt.sizeDelta.x * 0.5f) + m_Border.x, (rt.sizeDelta.y * 0.5f) + m_Border.y, 0.0f);
                        rt.localRotation = Quaternion.identity;
                        rt.localScale = Vector3.one;
                        m_Buttons[templateCounter].GetComponent<RoomTemplateSelector>().SetTemplate(templates[templateCounter]);
                        ++templateCounter;
                    }

                }
            }

            if(animate)
            {
                // Background grows from its current size to m_Size.x wide and m_Size.y per row
                // tall.
                m_Coroutine = StartCoroutine(AnimateBackground(m_RectTransform.sizeDelta, new Vector3(m_Size.x, m_Size.y * rows)));
                m_OpenCoroutine = StartCoroutine(AnimateOpen(m_Buttons));
            }
            else
            {
                m_RectTransform.sizeDelta = new Vector3(m_Size.x, m_Size.y * rows);
            }
        }

        IEnumerator AnimateBackground(Vector2 startSize, Vector2 endSize)
        {
            bool allReady = false;
            var t = 0.0f;

            while(!allReady)
            {
                // t advances by deltaTime times m_BackgroundSpeed, so speed 4 takes about 0.25 s.
                // The loop exits the frame after reaching 1, and the last line sets the exact
                // size.
                var val = Mathf.Clamp(t, 0.0f, 1.0f);
                m_RectTransform.sizeDelta = Vector2.Lerp(startSize, endSize, val);

                if(val >= 1.0f)
                {
                    allReady = true;
                }

                t += Time.deltaTime * m_BackgroundSpeed;

                yield return null;
            }

            m_RectTransform.sizeDelta = endSize;
        }
        IEnumerator AnimateOpen(GameObject[] buttons)
        {
            var allOpen = false;
            var t = 0.0f;
            var played = new bool[buttons.Length];

            while(!allOpen)
            {
                for(int i = 0 ; i < buttons.Length ; ++i)
                {
                    // Button i starts i * m_OpenOffset later in t. With offset 0.25 and speed 6,
                    // each button takes about 0.17 s and starts about 0.04 s after the one before.
                    var value = Mathf.Clamp(t -(i * m_OpenOffset), 0.0f, 1.0f);
                    buttons[i].transform.localScale = Vector3.one * m_Scaling.Evaluate(value);

                    // Each button plays one sound once its progress passes 0.2. A float.MaxValue
                    // distance makes the fade factor about 0, so the package volume is used almost
                    // unchanged.
                    if(value > 0.2f && m_ButtonPlopSounds && !played[i])
                    {
                        Audio.PlayAtPosition2D(m_ButtonPlopSounds.GetRandom(), Vector3.zero, m_ButtonPlopSounds.m_Volume, float.MaxValue);
                        played[i] = true;
                    }

                    // Only the last button is checked, because with a non-negative offset it
                    // starts latest and so finishes last.
                    if(i == (buttons.Length -1)  && value >= 1.0f)
                    {
                        allOpen = true;
                    }
                }

                t += Time.deltaTime * m_OpenSpeed;

                yield return null;
            }

            // Sets exact scale 1 whatever value the curve ends on.
            for(int i = 0 ; i < buttons.Length ; ++i)
            {
                buttons[i].transform.localScale = Vector3.one;
            }
        }

        IEnumerator AnimateClose(GameObject[] buttons)
        {
            m_Arrow.gameObject.SetActive(false);
            var allClosed = false;
            var t = 0.0f;
            
            while(!allClosed)
            {
                for(int i = 0 ; i < buttons.Length ; ++i)
                {
                    var value = Mathf.Clamp(t -(i * m_CloseOffset), 0.0f, 1.0f);
                    // Evaluating at 1 - value runs the scaling curve backwards.
                    buttons[i].transform.localScale = Vector3.one * m_Scaling.Evaluate(1.0f - value);

                    if(i == (buttons.Length -1) && value >= 1.0f)
                    {
                        allClosed = true;
                    }
                }

                // With speed 14 and offset 0.1, each button shrinks in about 0.07 s, starting
                // about 0.007 s apart.
                t += Time.deltaTime * m_CloseSpeed;

                yield return null;
            }

            for(int i = 0 ; i < buttons.Length ; ++i)
            {
                Destroy(buttons[i]);
            }
        }


        //=== Closing ===//
        public void Close(GameObject caller, bool animate = true)
        {
            // Stops the running background resize so the collapse below does not fight it.
            if(m_Coroutine != null)
            {
                StopCoroutine(m_Coroutine);
            }

            // The buttons' open animation stops before they shrink and are destroyed.
            if(m_OpenCoroutine != null)
            {
                StopCoroutine(m_OpenCoroutine);
            }

            if(animate)
            {
                // Collapses the height to zero but keeps the current width.
                m_Coroutine = StartCoroutine(AnimateBackground(m_RectTransform.sizeDelta, new Vector2(m_RectTransform.sizeDelta.x, 0.0f)));
                // Not stored, so nothing stops it; the buttons it shrinks are destroyed when it
                // finishes.
                StartCoroutine(AnimateClose(m_Buttons));
            }
            else
            {
                // Destroy takes effect at the end of the frame.
                for(int i = 0 ; i < m_Buttons.Length ; ++i)
                {
                    Destroy(m_Buttons[i]);
                }
                m_RectTransform.sizeDelta = Vector3.zero;
                m_Arrow.gameObject.SetActive(false);
            }

            // With no caller, the next Toggle from any object opens the bar.
            m_Caller = null;
        }


        //=== Exiting ===//
        protected override void OnClickOutside()
        {

        }

        protected override void OnDragOutside()
        {

        }


        //=== Public Helper Methods ===//
        public void Toggle(GameObject caller, RoomTemplate[] templates, bool animate = true)
        {
            // E.g. with A's set open, Toggle from A closes it, while Toggle from B opens B's set
            // and Open closes A's first.
            if(m_Caller != caller)
            {
                Open(caller, templates, animate);
            }
            else
            {
                Close(caller, animate);
            }
        }

        public bool IsCaller(GameObject caller)
        {
            return m_Caller == caller;
        }

    }

}
