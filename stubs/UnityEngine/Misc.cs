// A stand-in for the Unity engine: time, input, screen, application, logging, resources and scenes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal const float step = 1f / 60;
        /// <summary>
        /// Plain writable fields here, with deltaTime starting at one sixtieth of a second; in
        /// Unity, Time.deltaTime and Time.time are read-only properties that the engine sets each
        /// frame.
        /// </summary>
        public static float deltaTime = step, time, timeScale = 1;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304, Mouse0 = 323, Mouse1, Mouse2
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        public static bool simulateMouseWithTouches = true;
        public static bool GetKey(KeyCode k) { return Engine.keys.Contains(k); }
        public static bool GetKeyDown(KeyCode k) { return Engine.keys.Contains(k) && !Engine.lastKeys.Contains(k); }
        public static bool GetKeyUp(KeyCode k) { return !Engine.keys.Contains(k) && Engine.lastKeys.Contains(k); }
        public static bool GetMouseButton(int b) { return Engine.mouse[b]; }
        public static bool GetMouseButtonDown(int b) { return Engine.mouse[b] && !Engine.lastMouse[b]; }
        public static bool GetMouseButtonUp(int b) { return !Engine.mouse[b] && Engine.lastMouse[b]; }
        public static Vector3 mousePosition { get { return Engine.mousePos; } }
        public static Touch[] touches { get { return Engine.Touches.ToArray(); } }
        public static int touchCount { get { return Engine.Touches.Count; } }
        public static Touch GetTouch(int i) { return Engine.Touches[i]; }
    }

    public enum ScreenOrientation { Portrait = 1, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static int width { get { return Engine.ScreenWidth; } }
        public static int height { get { return Engine.ScreenHeight; } }
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static string persistentDataPath { get { return Engine.PersistentDataPath; } }
        public static bool isMobilePlatform { get { return Engine.IsMobile; } }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        /// <summary>
        /// Writes straight to standard output, while Unity sends messages to its own log and
        /// console.
        /// </summary>
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    /// <summary>Prefabs the host registered under a path (any case), and text files under Resources/ beside the game.</summary>
    public static class Resources
    {
        static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            string key = path.ToLowerInvariant();
            foreach (KeyValuePair<string, GameObject> p in Engine.prefabs) if (p.Key == key) return p.Value;
            foreach (string f in Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*", SearchOption.AllDirectories) : new string[0])
            {
                string rel = Path.GetRelativePath(Folder, f).Replace('\\', '/');
                if (rel.Substring(0, rel.Length - Path.GetExtension(rel).Length).ToLowerInvariant() == key) return Text(f);
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> l = new List<T>();
            string key = path.ToLowerInvariant().TrimEnd('/') + "/";
            foreach (KeyValuePair<string, GameObject> p in Engine.prefabs)
                if (p.Key.StartsWith(key) && p.Value is T) l.Add((T)(Object)p.Value);
            string dir = Path.Combine(Folder, path);
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files) l.Add((T)(Object)Text(f));
            }
            return l.ToArray();
        }

        static TextAsset Text(string file) { return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) }; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }
        /// <summary>Loads at the end of the frame; code after the call still runs.</summary>
        public static void LoadScene(string name) { Engine.AskLoad(name); }
    }
}
