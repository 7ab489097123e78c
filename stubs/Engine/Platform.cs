// Stand-in for the Unity engine's Time, Resources, TextAsset, PlayerPrefs, Application, Screen, SystemInfo, Input and Debug (UnityEngine), written for this project's calls only.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine;

public static class Time
{
    internal static double _time, _unscaledTime;

    public static float deltaTime { get; private set; }
    public static float unscaledDeltaTime { get; private set; }
    /// <summary>
    /// Advances only by the frame lengths passed to EndFrame, not by the real clock that Unity
    /// reads.
    /// </summary>
    public static float realtimeSinceStartup => (float)_unscaledTime;
    public static int frameCount { get; private set; }
    public static float timeScale { get; set; } = 1f;

    internal static void BeginFrame(float seconds)
    {
        frameCount++;
        unscaledDeltaTime = seconds;
        // Not capped, while Unity limits deltaTime by Time.maximumDeltaTime.
        deltaTime = seconds * timeScale;
    }

    internal static void EndFrame(float seconds)
    {
        _time += seconds * timeScale;
        _unscaledTime += seconds;
    }

    internal static void Reset()
    {
        _time = _unscaledTime = deltaTime = unscaledDeltaTime = frameCount = 0;
        timeScale = 1f;
    }
}

public class TextAsset : Object
{
    public TextAsset(string text) { this.text = text; }
    public string text { get; }
}

public static class Resources
{
    internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
    private static readonly Dictionary<(Type, string), Object> _assets = new Dictionary<(Type, string), Object>();

    /// <summary>JSON from the build output's Resources folder, a registered prefab, or one blank asset named after the path.</summary>
    public static T Load<T>(string path) where T : Object
    {
        string name = path.Substring(path.LastIndexOf('/') + 1);
        if (typeof(T) == typeof(TextAsset))
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = name } : null;
        }
        if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
            return Prefabs.TryGetValue(path, out GameObject prefab) ? prefab as T ?? prefab.GetComponent<T>() : null;
        // Any other type always gives a non-null blank asset, cached per type and path, where
        // Unity returns null when nothing is at the path.
        if (!_assets.TryGetValue((typeof(T), path), out Object asset))
        {
            _assets[(typeof(T), path)] = asset = (Object)Activator.CreateInstance(typeof(T), true);
            asset.name = name;
        }
        return (T)asset;
    }

    /// <summary>
    /// Finished on return, while Unity's unloading completes over later frames.
    /// </summary>
    public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { progress = 1f, isDone = true };

    internal static void Clear()
    {
        Prefabs.Clear();
        _assets.Clear();
    }
}

/// <summary>Kept in memory; Save writes PlayerPrefs.json in the persistent data folder, read back on first use.</summary>
public static class PlayerPrefs
{
    private static Dictionary<string, object> _values;

    private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

    private static Dictionary<string, object> Values
    {
        get
        {
            if (_values != null) return _values;
            _values = new Dictionary<string, object>();
            if (File.Exists(FilePath))
                foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)))
                    _values[pair.Key] = pair.Value[0] == "int" ? int.Parse(pair.Value[1], CultureInfo.InvariantCulture)
                        : pair.Value[0] == "float" ? float.Parse(pair.Value[1], CultureInfo.InvariantCulture) : pair.Value[1];
            return _values;
        }
    }

    public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => Values[key] = value;
    public static void SetFloat(string key, float value) => Values[key] = value;
    public static void SetString(string key, string value) => Values[key] = value;

    public static void Save()
    {
        var saved = new Dictionary<string, string[]>();
        foreach (var pair in Values)
            saved[pair.Key] = new[] { pair.Value is int ? "int" : pair.Value is float ? "float" : "string", Convert.ToString(pair.Value, CultureInfo.InvariantCulture) };
        File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
    }

    internal static void Clear() => _values = null;
}

public static class Application
{
    private static string _persistentDataPath;

    public static string persistentDataPath
    {
        // Falls back to a folder under the system temp path, and the host can set it, while
        // Unity's path is fixed by the platform.
        get => _persistentDataPath ?? (persistentDataPath = Path.Combine(Path.GetTempPath(), "Platformer"));
        internal set => _persistentDataPath = Directory.CreateDirectory(value).FullName;
    }

    public static int targetFrameRate { get; set; } = -1;
    public static bool isShowingSplashScreen => false;
    /// <summary>
    /// Only prints the URL and opens nothing.
    /// </summary>
    public static void OpenURL(string url) => Console.WriteLine("[URL] " + url);
}

public static class Screen
{
    /// <summary>
    /// Fixed sizes and dpi, not the device's.
    /// </summary>
    public static int width => 1920;
    public static int height => 1080;
    public static float dpi => 326f;
}

public static class SystemInfo
{
    /// <summary>
    /// Always true here, while Unity's answer depends on the graphics device.
    /// </summary>
    public static bool SupportsRenderTextureFormat(RenderTextureFormat format) => true;
}

public enum TouchPhase { Began }

public struct Touch
{
    public TouchPhase phase { get; set; }
    public Vector2 position { get; set; }
    public int fingerId { get; set; }
}

/// <summary>The host's taps: each is a Began touch during the next frame only.</summary>
public static class Input
{
    private static readonly List<Touch> _next = new List<Touch>(), _touches = new List<Touch>();

    public static int touchCount => _touches.Count;
    public static Vector3 mousePosition { get; private set; }
    public static Touch GetTouch(int index) => _touches[index];

    internal static void Tap(Vector2 position)
    {
        _next.Add(new Touch { phase = TouchPhase.Began, position = position, fingerId = _next.Count });
        mousePosition = position;
    }

    internal static void BeginFrame()
    {
        _touches.Clear();
        _touches.AddRange(_next);
        _next.Clear();
    }

    internal static void EndFrame() => _touches.Clear();

    internal static void Clear()
    {
        _next.Clear();
        _touches.Clear();
        mousePosition = Vector3.zero;
    }
}

public static class Debug
{
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);
}
