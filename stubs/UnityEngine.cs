// Stand-in for the Unity engine, which cannot run here: only the members that src/ calls, so
// that the scripts build and run under a plain .NET host. The host (example/ or the tests) does
// Unity's part: it makes the objects, sets their serialized fields, activates them and lets time
// pass with Time.Pass. A new GameObject starts inactive, as a scene's objects do while it loads,
// and PlayerPrefs keeps its values in memory for the life of the process only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeFieldAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SpaceAttribute : Attribute
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// Shader property values by name. <see cref="color"/> is the "_Color" property.
    /// </summary>
    public class Material
    {
        private readonly Dictionary<string, float> _floats;
        private readonly Dictionary<string, Color> _colors;

        public Material()
        {
            _floats = new Dictionary<string, float>();
            _colors = new Dictionary<string, Color>();
        }

        public Material(Material source)
        {
            _floats = new Dictionary<string, float>(source._floats);
            _colors = new Dictionary<string, Color>(source._colors);
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public float GetFloat(string name) => _floats.TryGetValue(name, out var value) ? value : 0f;

        public void SetFloat(string name, float value) => _floats[name] = value;

        public Color GetColor(string name) => _colors.TryGetValue(name, out var value) ? value : default;

        public void SetColor(string name, Color value) => _colors[name] = value;
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Renderer : Component
    {
        private Material _material;

        public Material sharedMaterial { get; set; }

        /// <summary>
        /// The first read makes this renderer's own copy of the shared material.
        /// </summary>
        public Material material => _material ??= new Material(sharedMaterial);
    }

    public class GameObject
    {
        private readonly List<Component> _components = new List<Component>();
        private bool _active;

        public GameObject(string name)
        {
            this.name = name;
        }

        public string name { get; set; }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Sends OnEnable or OnDisable to each script on this object when its state changes.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_active == value)
            {
                return;
            }

            _active = value;
            foreach (var script in _components.OfType<MonoBehaviour>())
            {
                script.Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Component
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Calls the named method, private ones too, after <paramref name="time"/> seconds and then
        /// every <paramref name="repeatRate"/> seconds, as Time.Pass lets them fall due.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Time.Schedule(this, methodName, time, repeatRate);
        }

        /// <summary>
        /// Stops the repeating calls of the named method on this script.
        /// </summary>
        public void CancelInvoke(string methodName)
        {
            Time.Cancel(this, methodName);
        }

        internal void Send(string methodName)
        {
            GetType().GetMethod(methodName, AnyInstance)?.Invoke(this, null);
        }
    }

    /// <summary>
    /// The host's clock: no wall clock and no threads, only the seconds that the host lets pass.
    /// </summary>
    public static class Time
    {
        private sealed class Repeat
        {
            public MonoBehaviour Script;
            public string Method;
            public double Due;
            public double Rate;
        }

        private static readonly List<Repeat> _repeats = new List<Repeat>();
        private static double _now;

        internal static void Schedule(MonoBehaviour script, string method, float time, float repeatRate)
        {
            _repeats.Add(new Repeat { Script = script, Method = method, Due = _now + time, Rate = repeatRate });
        }

        internal static void Cancel(MonoBehaviour script, string method)
        {
            _repeats.RemoveAll(r => r.Script == script && r.Method == method);
        }

        /// <summary>
        /// Lets the given seconds pass, running each repeating call that falls due on the way, in
        /// order of time, on the caller's thread.
        /// </summary>
        public static void Pass(float seconds)
        {
            var end = _now + seconds;
            while (true)
            {
                var next = _repeats.Where(r => r.Due <= end).OrderBy(r => r.Due).FirstOrDefault();
                if (next == null)
                {
                    break;
                }

                _now = next.Due;
                next.Due += next.Rate;
                next.Script.Send(next.Method);
            }

            _now = end;
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue) =>
            _floats.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetFloat(string key, float value) => _floats[key] = value;
    }
}
