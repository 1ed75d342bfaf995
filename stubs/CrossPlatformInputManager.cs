// Stands in for Unity Standard Assets' CrossPlatformInputManager (virtual axes), as part of the plain Unity stand-in.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>Virtual input axes set by code (tests, on-screen joysticks) and read by game scripts.</summary>
    public static class CrossPlatformInputManager
    {
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();

        /// <summary>Current value of the axis; 0 for an axis never set.</summary>
        public static float GetAxis(string name) => Axes.TryGetValue(name, out float v) ? v : 0f;

        public static void SetAxis(string name, float value) => Axes[name] = value;

        /// <summary>Clears every axis (used between tests).</summary>
        public static void ResetAll() => Axes.Clear();
    }
}
