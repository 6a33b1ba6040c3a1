// Plain stand-in for the Unity engine: Input (set by the host and tests), KeyCode, Screen, Application and Debug.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>The keys the game binds.</summary>
    public enum KeyCode
    {
        None,
        Escape,
        Alpha1, Alpha2, Alpha3, Alpha4, Alpha5,
        C, E, I, M, P, Q,
        Mouse0, Mouse1
    }

    /// <summary>Keys, axes and mouse set by the host and tests; "down" and "up" last one frame.</summary>
    public static class Input
    {
        private static readonly HashSet<KeyCode> _held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetKeyDown(KeyCode key) => _down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _up.Contains(key);

        /// <summary>Stand-in only: GetKeyDown is true until the end of the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            if (_held.Add(key)) _down.Add(key);
        }

        /// <summary>Stand-in only: GetKeyUp is true until the end of the next frame.</summary>
        public static void ReleaseKey(KeyCode key)
        {
            if (_held.Remove(key)) _up.Add(key);
        }

        /// <summary>Stand-in only.</summary>
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;

        /// <summary>Stand-in only.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        internal static void EndFrame()
        {
            _down.Clear();
            _up.Clear();
        }

        internal static void Reset()
        {
            _held.Clear();
            EndFrame();
            _axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        private static string _persistentDataPath;

        public static string version => "1.0";
        public static NetworkReachability internetReachability { get; private set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Stand-in only: the last address handed to OpenURL.</summary>
        public static string LastOpenedUrl { get; private set; }

        /// <summary>A writable folder (created on first use), by default under the temp path.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null) _persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");
                Directory.CreateDirectory(_persistentDataPath);
                return _persistentDataPath;
            }
        }

        /// <summary>Stand-in only.</summary>
        public static void SetPersistentDataPath(string path) => _persistentDataPath = path;

        /// <summary>Stand-in only.</summary>
        public static void SetInternetReachability(NetworkReachability reachability) => internetReachability = reachability;

        public static void OpenURL(string url)
        {
            LastOpenedUrl = url;
            Debug.Log("OpenURL: " + url);
        }

        internal static void Reset()
        {
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            LastOpenedUrl = null;
        }
    }

    /// <summary>Writes each message as a line to Console.Out ("Error: " / "Warning: " prefixes) and raises the stand-in event logged.</summary>
    public static class Debug
    {
        /// <summary>Stand-in only: every line written.</summary>
        public static event Action<string> logged;

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Error: ", exception);
        public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));

        private static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            Console.Out.WriteLine(line);
            logged?.Invoke(line);
        }
    }
}
