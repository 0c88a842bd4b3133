// Stand-in for Unity's Debug: logs to stderr (Log only when PLAYER_VERBOSE=1); errors and exceptions
// are also collected in Engine.Errors.
using System;
using UnityEngine.Headless;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly bool Verbose = Environment.GetEnvironmentVariable("PLAYER_VERBOSE") == "1";

        public static void Log(object message)
        {
            // Prints only when PLAYER_VERBOSE is 1; Unity always logs.
            if (Verbose) { Console.Error.WriteLine(message); }
        }

        public static void Log(object message, Object context) { Log(message); }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogWarning(object message, Object context) { LogWarning(message); }

        public static void LogError(object message)
        {
            string text = "Error: " + message;
            Engine.AddError(text);
            Console.Error.WriteLine(text);
        }

        public static void LogError(object message, Object context) { LogError(message); }

        public static void LogException(Exception exception)
        {
            Engine.ReportException(exception, null);
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }
}
