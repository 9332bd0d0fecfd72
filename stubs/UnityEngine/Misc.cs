// Stand-in for the Unity engine's services (not the real engine): time, input, saved preferences,
// resources, application, logging, rendering fields (nothing is drawn), audio and the attributes
// the game's scripts use, written from what those scripts call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Time and Input hold static state that Host advances each frame and clears afterwards, while
    /// PlayerPrefs keeps separate int and string maps, so setting a key as one type removes it from
    /// the other.
    /// </summary>
    public static class Time
    {
        internal static double now, unscaled_now;
        public static float timeScale = 1f;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Unity's fixedDeltaTime is a settable interval that timeScale does not change; here it
        /// cannot be set and is derived from timeScale, so at timeScale 0.5 it reports half a step.
        /// </summary>
        public static float fixedDeltaTime { get { return Physics.step * timeScale; } }
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> keys_down = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mouse_up = new HashSet<int>();

        internal static void Clear() { keys_down.Clear(); mouse_up.Clear(); }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }
        public static bool GetKeyDown(KeyCode key) { return keys_down.Contains(key); }
        public static bool GetMouseButtonUp(int button) { return mouse_up.Contains(button); }
    }

    /// <summary>A key/value store kept in a JSON file that the host names; Save writes it.</summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static string path;
        static Store store = new Store();

        internal static void Open(string file)
        {
            path = file;
            store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) : new Store();
        }

        public static int GetInt(string key, int defaultValue = 0) { return store.Ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { store.Strings.Remove(key); store.Ints[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return store.Strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetString(string key, string value) { store.Ints.Remove(key); store.Strings[key] = value; }
        public static bool HasKey(string key) { return store.Ints.ContainsKey(key) || store.Strings.ContainsKey(key); }
        public static void DeleteAll() { store.Ints.Clear(); store.Strings.Clear(); }

        public static void Save()
        {
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(store));
        }
    }

    public static class Resources
    {
        /// <summary>One clip per file in Resources/&lt;path&gt; beside the program, named by the file.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            // Only AudioClip is loaded; any other type gives an empty array, where Unity would
            // load assets of that type.
            if (typeof(T) != typeof(AudioClip) || !Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => (T)(Object)new AudioClip { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    public static class Application
    {
        public static int loadedLevel { get { return Host.loadedLevel; } }
        public static void LoadLevel(string name) { Host.RequestLoad(name); }
        public static void LoadLevel(int index) { Host.RequestLoad(index); }
        public static void OpenURL(string url) { Host.Print("[url] " + url); }

        /// <summary>Ends the host's loop; the preferences are written, as the engine does on quit.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            Host.QuitRequested = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Print(message == null ? "Null" : message.ToString()); }
        internal static void LogError(object message) { Host.Print("Error: " + message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static bool fog;
        public static float ambientIntensity = 1f;
    }

    public class Material : Object { }
    public class Sprite : Object { }
    public class Texture : Object { }
    public class Camera : Behaviour { }
    public class Light : Behaviour { public float intensity = 1f; }
    public class Animation : Behaviour { }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
        /// <summary>Seconds; the placeholder clips have no sound, so each counts as one second.</summary>
        public float length = 1f;
    }

    /// <summary>The stand-in's speaker: Play prints one line naming the clip, unless muted.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool mute, loop, playOnAwake = true;
        [NonSerialized] double started = -1;

        public bool isPlaying
        {
            get { return started >= 0 && clip != null && (loop || Time.unscaled_now - started < clip.length); }
        }

        public void Play()
        {
            started = Time.unscaled_now;
            if (!mute && clip != null) Host.Print("[sound] " + clip.name);
        }

        /// <summary>When its object wakes, a source with a clip and playOnAwake starts, once per
        /// activation.</summary>
        internal void Awake() { if (enabled && playOnAwake && clip != null && started < 0) Play(); }

        internal override void Deactivated() { started = -1; }
    }

    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    /// <summary>
    /// The type argument is discarded, so no component is ever added because of this attribute,
    /// whereas Unity's AddComponent also adds the required components.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
