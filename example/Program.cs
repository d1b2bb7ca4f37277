// The example host: does Unity's part. It loads a scene (Scenes.cs), runs the frames of the engine
// stand-in and turns input lines into mouse and keys. `dotnet run --project example [-- 1]`.
using System;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Program
    {
        const string Usage = "commands: mouse X Y | point X Y Z | press B | release B | click B | key K | button NAME | wait N | screen";

        public static void Main(string[] args)
        {
            // Only the scene number is parsed here, outside the try, so a non-numeric argument
            // ends the program before any input is read. The same number goes to Register, so `--
            // 1` also puts the legacy builder in slot 0.
            int scene = args.Length > 0 ? int.Parse(args[0]) : 0;
            Scenes.Register(scene);
            SceneManager.LoadScene(scene);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The split makes at most two pieces, the command word and everything after it. A
                // multi-word object name such as "button Build Apartment" therefore reaches Run
                // whole, and a blank line yields no words and is skipped.
                string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                // Missing arguments (a[0] past the end), unparsable numbers and unknown KeyCode
                // names surface as these three exception types and print the usage. Any other
                // exception leaves the loop and ends the program.
                try { Run(words[0], words.Length > 1 ? words[1].Trim() : ""); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) { Console.WriteLine(Usage); }
            }
        }

        /// <summary>
        /// The rest of the line is split again on spaces for the numeric arguments, while `button`
        /// takes the unsplit rest as one name.
        /// </summary>
        public static void Run(string command, string rest)
        {
            string[] a = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                // Moving the pointer runs no frame, so anything reacting to the position sees it
                // on the next press, click, key, button or wait.
                case "mouse": Input.mousePosition = new Vector3(F(a[0]), F(a[1]), 0); break;
                case "point":
                    // A world point goes through the main camera to screen coordinates, and depth
                    // is dropped so the pointer sits on the screen plane. For example, `point 0 0
                    // 0` puts the mouse where the world origin appears.
                    Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(F(a[0]), F(a[1]), F(a[2])));
                    Input.mousePosition = new Vector3(p.x, p.y, 0);
                    break;
                // One frame after the state change lets that frame's updates see the button going
                // down or up.
                case "press": case "release": Input.SetMouseButton(int.Parse(a[0]), command == "press"); PlayerLoop.RunFrame(); break;
                case "click": Click(int.Parse(a[0])); break;
                case "key": Input.PressKey(Enum.Parse<KeyCode>(a[0])); PlayerLoop.RunFrame(); break;
                case "button": PressButton(rest); break;
                // `wait N` runs N frames, and zero or a negative count runs none.
                case "wait": for (int i = int.Parse(a[0]); i > 0; i--) PlayerLoop.RunFrame(); break;
                case "screen": Console.Write(Screen()); break;
                default: Console.WriteLine(Usage); break;
            }
        }

        /// <summary>
        /// The invariant culture makes "1.5" parse with a decimal point whatever the machine's
        /// locale is.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        /// <summary>
        /// Down and up happen in two separate frames, so code that checks for a press and code that
        /// checks for a release each gets a frame of its own.
        /// </summary>
        static void Click(int button)
        {
            Input.SetMouseButton(button, true);
            PlayerLoop.RunFrame();
            Input.SetMouseButton(button, false);
            PlayerLoop.RunFrame();
        }

        /// <summary>Mouse on the centre of the UI object's rect, then a left click.</summary>
        static void PressButton(string name)
        {
            // Find returns only active objects, and the cast gives null for an object with a plain
            // Transform, so a hidden or non-UI name both get the message below.
            RectTransform rect = GameObject.Find(name)?.transform as RectTransform;
            if (rect == null) { Console.WriteLine("no active UI object called " + name); return; }
            Vector3 scale = rect.lossyScale;
            // The pivot is moved to the rect's centre in world units. For the minimap (pivot (0.5,
            // 0), size (60, 500), scale 1, at (1230, 100)), the offset is (0, 250), so the click
            // lands at (1230, 350).
            Input.mousePosition = rect.position + new Vector3((0.5f - rect.pivot.x) * rect.sizeDelta.x * scale.x, (0.5f - rect.pivot.y) * rect.sizeDelta.y * scale.y, 0);
            Click(0);
        }

        /// <summary>What a player sees: active texts by object name, what OnGUI and DrawMesh drew last frame, renderers.</summary>
        public static string Screen()
        {
            // Each kind of entry gets its own line prefix ("text", "label", "texture", "mesh",
            // "renderer"), so the output can be searched by kind.
            var s = new StringBuilder();
            // Newlines inside a text are written as \n so each text stays on one output line, and
            // a null text prints as empty after the colon.
            foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>())
                if (t.isActiveAndEnabled) s.AppendLine("text " + t.name + ": " + t.text?.Replace("\n", "\\n"));
            foreach (TextMeshProUGUI t in UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>())
                if (t.isActiveAndEnabled) s.AppendLine("text " + t.name + ": " + t.text?.Replace("\n", "\\n"));
            // Labels, textures and meshes are the records of the last frame, so `screen` right
            // after `mouse` still shows the frame before the move.
            foreach (var label in GUI.drawnLabels) s.AppendLine("label " + label.text + " at " + R(label.rect));
            foreach (var texture in GUI.drawnTextures) s.AppendLine("texture " + texture.texture?.name + " at " + R(texture.rect));
            foreach (var mesh in Graphics.drawn) s.AppendLine("mesh of " + mesh.mesh?.vertices?.Length + " vertices at " + V(mesh.position));
            // Only renderers active in the hierarchy are listed, with the world position and the
            // main camera's screen position rounded to whole pixels.
            foreach (Renderer r in UnityEngine.Object.FindObjectsOfType<Renderer>())
                if (r.gameObject.activeInHierarchy) s.AppendLine("renderer " + r.name + " at " + V(r.transform.position) + " on screen " + V2(Camera.main.WorldToScreenPoint(r.transform.position)));
            return s.ToString();
        }

        /// <summary>
        /// Rects print with at most one decimal and world vectors with at most two, in invariant
        /// culture, so the output is the same in any locale.
        /// </summary>
        static string R(Rect r) { return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}) size ({2:0.#}, {3:0.#})", r.x, r.y, r.width, r.height); }

        static string V2(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0}, {1:0})", v.x, v.y); }

        static string V(Vector3 v) { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", v.x, v.y, v.z); }
    }
}
