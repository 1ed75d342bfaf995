// Part of the plain stand-in for the Unity engine API (no Unity required).
using System;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>-1 means the platform default, as in Unity.</summary>
        public static int targetFrameRate { get; set; } = -1;

        public static bool isPlaying => true;

        /// <summary>Prints the URL instead of opening it.</summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
    }
}
