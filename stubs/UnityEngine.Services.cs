// Stand-in for the Unity engine (UnityEngine), plain: time, input, screen, application, device
// information, logging, PlayerPrefs and WWW. Time advances in fixed steps set by the host; input is
// what the host sets; PlayerPrefs live in a file the host names; WWW can't reach the game's link
// server and finishes at once with an empty text and an error.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityHost;

namespace UnityEngine
{
    /// <summary>
    /// Host calls drive all of this state. Advance moves every clock by one step and scales only
    /// time and deltaTime. SetKey and SetMouse change what is held, and EndFrame copies held into
    /// before, so a Down or Up query is true only between a change and the next EndFrame.
    /// PlayerPrefs keeps JSON values in memory and writes the whole table to its file after each
    /// change.
    /// </summary>
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        static float scale = 1f;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // This grows by the host's steps, whereas Unity's realtimeSinceStartup follows the
            // wall clock.
            realtimeSinceStartup += dt;
            deltaTime = dt * scale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            scale = 1f;
        }
    }

    public enum KeyCode { None, Space, Escape, LeftArrow, RightArrow, UpArrow, DownArrow, LeftControl, A, D, H, N, S, U, W }

    public static class Input
    {
        // What the host holds down now, and what was held in the frame before.
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        static bool mouseHeld, mouseBefore;
        public static Vector3 mousePosition { get; private set; }
        public static Vector3 acceleration { get; private set; } = new Vector3(0, 0, -1);

        internal static void SetKey(KeyCode key, bool down) { if (down) held.Add(key); else held.Remove(key); }
        internal static void SetMouse(bool down, Vector2 position) { mouseHeld = down; mousePosition = position; }
        internal static void SetAcceleration(Vector3 a) => acceleration = a;
        internal static bool MouseHeld => mouseHeld;

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
            mouseBefore = mouseHeld;
        }
        internal static void Reset()
        {
            held.Clear(); before.Clear();
            mouseHeld = mouseBefore = false;
            mousePosition = Vector3.zero;
            acceleration = new Vector3(0, 0, -1);
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);
        /// <summary>
        /// Only button 0 is tracked; any other button gives false here, unlike Unity.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseHeld && !mouseBefore;
        public static bool GetMouseButtonUp(int button) => button == 0 && !mouseHeld && mouseBefore;

        public static bool GetButtonDown(string buttonName)
        {
            switch (buttonName)
            {
                case "Jump": return GetKeyDown(KeyCode.Space);
                case "Fire1": return GetMouseButtonDown(0) || GetKeyDown(KeyCode.LeftControl);
                default: throw new ArgumentException("Input Button " + buttonName + " is not setup.");
            }
        }

        /// <summary>
        /// The value jumps straight to -1, 0 or 1, whereas Unity smooths keyboard axes over time;
        /// holding both opposite keys gives 0.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float Pair(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2) =>
                (GetKey(plus) || GetKey(plus2) ? 1f : 0f) - (GetKey(minus) || GetKey(minus2) ? 1f : 0f);
            switch (axisName)
            {
                case "Horizontal": return Pair(KeyCode.RightArrow, KeyCode.D, KeyCode.LeftArrow, KeyCode.A);
                case "Vertical": return Pair(KeyCode.UpArrow, KeyCode.W, KeyCode.DownArrow, KeyCode.S);
                default: throw new ArgumentException("Input Axis " + axisName + " is not setup.");
            }
        }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4 }

    public static class Screen
    {
        public static int width => Device.ScreenWidth;
        public static int height => Device.ScreenHeight;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            Device.ScreenWidth = width;
            Device.ScreenHeight = height;
        }
    }

    public enum SystemLanguage { English, Japanese, French, German, Chinese, Korean, Spanish }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }

    public static class Application
    {
        public static SystemLanguage systemLanguage => Device.Language;
        /// <summary>
        /// Always Android here, whatever the host runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static NetworkReachability internetReachability => Device.Network;
        public static bool isShowingSplashScreen => false;
        public static int targetFrameRate { get; set; } = -1;
        public static void OpenURL(string url) => Engine.Print("open: " + url);
        public static void Quit()
        {
            Engine.Print("the app quits");
            Engine.QuitRequested = true;
        }
    }

    public static class SystemInfo
    {
        public static bool supportsImageEffects => Device.SupportsImageEffects;
        public static int graphicsMemorySize => Device.GraphicsMemorySize;
        public static string deviceModel => "Stand-in phone";
        public static string deviceName => "phone";
        public static DeviceType deviceType => DeviceType.Handheld;
        public static string operatingSystem => "Android OS (stand-in)";
        public static int systemMemorySize => 2048;
        public static bool supportsRenderTextures => true;
        public static bool supportsRenderToCubemap => true;
        public static bool supportsShadows => true;
        public static bool supportsSparseTextures => false;
        public static int supportsStencil => 1;
        public static bool supportsVibration => true;
        public static string processorType => "ARM64";
        public static int processorCount => Environment.ProcessorCount;
        public static string graphicsDeviceName => "stand-in GPU";
        public static string graphicsDeviceType => "OpenGLES3";
        public static string graphicsDeviceVersion => "OpenGL ES 3.0";
        public static string graphicsDeviceVendor => "none";
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        sealed class Logger : ILogger { public bool logEnabled { get; set; } = true; }
        public static ILogger logger { get; } = new Logger();

        public static void Log(object message)
        {
            if (logger.logEnabled) Engine.PrintLog("log: " + message);
        }

        public static void LogError(object message)
        {
            if (logger.logEnabled) Engine.PrintLog("log error: " + message);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();
        static string file;

        /// <summary>Host: keep the values in this file (read now if it exists); null keeps them in memory.</summary>
        internal static void Open(string path)
        {
            file = path;
            values = path != null && File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, JsonElement>();
        }

        static void Set(string key, object value)
        {
            values[key] = JsonSerializer.SerializeToElement(value);
            // Each change is written to the file at once here, whereas Unity writes preferences on
            // Save or when the app quits.
            Save();
        }

        public static void Save()
        {
            if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteAll() { values.Clear(); Save(); }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
    }

    public class WWW : CustomYieldInstruction
    {
        public WWW(string url)
        {
            this.url = url;
            error = "Cannot resolve destination host";
        }
        public string url { get; }
        public string text => "";
        public string error { get; }
        public bool isDone => true;
        public override bool keepWaiting => !isDone;
    }
}
