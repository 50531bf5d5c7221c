/*
 * Main reads the options, points the engine host at the data path, prefs file and layer names,
 * registers scene 0 and the built game scene as scene 1, then loads scene 0. It then reads
 * actions, one per line, from a file or standard input, echoes each one and performs it by
 * stepping 1/60 s frames. Reading ends at end of input, on a quit action, on a quit request or at
 * the time limit.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Plays Unity's part for the game: loads scene 0, steps frames at 60 per simulated second and
    /// turns the player's input, one action a line, into head turns, nods, clicks, keys and touches.
    /// </summary>
    public static class Start
    {
        const float Frame = 1f / 60f;

        /// <summary>
        /// Kept between actions: every Step turns the head toward it, and both nod and a look at an
        /// unknown name clear it.
        /// </summary>
        static Transform _lookAt;
        static float _timeLimit = 600f;

        public static int Main(string[] args)
        {
            string inputPath = null;
            var offline = false;
            var prefs = Path.Combine(Path.GetTempPath(), "gaze-shooter-prefs.txt");
            // An option that takes a value reads the next argument and skips it; any other
            // argument is the input path, with the last one winning.
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--offline": offline = true; break;
                    case "--sheets": GoogleDocs.GSLoader.UrlFormat = args[++i]; break;
                    case "--prefs": prefs = args[++i]; break;
                    case "--time-limit": _timeLimit = float.Parse(args[++i], CultureInfo.InvariantCulture); break;
                    default: inputPath = args[i]; break;
                }
            }

            EngineHost.DataPath = FindDataPath();
            EngineHost.PlayerPrefsPath = prefs;
            EngineHost.SetLayerNames(GameScene.Layers);
            EngineHost.RegisterScene(0, () => new GameObject("MockScene").AddComponent<MockScene>());
            EngineHost.RegisterScene(1, () => GameScene.Build(offline));
            Application.LoadLevel(0);

            var input = inputPath == null ? Console.In : new StreamReader(inputPath);
            string line;
            while ((line = input.ReadLine()) != null && !Stopped())
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                Console.WriteLine("> " + line);
                // Splits into at most two parts, the verb and the rest, so a path or name
                // containing spaces stays one argument; Perform returns false on quit, which ends
                // reading.
                if (!Perform(line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries)))
                    break;
            }
            Console.WriteLine("> end at {0:0.00} s", Time.realtimeSinceStartup);
            return 0;
        }

        static bool Stopped()
        {
            return EngineHost.QuitRequested || Time.realtimeSinceStartup >= _timeLimit;
        }

        static bool Perform(string[] action)
        {
            var argument = action.Length > 1 ? action[1].Trim() : string.Empty;
            switch (action[0])
            {
                case "wait":
                    Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    break;
                case "look":
                    var target = GameObject.Find(argument);
                    // An unknown name clears the target and resets the head to the rig's forward;
                    // either way, one frame is stepped.
                    _lookAt = target == null ? null : target.transform;
                    if (target == null)
                        Head.localRotation = Quaternion.identity;
                    Step();
                    break;
                case "nod":
                    Nod();
                    break;
                case "click":
                    var button = GameObject.Find(argument);
                    if (button == null)
                        Console.WriteLine("> '{0}' not found", argument);
                    else
                        EngineHost.Click(button);
                    Step();
                    // Checked after the frame that follows the click, so the printed state
                    // reflects that frame.
                    var selectable = button == null ? null : button.GetComponent<UnityEngine.UI.Selectable>();
                    if (selectable != null)
                        Console.WriteLine("> '{0}' interactable: {1}", argument, selectable.IsInteractable());
                    break;
                case "key":
                    // The name must match a KeyCode member exactly, as in "key Escape"; the key
                    // stays down for exactly one frame.
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), argument);
                    EngineHost.SetKey(key, true);
                    Step();
                    EngineHost.SetKey(key, false);
                    break;
                case "touch":
                    EngineHost.TouchCount = 1;
                    Run(float.Parse(argument, CultureInfo.InvariantCulture));
                    EngineHost.TouchCount = 0;
                    break;
                case "quit":
                    return false;
                default:
                    Console.WriteLine("> unknown action '{0}'", action[0]);
                    break;
            }
            return true;
        }

        static Transform Head
        {
            get { return Camera.main.transform; }
        }

        /// <summary>
        /// The head dips 30 degrees and comes back up within one second, facing along the rig.
        /// </summary>
        static void Nod()
        {
            // Cleared so that later Steps leave the head facing forward; the loop below steps the
            // host directly, bypassing Step's re-aim.
            _lookAt = null;
            // About 60 frames with t running from 0 toward 1: the pitch is 0 at the start, 30
            // degrees at t 0.5 and near 0 again at the end.
            for (float t = 0; t < 1f; t += Frame)
            {
                Head.localRotation = Quaternion.Euler(30f * Mathf.Sin(Mathf.PI * t), 0, 0);
                EngineHost.Step(Frame);
            }
            Head.localRotation = Quaternion.identity;
        }

        static void Run(float seconds)
        {
            // Half a frame of slack keeps float drift from adding a step: Run(1) steps 60 frames
            // and Run(0.5) steps 30.
            for (float t = 0; t < seconds - Frame / 2 && !Stopped(); t += Frame)
                Step();
        }

        static void Step()
        {
            // Re-aimed before each frame because the rig moves; skipped while no camera is tagged
            // MainCamera.
            if (_lookAt != null && Camera.main != null)
                Head.rotation = Quaternion.LookRotation(_lookAt.position - Head.position);
            EngineHost.Step(Frame);
        }

        static string FindDataPath()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            // Walks up from the program's base directory to the first folder holding
            // src/Assembly-CSharp.csproj; if none is found, the relative path src is used.
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "src", "Assembly-CSharp.csproj")))
                dir = dir.Parent;
            return dir == null ? "src" : Path.Combine(dir.FullName, "src");
        }
    }
}
