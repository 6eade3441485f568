using System.IO;
using System.Linq;
using UnityEngine;

namespace Weltavex.Tests
{
    // One scene of the game, built by the example's builder and driven by a player's commands.
    public class Play
    {
        public readonly StringWriter Out = new StringWriter();
        private readonly Player _player;

        public Play(string prefsFile = null, bool phone = false)
        {
            Debug.Out = Out;
            SceneBuilder.Build(prefsFile, phone);
            _player = new Player(Out);
        }

        // Runs the commands and returns what they printed.
        public string Do(params string[] lines)
        {
            int start = Out.GetStringBuilder().Length;
            foreach (var line in lines)
                _player.Do(line);
            Xunit.Assert.Empty(Engine.Errors);
            return Out.ToString().Substring(start);
        }

        // A saved game: a prefs file holding the given keys and values.
        public static string Saved(params string[] pairs)
        {
            var values = new System.Collections.Generic.Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                values[pairs[i]] = pairs[i + 1];
            var file = Path.GetTempFileName();
            File.WriteAllText(file, System.Text.Json.JsonSerializer.Serialize(values));
            return file;
        }

        // Prefs pairs marking pieces unlocked, e.g. Unlocked(1001, 1013) for the whole Void theme.
        public static string[] Unlocked(int first, int last)
        {
            return Enumerable.Range(first, last - first + 1).SelectMany(k => new[] { k + "_IsUnlocked", "1" }).ToArray();
        }

        public static string[] Join(params string[][] parts) => parts.SelectMany(p => p).ToArray();

        // Runs frames until the condition holds, at most the given seconds of game time; steers when asked.
        public bool Until(System.Func<bool> condition, float seconds, bool fly = false)
        {
            for (int i = 0; i < seconds * 30 && !condition(); i++)
            {
                if (fly)
                    Steer();
                Engine.Frame();
            }
            return condition();
        }

        // Starts the game as a returning player would: past the first-run hint.
        public static Play Started(string prefsFile = null, bool phone = false)
        {
            var play = new Play(prefsFile, phone);
            play.Do("run 2.5", "click HintOK", "run 1");
            return play;
        }

        // Holds the keys toward the next obstacle's centre, frame by frame, as a player watching the screen does.
        public void Fly(float seconds)
        {
            for (int i = 0; i < seconds * 30; i++)
            {
                Steer();
                Engine.Frame();
            }
        }

        private static void Steer()
        {
            float x = 0, y = 0;
            var plane = PlaneController.Instance.transform;
            var next = CollisionSpawner.SpawnList.Find(c => c.transform.position.z > plane.position.z);
            if (GameManager.CurrStatus == GameManager.GameStatusEnum.Gaming && next != null)
            {
                Vector2 v = next.transform.position - plane.position;
                float target = v.magnitude > 0.3f ? (float)System.Math.Atan2(-v.x, v.y) * Mathf.Rad2Deg : next.transform.eulerAngles.z;
                float turn = ((target - plane.eulerAngles.z) % 180 + 270) % 180 - 90;
                x = Mathf.Clamp(-turn / 20, -1, 1);
                if (Mathf.Abs(turn) < 15)
                    y = Mathf.Clamp(Vector3.Dot(plane.up, v) * 2, -1, 1);
            }
            Input.SetAxis("Horizontal", x);
            Input.SetAxis("Vertical", InputManager.YInverse ? -y : y);
        }
    }
}
