// Stand-in for the Unity engine: the frame loop, time, input and screen that the host drives.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>Runs frames for the host: the stand-in's replacement of Unity's player.</summary>
    public static class PlayerLoop
    {
        internal static bool s_InFrame;

        /// <summary>
        /// One frame: button clicks, Start, Update, coroutines, LateUpdate, OnGUI, then the
        /// destroys and a pending scene load. Behaviours run in the order they were created.
        /// </summary>
        public static void RunFrame()
        {
            s_InFrame = true;
            Time.Advance();
            Input.BeginFrame();
            Graphics.drawn.Clear();
            GUI.drawnLabels.Clear();
            GUI.drawnTextures.Clear();
            ClickButtons();
            ForEach(mb => !mb.m_Started, mb => { mb.m_Started = true; MonoBehaviour.SendMessage(mb, "Start"); });
            ForEach(mb => mb.m_Started, mb => MonoBehaviour.SendMessage(mb, "Update"));
            foreach (MonoBehaviour mb in MonoBehaviour.s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy) mb.StepCoroutines();
            }
            ForEach(mb => mb.m_Started, mb => MonoBehaviour.SendMessage(mb, "LateUpdate"));
            ForEach(mb => mb.m_Started, mb => MonoBehaviour.SendMessage(mb, "OnGUI"));
            Object.DestroyPending();
            Input.EndFrame();
            s_InFrame = false;
            SceneManagement.SceneManager.LoadPending();
        }

        static void ForEach(System.Func<MonoBehaviour, bool> filter, System.Action<MonoBehaviour> action)
        {
            foreach (MonoBehaviour mb in MonoBehaviour.s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed && mb.isActiveAndEnabled && filter(mb)) action(mb);
            }
        }

        /// <summary>The event system: a left release over an active, interactable button clicks the topmost one.</summary>
        static void ClickButtons()
        {
            if (!Input.GetMouseButtonUp(0)) return;
            Vector3[] corners = new Vector3[4];
            Button button = MonoBehaviour.s_Behaviours.OfType<Button>().LastOrDefault(b =>
            {
                if (!b.isActiveAndEnabled || !b.interactable) return false;
                ((RectTransform)b.transform).GetPixelCorners(corners);
                Vector3 mouse = Input.mousePosition;
                return mouse.x >= corners[0].x && mouse.x < corners[2].x && mouse.y >= corners[0].y && mouse.y < corners[2].y;
            });
            if (button != null)
            {
                try { button.onClick.Invoke(); }
                catch (System.Exception e) { Debug.LogException(e); }
            }
        }
    }

    public static class Time
    {
        static float s_DeltaTime = 1f / 60f;

        /// <summary>Fixed per frame; the host may set it.</summary>
        public static float deltaTime { get { return s_DeltaTime; } set { s_DeltaTime = value; } }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            timeSinceLevelLoad += s_DeltaTime;
        }
    }

    /// <summary>The host sets the mouse and queues button and key changes for the next frame.</summary>
    public static class Input
    {
        static readonly List<(int button, bool down)> s_QueuedButtons = new List<(int, bool)>();
        static readonly List<KeyCode> s_QueuedKeys = new List<KeyCode>();
        static readonly bool[] s_Held = new bool[3], s_Down = new bool[3], s_Up = new bool[3];
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }

        public static void SetMouseButton(int button, bool down) { s_QueuedButtons.Add((button, down)); }
        public static void PressKey(KeyCode key) { s_QueuedKeys.Add(key); }

        public static bool GetMouseButton(int button) { return s_Held[button]; }
        public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return s_Up[button]; }
        public static bool GetKeyDown(KeyCode key) { return s_KeysDown.Contains(key); }

        internal static void BeginFrame()
        {
            foreach ((int button, bool down) in s_QueuedButtons)
            {
                if (down && !s_Held[button]) s_Down[button] = true;
                if (!down && s_Held[button]) s_Up[button] = true;
                s_Held[button] = down;
            }
            s_QueuedButtons.Clear();
            s_KeysDown.UnionWith(s_QueuedKeys);
            s_QueuedKeys.Clear();
        }

        internal static void EndFrame()
        {
            System.Array.Clear(s_Down, 0, 3);
            System.Array.Clear(s_Up, 0, 3);
            s_KeysDown.Clear();
        }
    }

    public enum KeyCode { A = 97, D = 100 }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<int, System.Action> s_Builders = new Dictionary<int, System.Action>();
        static int s_Pending = -1;

        /// <summary>Host: the builder that creates the objects scene index held.</summary>
        public static void RegisterScene(int index, System.Action build) { s_Builders[index] = build; }

        /// <summary>Destroys every object and builds the scene; inside a frame, at its end.</summary>
        public static void LoadScene(int index)
        {
            s_Pending = index;
            if (!PlayerLoop.s_InFrame) LoadPending();
        }

        internal static void LoadPending()
        {
            if (s_Pending < 0) return;
            int index = s_Pending;
            s_Pending = -1;
            Object.DestroyAll();
            Time.timeSinceLevelLoad = 0;
            s_Builders[index]();
        }
    }
}
