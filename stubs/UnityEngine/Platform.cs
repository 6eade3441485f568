// Stand-in for Unity's time, input, screen, device and application state: values the host sets, simulated time.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        // Frames are simulated at 30 a second; the loop does not sleep.
        internal static void Advance()
        {
            frameCount++;
            unscaledDeltaTime = Engine.FrameTime;
            deltaTime = Engine.FrameTime * timeScale;
            time += deltaTime;
            unscaledTime += Engine.FrameTime;
            realtimeSinceStartup += Engine.FrameTime;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public float updateInterval { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    public static class Input
    {
        static readonly Dictionary<string, float> _Axes = new Dictionary<string, float>();
        static bool _mouse, _lastMouse;

        public static Gyroscope gyro { get; } = new Gyroscope();
        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index) => touches[index];
        public static float GetAxis(string axisName) => _Axes.TryGetValue(axisName, out var v) ? v : 0;
        public static bool GetMouseButton(int button) => button == 0 && _mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && _mouse && !_lastMouse;
        public static bool GetMouseButtonUp(int button) => button == 0 && !_mouse && _lastMouse;

        // Host side: what the player does before the next frame.
        public static void SetAxis(string axisName, float value) => _Axes[axisName] = value;
        public static void SetMouse(bool pressed, Vector3 position)
        {
            _mouse = pressed;
            mousePosition = position;
        }

        internal static void EndFrame() => _lastMouse = _mouse;
    }

    public static class Screen
    {
        public static int width = 1920;
        public static int height = 1080;
        public static float dpi = 0;
        public static int sleepTimeout;
        public static bool autorotateToLandscapeLeft = true;
        public static bool autorotateToLandscapeRight = true;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static string deviceModel = "Weltavex host";
        public static int graphicsShaderLevel = 50;
        public static bool supportsGyroscope;
    }

    public static class Application
    {
        public static bool isEditor => false;
        public static bool isMobilePlatform;
        public static int targetFrameRate;
    }
}
