// Stand-in for Unity's rendering, audio and physics components: they hold values; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine.FindAll<Camera>())
                    if (c.isActiveAndEnabled) return c;
                return null;
            }
        }

        // Nothing is projected: world and screen points are the same here.
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            return true;
        }
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public static class RenderSettings
    {
        public static Color fogColor;
        public static float fogStartDistance;
        public static float fogEndDistance;
    }

    public static class Shader
    {
        static readonly List<string> _Names = new List<string>();

        public static int PropertyToID(string name)
        {
            if (!_Names.Contains(name)) _Names.Add(name);
            return _Names.IndexOf(name);
        }

        internal static string Name(int id) => _Names[id];
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public float GetFloat(string name) => _properties.TryGetValue(name, out var v) ? (float)v : 0;
        public void SetFloat(string name, float value) => _properties[name] = value;
        public void SetFloat(int id, float value) => SetFloat(Shader.Name(id), value);
        public Color GetColor(string name) => _properties.TryGetValue(name, out var v) ? (Color)v : Color.white;
        public void SetColor(string name, Color value) => _properties[name] = value;
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Sprite : Object
    {
    }

    public class Texture2D : Object
    {
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName) { }
    }

    public class GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    public class GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    public class Gradient
    {
        public GradientColorKey[] colorKeys;
        public GradientAlphaKey[] alphaKeys;

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }
    }

    public class ParticleSystem : Component
    {
        bool _colorOverLifetime;
        MinMaxGradient _lifetimeColor;

        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }

        public ColorOverLifetimeModule colorOverLifetime => new ColorOverLifetimeModule(this);

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void Clear() { }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem _system;

            internal ColorOverLifetimeModule(ParticleSystem system) { _system = system; }

            public bool enabled { get => _system._colorOverLifetime; set => _system._colorOverLifetime = value; }
            public MinMaxGradient color { get => _system._lifetimeColor; set => _system._lifetimeColor = value; }
        }

        public struct MinMaxGradient
        {
            public Gradient gradient;

            public MinMaxGradient(Gradient gradient) { this.gradient = gradient; }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void UnPause() => isPlaying = clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool Contains(Vector3 worldPoint) => false;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Contains(Vector3 worldPoint)
        {
            var p = transform.InverseTransformPoint(worldPoint) - center;
            return System.Math.Abs(p.x) <= size.x / 2 && System.Math.Abs(p.y) <= size.y / 2 && System.Math.Abs(p.z) <= size.z / 2;
        }
    }

    public class Rigidbody : Component
    {
    }

    public class Collision
    {
        public GameObject gameObject;
    }
}
