// Stand-in for Unity's Debug: logs to stderr (Log only when PLAYER_VERBOSE=1); errors and exceptions
// are also collected in Engine.Errors.
using System;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly bool Verbose = Environment.GetEnvironmentVariable("PLAYER_VERBOSE") == "1";

        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message)
        {
            if (Verbose) { Console.Error.WriteLine(message); }
        }

        public static void Log(object message, Object context) { Log(message); }

        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }

        public static void LogError(object message)
        {
            string text = "Error: " + message;
            Engine.AddError(text);
            Console.Error.WriteLine(text);
        }

        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            Engine.ReportException(exception, null);
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }

        public static void Assert(bool condition)
        {
            if (!condition) { LogError("Assertion failed"); }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition) { LogError("Assertion failed: " + message); }
        }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
    }
}
