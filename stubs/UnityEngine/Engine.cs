// Stand-in for Unity's player loop, run by the host program: lifecycle messages, frames, cloning, triggers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> _Objects = new List<GameObject>();
        static readonly Dictionary<(Type, string), MethodInfo> _Messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<(Collider, Collider)> _Touching = new HashSet<(Collider, Collider)>();

        public static bool Loaded { get; private set; }

        // Exceptions thrown by scripts: Unity logs them and goes on, and so does this loop.
        public static readonly List<Exception> Errors = new List<Exception>();

        // The host has built the scene: Awake (all first), then OnEnable, on everything active.
        public static void LoadScene()
        {
            Loaded = true;
            Activate(Live().SelectMany(g => g._components).ToList());
        }

        public static void Frame()
        {
            Time.Advance();
            foreach (var c in Behaviours())
            {
                if (!c._started && c.isActiveAndEnabled)
                {
                    c._started = true;
                    Send(c, "Start");
                }
            }
            // Unity runs no fixed step while time stands still.
            if (Time.timeScale > 0)
            {
                foreach (var c in Behaviours()) Send(c, "FixedUpdate");
                CheckTriggers();
            }
            foreach (var c in Behaviours()) Send(c, "Update");
            foreach (var c in Behaviours()) Send(c, "LateUpdate");
            Input.EndFrame();
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
        }

        // What a phone sends when the game goes to the background.
        public static void ApplicationPause(bool pause)
        {
            foreach (var c in Behaviours()) Send(c, "OnApplicationPause", pause);
        }

        public static IEnumerable<T> FindAll<T>() where T : Component => Live().SelectMany(g => g._components.OfType<T>()).ToList();

        static List<GameObject> Live() => _Objects.Where(g => !g._destroyed).ToList();

        static List<MonoBehaviour> Behaviours() => Live().Where(g => g.activeInHierarchy)
            .SelectMany(g => g._components.OfType<MonoBehaviour>()).ToList();

        internal static void Activate(List<Component> list)
        {
            foreach (var c in list.Where(c => !c._awoken && c.gameObject.activeInHierarchy))
            {
                c._awoken = true;
                Send(c, "Awake");
            }
            foreach (var c in list.OfType<Behaviour>().Where(c => c.isActiveAndEnabled)) Send(c, "OnEnable");
        }

        internal static void ChangeActivation(GameObject root, Action change)
        {
            var subtree = new List<GameObject>();
            Subtree(root.transform, subtree);
            var before = subtree.Select(g => g.activeInHierarchy).ToList();
            change();
            if (!Loaded) return;
            var on = new List<Component>();
            for (int i = 0; i < subtree.Count; i++)
            {
                bool now = subtree[i].activeInHierarchy;
                if (now && !before[i]) on.AddRange(subtree[i]._components);
                if (!now && before[i])
                    foreach (var b in subtree[i]._components.OfType<Behaviour>().Where(b => b.enabled && b._awoken)) Send(b, "OnDisable");
            }
            Activate(on);
        }

        static void Subtree(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var c in t._children) Subtree(c, list);
        }

        // Message methods are private: the most derived declaration along the bases wins.
        internal static void Send(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            if (!_Messages.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                _Messages[(type, message)] = method;
            }
            if (method == null || c._destroyed) return;
            try
            {
                method.Invoke(c, method.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                var subtree = new List<GameObject>();
                Subtree(go.transform, subtree);
                go.SetActive(false);
                go.transform.parent?._children.Remove(go.transform);
                foreach (var g in subtree)
                {
                    foreach (var c in g._components) c._destroyed = true;
                    g._destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                if (c is Behaviour b && b.isActiveAndEnabled && c._awoken) Send(c, "OnDisable");
                c.gameObject._components.Remove(c);
                c._destroyed = true;
            }
            else
            {
                obj._destroyed = true;
            }
        }

        #region Instantiate
        internal static Object Clone(Object original)
        {
            var source = original is Component oc ? oc.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var root = CloneObject(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            root._activeSelf = false;
            ChangeActivation(root, () => root._activeSelf = source._activeSelf);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { _activeSelf = source._activeSelf };
            map[source] = go;
            foreach (var c in source._components)
            {
                var copy = c is Transform && c.GetType() == typeof(Transform) ? go.transform : go.Attach(c.GetType());
                map[c] = copy;
            }
            var t = go.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            if (t is RectTransform rt) rt.sizeDelta = ((RectTransform)source.transform).sizeDelta;
            foreach (var child in source.transform._children)
            {
                var cc = CloneObject(child.gameObject, map);
                cc.transform._parent = t;
                t._children.Add(cc.transform);
            }
            return go;
        }

        // Unity copies serialized (public) fields; a stand-in's own state is copied whole.
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Engine).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!own && (!f.IsPublic || f.IsDefined(typeof(NonSerializedAttribute)))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
            if (value is Array a && typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
            {
                var arr = (Array)a.Clone();
                for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                return arr;
            }
            if (value is IList list && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
        #endregion

        // A Rigidbody's position is tested against every other collider's local box.
        static void CheckTriggers()
        {
            var colliders = FindAll<Collider>().Where(c => c.enabled && c.gameObject.activeInHierarchy).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var body in FindAll<Rigidbody>().Where(r => r.gameObject.activeInHierarchy))
            {
                var mover = body.GetComponent<Collider>();
                var p = body.transform.position;
                foreach (var other in colliders)
                {
                    if (other.transform.IsChildOf(body.transform) || !other.Contains(p)) continue;
                    now.Add((mover, other));
                    if (_Touching.Contains((mover, other))) continue;
                    foreach (var b in body.GetComponents<MonoBehaviour>()) Send(b, "OnTriggerEnter", other);
                    if (mover != null)
                        foreach (var b in other.GetComponents<MonoBehaviour>()) Send(b, "OnTriggerEnter", mover);
                }
            }
            _Touching.Clear();
            _Touching.UnionWith(now);
        }
    }
}
