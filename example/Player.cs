using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Weltavex
{
    // A player's typed commands, turned into the input Unity would get.
    public class Player
    {
        private readonly TextWriter _out;
        private Vector2[] _fingers;

        public Player(TextWriter output)
        {
            _out = output;
        }

        public bool Do(string line)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return true;
            switch (words[0])
            {
                case "click" when words.Length > 1:
                    Click(words[1]);
                    break;
                case "toggle" when words.Length > 1:
                    Toggle(words[1]);
                    break;
                case "swipe" when words.Length > 1:
                    Swipe(words[1]);
                    break;
                case "hold":
                    Input.SetAxis("Horizontal", words.Contains("left") ? -1 : words.Contains("right") ? 1 : 0);
                    Input.SetAxis("Vertical", words.Contains("up") ? 1 : words.Contains("down") ? -1 : 0);
                    break;
                case "drag" when Numbers(words, 2):
                    Drag(Number(words[1]), Number(words[2]));
                    break;
                case "release":
                    Release();
                    break;
                case "tilt" when Numbers(words, 2):
                    if (!Application.isMobilePlatform)
                        _out.WriteLine("Cannot tilt: not a phone (start with --phone)");
                    else
                        Input.gyro.attitude = Quaternion.Euler(Number(words[1]), 0, Number(words[2]));
                    break;
                case "run" when Numbers(words, 1):
                    Engine.Run(Number(words[1]));
                    break;
                case "screen":
                    Screen();
                    break;
                case "quit":
                    return false;
                default:
                    _out.WriteLine("Commands: click NAME, toggle NAME, swipe left|right|up|down, hold [up|down] [left|right], " +
                        "drag DY0 DY1 (phone), release, tilt PITCH ROLL (phone), run SECONDS, screen, quit");
                    break;
            }
            return true;
        }

        private static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

        // A command missing its numbers, or given words for them, gets the list of commands.
        private static bool Numbers(string[] words, int count) =>
            words.Length > count && words.Skip(1).Take(count).All(w => float.TryParse(w, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out _));

        // A click reaches a button only where a real touch could: shown, interactable, not under a closed widget.
        private static string Refusal(Selectable s)
        {
            if (s == null)
                return "no such control";
            if (!s.gameObject.activeInHierarchy)
                return "hidden";
            if (!s.interactable)
                return "not interactable";
            if (s.GetComponentsInParent<CanvasGroup>().Any(cg => !cg.blocksRaycasts))
                return "behind a closed widget";
            return null;
        }

        // The control of that name a touch can reach, or null after saying why none can.
        private T Reach<T>(string name, string verb) where T : Selectable
        {
            var all = Engine.FindAll<T>().Where(s => s.name == name).ToList();
            var control = all.FirstOrDefault(s => Refusal(s) == null);
            if (control == null)
                _out.WriteLine("Cannot " + verb + " " + name + ": " + Refusal(all.FirstOrDefault()));
            return control;
        }

        private void Click(string name)
        {
            var button = Reach<Button>(name, "click");
            if (button == null)
                return;
            button.onClick.Invoke();
            Engine.Frame();
        }

        private void Toggle(string name)
        {
            var toggle = Reach<Toggle>(name, "toggle");
            if (toggle == null)
                return;
            toggle.isOn = toggle.group != null || !toggle.isOn;
            Engine.Frame();
        }

        // One finger (the mouse on a desktop) moves a third of the screen in a few frames.
        private void Swipe(string direction)
        {
            var from = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            float d = UnityEngine.Screen.height / 3f;
            var to = from + (direction == "left" ? new Vector2(-d, 0) : direction == "right" ? new Vector2(d, 0) : direction == "up" ? new Vector2(0, d) : new Vector2(0, -d));
            for (int i = 0; i <= 4; i++)
            {
                var pos = Vector2.Lerp(from, to, i / 4f);
                var phase = i == 0 ? TouchPhase.Began : i == 4 ? TouchPhase.Ended : TouchPhase.Moved;
                if (Application.isMobilePlatform)
                    Input.touches = new[] { new Touch { fingerId = 0, position = pos, phase = phase } };
                else
                    Input.SetMouse(i < 4, pos);
                Engine.Frame();
            }
            Input.touches = new Touch[0];
            Engine.Frame();
        }

        // Two fingers, at a fifth of the screen from each side, each moved up or down by a share of the height.
        private void Drag(float dy0, float dy1)
        {
            if (!Application.isMobilePlatform)
            {
                _out.WriteLine("Cannot drag: not a phone (start with --phone)");
                return;
            }
            float w = UnityEngine.Screen.width, h = UnityEngine.Screen.height;
            var start = new[] { new Vector2(w * 0.2f, h * 0.4f), new Vector2(w * 0.8f, h * 0.4f) };
            if (_fingers == null)
            {
                _fingers = start;
                SetFingers(TouchPhase.Began);
            }
            _fingers = new[] { start[0] + new Vector2(0, dy0 * h), start[1] + new Vector2(0, dy1 * h) };
            SetFingers(TouchPhase.Moved);
        }

        private void Release()
        {
            if (_fingers == null)
                return;
            SetFingers(TouchPhase.Ended);
            _fingers = null;
            Input.touches = new Touch[0];
            Engine.Frame();
        }

        private void SetFingers(TouchPhase phase)
        {
            Input.touches = _fingers.Select((p, i) => new Touch { fingerId = i, position = p, phase = phase }).ToArray();
            Engine.Frame();
            if (phase != TouchPhase.Ended)
                Input.touches = _fingers.Select((p, i) => new Touch { fingerId = i, position = p, phase = TouchPhase.Stationary }).ToArray();
        }

        private void Screen()
        {
            foreach (var text in Engine.FindAll<Text>().Where(Visible))
            {
                if (text.text.Length > 0)
                    _out.WriteLine("[" + text.name + "] " + text.text);
            }
            var plane = PlaneController.Instance.transform;
            _out.WriteLine("Status " + GameManager.CurrStatus + ", " + GameManager.CurrGameType + ", theme " + GameManager.CurrTheme +
                ", score " + GameManager.Score + (GameManager.Pause ? ", paused" : ""));
            _out.WriteLine("Plane at " + plane.position + ", roll " + plane.eulerAngles.z.ToString("F0"));
            foreach (var t in Engine.FindAll<FlowText>().Where(t => t.gameObject.activeInHierarchy && t.transform.position.z > plane.position.z))
                _out.WriteLine("Text " + (t.transform.position.z - plane.position.z).ToString("F1") + " ahead: " + t.TMPRO.text);
            foreach (var c in CollisionSpawner.SpawnList.Where(c => c.transform.position.z > plane.position.z).Take(3))
            {
                _out.WriteLine("Ahead " + (c.transform.position.z - plane.position.z).ToString("F1") + ": " + c.GetType().Name +
                    " at " + (Vector2)c.transform.position + ", roll " + c.transform.eulerAngles.z.ToString("F0"));
            }
        }

        private static bool Visible(Component c) => c.gameObject.activeInHierarchy && c.GetComponentsInParent<CanvasGroup>().All(cg => cg.alpha > 0.01f);
    }
}
