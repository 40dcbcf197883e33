// Stand-in for Unity's Debug: messages go to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static event Action<string> Logged;

        static void Write(string kind, object message)
        {
            string line = kind + message;
            Console.Out.WriteLine(line);
            Logged?.Invoke(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception e) { Write("Exception: ", e); }

        public static void Assert(bool condition, object message = null)
        {
            if (!condition) Write("Assertion failed: ", message);
        }

        /// <summary>
        /// Draws nothing here; Unity draws the ray as a line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0) { }
    }
}

namespace UnityEngine
{
    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() { return System.Environment.StackTrace; }
    }

    /// <summary>Stand-in for Unity's SystemInfo: this machine's name stands for the device.</summary>
    public static class SystemInfo
    {
        /// <summary>
        /// A fixed string here; Unity reports the real device's model.
        /// </summary>
        public static string deviceModel { get { return "Daydream stand-in"; } }
        public static string deviceUniqueIdentifier { get { return System.Environment.MachineName; } }
    }
}
