// Part of the plain stand-in for the Unity engine API (no Unity required).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Player preferences kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value) => Values[key] = value;

        public static void DeleteAll() => Values.Clear();

    }
}
