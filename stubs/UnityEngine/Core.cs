// Stand-in for Unity's runtime services: Application, Screen, Time, Random, Debug (to stderr),
// PlayerPrefs (a JSON file in persistentDataPath), Camera, Canvas, Font, Sprite, SpriteAtlas
// (UnityEngine.U2D), inspector attributes and SystemLanguage. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10, French = 14, Japanese = 22, Korean = 23, Portuguese = 28,
        ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    public static class Application
    {
        /// <summary>Where the save and PlayerPrefs live; set by the host.</summary>
        public static string persistentDataPath { get; set; } = "./save";
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "Data");
        /// <summary>
        /// Settable here; in Unity systemLanguage is read-only and comes from the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>Set by Quit(); the host reads it and ends the run.</summary>
        public static bool QuitRequested { get; internal set; }
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>
        /// Only sets the flag; Unity's Quit shuts down the player, and in the editor it is ignored.
        /// </summary>
        public static void Quit() => QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed portrait size here; Unity reports the actual screen or window size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Time
    {
        public static float time => (float)Engine.now;
        public static float deltaTime => (float)Engine.delta;
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();
        private static int _seed;
        public static int seed { get => _seed; set { _seed = value; _random = new System.Random(value); } }
        /// <summary>Between 0 and 1, both inclusive.</summary>
        public static float value => (float)(_random.Next(0x1000001) / (double)0x1000000);
        /// <summary>max exclusive (max itself when min >= max).</summary>
        public static int Range(int min, int max) => min >= max ? min : _random.Next(min, max);
        /// <summary>max inclusive.</summary>
        public static float Range(float min, float max) => min + (max - min) * value;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }

    /// <summary>Kept in playerprefs.json in Application.persistentDataPath: loaded on first use, written by Save().</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _prefs;
        private static string _file;

        private static Dictionary<string, object> Prefs
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "playerprefs.json");
                if (_prefs != null && _file == file) return _prefs;
                _file = file;
                _prefs = new Dictionary<string, object>();
                if (File.Exists(file))
                    foreach (var p in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)))
                    {
                        var v = p.Value.Substring(2);
                        _prefs[p.Key] = p.Value[0] == 'i' ? int.Parse(v) : p.Value[0] == 'f' ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
                    }
                return _prefs;
            }
        }

        internal static void Unload() => _prefs = null;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value;
        public static void SetFloat(string key, float value) => Prefs[key] = value;
        public static void SetString(string key, string value) => Prefs[key] = value;

        public static void Save()
        {
            var d = new Dictionary<string, string>();
            foreach (var p in Prefs)
                d[p.Key] = (p.Value is int ? "i:" : p.Value is float ? "f:" : "s:") + Convert.ToString(p.Value, CultureInfo.InvariantCulture);
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(_file, JsonSerializer.Serialize(d));
        }
    }

    public sealed class Camera : Behaviour
    {
        private static Camera _main;
        /// <summary>
        /// Makes a camera when none exists; Unity's Camera.main gives null when no enabled camera
        /// is tagged MainCamera.
        /// </summary>
        public static Camera main => _main ? _main : (_main = new GameObject("Main Camera").AddComponent<Camera>());
        /// <summary>Identity: world and screen space are the same here.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
    }

    public sealed class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }

    public class Font : Object { }

    /// <summary>A blank placeholder sprite: a name and stored rects, no pixels.</summary>
    public class Sprite : Object
    {
        public Rect rect { get; set; }
        public Rect textureRect { get; set; }
        public Vector2 pivot { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}

namespace UnityEngine.U2D
{
    /// <summary>Hands out a blank placeholder sprite per name.</summary>
    public class SpriteAtlas : Object
    {
        private readonly Dictionary<string, Sprite> _sprites = new Dictionary<string, Sprite>();
        /// <summary>
        /// Any name gets a blank sprite, kept and handed out again on later calls; Unity's
        /// SpriteAtlas.GetSprite gives null for a name the atlas lacks.
        /// </summary>
        public Sprite GetSprite(string name) => _sprites.TryGetValue(name, out var s) ? s : _sprites[name] = new Sprite { name = name };
    }
}
