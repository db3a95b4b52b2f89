// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement): Time, Input, Debug,
// PlayerPrefs kept in a plain file, scene loading, and the device settings the scripts touch.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static bool down;
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Only the left button (0) ever reads as pressed here, while Unity also reports the other
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString(), false);
        public static void LogError(object message) => Engine.Log(message?.ToString(), true);
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Saved values, one "key=value" line each, in the file named by Engine.PrefsPath.
    public static class PlayerPrefs
    {
        internal static string path = "playerprefs.txt";
        static Dictionary<string, string> values;

        internal static void Load()
        {
            values = new Dictionary<string, string>();
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
            }
        }

        static Dictionary<string, string> Values { get { if (values == null) Load(); return values; } }

        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => int.TryParse(GetString(key, null), out var v) ? v : defaultValue;
        /// <summary>
        /// Every SetString rewrites the whole file at once, while Unity keeps changes in memory
        /// until Save or quit.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; Save(); }
        public static void SetInt(string key, int value) => SetString(key, value.ToString());
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value));
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720 and SetResolution does nothing here, while Unity
        /// reports and changes the real window.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; }
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The load happens at the end of the current frame.
        public static void LoadScene(string sceneName) => Runtime.RequestScene(sceneName);
        public static void LoadScene(int sceneBuildIndex) => Runtime.RequestScene(sceneBuildIndex.ToString());
    }
}
