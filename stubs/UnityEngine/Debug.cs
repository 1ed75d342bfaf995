// Part of the plain stand-in for the Unity engine API (no Unity required).
using System;

namespace UnityEngine
{
    /// <summary>Unity's log, written to the console. Errors are prefixed "Error: ".</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        public static void LogException(Exception exception) => LogError(exception);

    }
}
