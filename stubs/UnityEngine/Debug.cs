// Stands in for UnityEngine.Debug: messages go to standard output, errors and warnings with a marker.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("[WARN] " + message);
        public static void LogError(object message) => Console.WriteLine("[ERROR] " + message);
        public static void LogException(Exception exception) => Console.WriteLine("[ERROR] " + exception);
    }
}
