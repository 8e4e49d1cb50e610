// The device stand-in: runs the frames in real time and turns each input line into a touch, a message or a look at the screen.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using TALNETRO;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Start
{
    /// <summary>
    /// One line per touch. A name is an object's name or the end of its path ("Popup/button1"):
    /// <code>
    /// tap NAME              click the active Button, or flip the active Toggle, of that name or showing that text
    /// type NAME TEXT        put TEXT into the active InputField of that name
    /// slide NAME VALUE      move the active Slider of that name
    /// press X Y | move X Y | release    the finger on the screen (1080 x 1920, origin bottom left)
    /// send NAME METHOD [ARG]            call what the scene's Inspector wiring or an animation event calls
    /// background | foreground           the app leaves or comes back to the screen
    /// offers N              the offer network reports N credits the user earned (the next SuperSonic offer wall pays them)
    /// network off | network on          the phone loses or gets back its network: while off, every request and ping fails
    /// wait SECONDS          let that much game time pass before the next line
    /// screen                print the open panel, the popups, the end-of-game board, the game and the loader
    ///                       with their texts and controls, and the strip's tickets
    /// quit                  end (so does the end of the input)
    /// </code>
    /// </summary>
    public class Device
    {
        private readonly TextWriter _out;
        private float _resumeAt;
        private bool _quit;

        public Device(TextWriter output)
        {
            _out = output;
        }

        /// <summary>Steps the frames in real time and runs the input's lines between them.</summary>
        public void Run(TextReader input)
        {
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = input.ReadLine()) != null;)
                {
                    lines.Add(line);
                }
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            Stopwatch clock = Stopwatch.StartNew();
            double played = 0;
            while (!_quit)
            {
                while (!_quit && Time.realtimeSinceStartup >= _resumeAt && lines.TryTake(out string line))
                {
                    Execute(line);
                }
                if (_quit || lines.IsCompleted && Time.realtimeSinceStartup >= _resumeAt)
                {
                    break;
                }
                EngineLoop.Step();
                played += EngineLoop.FrameTime;
                double ahead = played - clock.Elapsed.TotalSeconds;
                if (ahead > 0)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
        }

        /// <summary>Runs one input line; an exception its handler throws is logged, as the engine does, and the program goes on.</summary>
        public void Execute(string line)
        {
            try
            {
                Handle(line);
            }
            catch (Exception ex)
            {
                UnityEngine.Debug.LogException(ex);
            }
        }

        private void Handle(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.ElementAtOrDefault(2);
            string name = words.ElementAtOrDefault(1);
            switch (words.FirstOrDefault())
            {
                case null:
                    break;
                case "tap":
                    Selectable target = Find<Selectable>(rest == null ? name : name + " " + rest, s => s is Button || s is Toggle);
                    if (target is Button button)
                    {
                        button.OnPointerClick(null);
                    }
                    else if (target is Toggle toggle)
                    {
                        toggle.OnPointerClick(null);
                    }
                    break;
                case "type":
                    InputField field = Find<InputField>(name, f => true);
                    if (field != null)
                    {
                        field.text = rest ?? string.Empty;
                    }
                    break;
                case "slide":
                    Slider slider = Find<Slider>(name, s => true);
                    if (slider != null)
                    {
                        slider.value = float.Parse(rest, CultureInfo.InvariantCulture);
                    }
                    break;
                case "press":
                case "move":
                    Vector3 point = new Vector3(float.Parse(name, CultureInfo.InvariantCulture), float.Parse(rest, CultureInfo.InvariantCulture), 0f);
                    if (words[0] == "press")
                    {
                        Input.PointerDown(point);
                    }
                    else
                    {
                        Input.PointerMove(point);
                    }
                    break;
                case "release":
                    Input.PointerUp();
                    break;
                case "send":
                    Send(name, rest);
                    break;
                case "background":
                case "foreground":
                    EngineLoop.Pause(words[0] == "background");
                    break;
                case "offers":
                    IronSource.Agent.PendingOfferwallCredits += int.Parse(name, CultureInfo.InvariantCulture);
                    break;
                case "network":
                    Application.internetReachability = name == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "wait":
                    _resumeAt = Time.realtimeSinceStartup + float.Parse(name, CultureInfo.InvariantCulture);
                    break;
                case "screen":
                    _out.Write(Screen());
                    break;
                case "quit":
                    _quit = true;
                    break;
                default:
                    _out.WriteLine("unknown line: " + line);
                    break;
            }
        }

        /// <summary>The open panel, the popups, the game and the loader with every text they show, and the strip's tickets.</summary>
        public string Screen()
        {
            var screen = new StringBuilder();
            PanelManager panels = Object.FindObjectOfType<PanelManager>();
            Panel panel = panels == null ? null : panels.currentPanel;
            screen.AppendLine("panel " + (panels == null ? PANEL.NONE : panels.type) + (panel == null || !panel.gameObject.activeInHierarchy ? string.Empty : Texts(panel.gameObject)));
            foreach (Component popup in Object.FindObjectsOfType<Popup>().Cast<Component>().Concat(Object.FindObjectsOfType<StaticPopup>()))
            {
                screen.AppendLine("popup " + popup.name + Texts(popup.gameObject));
            }
            foreach (ClickableObject board in Object.FindObjectsOfType<ClickableObject>())
            {
                screen.AppendLine("board " + string.Join(" / ", board.lines.Select(line => line.text).Where(text => !string.IsNullOrEmpty(text))));
            }
            InGameUI ingame = Object.FindObjectOfType<InGameUI>();
            DDGameManager game = Object.FindObjectOfType<DDGameManager>();
            if (ingame != null || game != null && PlatformPanelManager.Instance.currentScene == SCENE.GAME)
            {
                screen.AppendLine("game" + (ingame == null ? string.Empty : Texts(ingame.gameObject)) + (game == null ? string.Empty : Texts(game.GameCanvas)));
            }
            Loading loading = Object.FindObjectOfType<Loading>();
            if (loading != null)
            {
                screen.AppendLine("loading");
            }
            StripBtnOnline strip = Object.FindObjectOfType<StripBtnOnline>();
            if (strip != null)
            {
                screen.AppendLine("strip tickets " + strip.ticketSize.text);
            }
            else if (Object.FindObjectOfType<StripBtnOffline>() != null)
            {
                screen.AppendLine("strip offline, tickets held " + Object.FindObjectOfType<StripPanel>().Online.ticketSize.text);
            }
            return screen.ToString();
        }

        /// <summary>Each active text under the object, as "name: text" on its own line, then the controls that take touches.</summary>
        private static string Texts(GameObject root)
        {
            var texts = new StringBuilder();
            foreach (Component c in root.GetComponentsInChildren<Component>())
            {
                string text = Shown(c);
                if (!string.IsNullOrEmpty(text))
                {
                    texts.Append("\n  " + c.name + ": " + text.Replace("\n", " / "));
                }
            }
            string[] controls = root.GetComponentsInChildren<Selectable>().Where(s => s.IsInteractable()).Select(Name).ToArray();
            return texts + (controls.Length == 0 ? string.Empty : "\n  controls: " + string.Join(" ", controls));
        }

        /// <summary>The text a Text, TextMeshProUGUI or InputField shows, or null.</summary>
        private static string Shown(Component c)
        {
            return c is Text t && t.enabled ? t.text : c is TextMeshProUGUI m && m.enabled ? m.text : c is InputField f ? f.text : null;
        }

        /// <summary>The active, interactable control of that name, or showing that text; those on popups first.</summary>
        private T Find<T>(string name, Func<T, bool> kind) where T : Selectable
        {
            T found = Object.FindObjectsOfType<T>()
                .Where(c => kind(c) && c.IsInteractable() && (Path(c.transform) == name || Path(c.transform).EndsWith("/" + name)
                    || c.GetComponentsInChildren<Component>().Any(label => Shown(label) == name)))
                .OrderBy(c => c.GetComponentInParent<Popup>() == null && c.GetComponentInParent<StaticPopup>() == null)
                .FirstOrDefault();
            if (found == null)
            {
                _out.WriteLine("nothing to touch named " + name);
            }
            return found;
        }

        private static string Path(Transform t)
        {
            return t.parent == null ? Name(t) : Path(t.parent) + "/" + Name(t);
        }

        /// <summary>The object's name; a prefab's copy goes by the prefab's name ("TutorialBtn(Clone)" is TutorialBtn).</summary>
        private static string Name(Component c)
        {
            return c.name.Replace("(Clone)", string.Empty);
        }

        /// <summary>Calls the method on the active object of that name, with the argument turned into the type it takes.</summary>
        private void Send(string name, string call)
        {
            string[] parts = (call ?? string.Empty).Split(new[] { ' ' }, 2);
            GameObject target = name == null ? null : GameObject.Find(name);
            MethodInfo method = target == null ? null : target.GetComponents<MonoBehaviour>()
                .SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .FirstOrDefault(m => m.Name == parts[0] && m.GetParameters().Length <= 1);
            if (method == null)
            {
                _out.WriteLine("nothing answers " + name + " " + parts[0]);
                return;
            }
            Type type = method.GetParameters().Select(p => p.ParameterType).FirstOrDefault();
            object arg = type == null || parts.Length < 2 ? null : type.IsEnum ? Enum.Parse(type, parts[1]) : Convert.ChangeType(parts[1], type, CultureInfo.InvariantCulture);
            target.SendMessage(parts[0], arg);
        }
    }
}
