// Stand-in for Unity's engine (time, input, prefs, application, debug, coroutine waits, sign-in, vibration), not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; } = 1f / Engine.FramesPerSecond;
        /// <summary>
        /// Fixed at 0.02 and read-only, where Unity lets fixedDeltaTime be set (0.02 is its
        /// default).
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float time => (float)Engine.Now;
    }

    public static class Input
    {
        internal static bool Down;

        /// <summary>
        /// Only the left button can be down here, while Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && Down;
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, int> _values = new Dictionary<string, int>();
        private static string _file;

        /// <summary>
        /// Keeps the prefs in that file from now on, starting from what it holds.
        /// </summary>
        public static void UseFile(string path)
        {
            _file = path;
            _values.Clear();
            if (!File.Exists(path)) return;
            foreach (var parts in File.ReadAllLines(path).Select(l => l.Split('=')).Where(p => p.Length == 2))
            {
                _values[parts[0]] = int.Parse(parts[1]);
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => _values.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            _values[key] = value;
            // The file is rewritten on every change, where Unity writes prefs only on
            // PlayerPrefs.Save or when the app quits.
            Save();
        }

        public static void DeleteAll()
        {
            _values.Clear();
            Save();
        }

        private static void Save()
        {
            if (_file != null) File.WriteAllLines(_file, _values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer,
        IPhonePlayer,
        Android,
        tvOS
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        /// <summary>
        /// Always Android, whatever the host, where Unity reports the platform that is actually
        /// running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static int targetFrameRate;

        /// <summary>
        /// The device's connection; a test may take it offline.
        /// </summary>
        public static NetworkReachability internetReachability;

        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Print(message);
        public static void LogWarning(object message) => Print("Warning: " + message);
        public static void LogError(object message) => Print("Error: " + message);

        private static void Print(object message)
        {
            Engine.Log.Add(message?.ToString());
            Console.WriteLine(message);
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SerializeField : Attribute
    {
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds) => Seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal int ReadyFrame;
        internal double ReadyTime;
        internal bool Done;
    }

    /// <summary>
    /// Stand-in for the platform's sign-in: the user is signed in once asked to.
    /// </summary>
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            Debug.Log("Social: signed in");
            callback(true);
        }
    }

    /// <summary>
    /// Stand-in for the platform's leaderboards: a reported score is printed.
    /// </summary>
    public static class Social
    {
        public static LocalUser localUser { get; internal set; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log($"Social: score {score} reported to leaderboard {board}");
            callback(localUser.authenticated);
        }
    }

    public static class Handheld
    {
        public static void Vibrate() => Debug.Log("Handheld: vibrate");
    }
}
