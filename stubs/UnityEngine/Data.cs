// Stand-in for Unity's PlayerPrefs, Resources, TextAsset, JsonUtility and Debug: files and the console.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _Values = new Dictionary<string, string>();
        static string _File;

        // Host side: the file the prefs live in; none keeps them in memory only.
        public static void Open(string file)
        {
            _File = file;
            _Values = file != null && File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        public static int GetInt(string key, int defaultValue = 0) => _Values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => _Values.TryGetValue(key, out var v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => _Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => _Values.ContainsKey(key);
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, value);
        public static void Save() { }

        static void Set(string key, string value)
        {
            _Values[key] = value;
            if (_File != null) File.WriteAllText(_File, JsonSerializer.Serialize(_Values));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        // Unity's Resources folders, as the build copies them next to the program.
        public static T Load<T>(string path) where T : Object
        {
            var full = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                if (typeof(T) == typeof(TextAsset)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) } as T;
            }
            return null;
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions _Options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, _Options);
    }

    public static class Debug
    {
        public static TextWriter Out = Console.Out;

        public static void Log(object message) => Out.WriteLine(message);
        public static void LogWarning(object message) => Out.WriteLine("Warning: " + message);
        public static void LogError(object message) => Out.WriteLine("Error: " + message);
    }
}
