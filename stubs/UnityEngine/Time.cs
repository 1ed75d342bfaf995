// Part of the plain stand-in for the Unity engine: the clock that Host advances frame by frame.
namespace UnityEngine
{
    public static class Time
    {
        internal static float frameDelta, scaledTime, fixedTimeValue, unscaled;
        internal static bool inFixedStep;

        /// <summary>Inside a fixed step this is fixedDeltaTime, as in Unity.</summary>
        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : frameDelta; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time { get { return inFixedStep ? fixedTimeValue : scaledTime; } }
        public static float unscaledTime { get { return unscaled; } }
        public static float realtimeSinceStartup { get { return unscaled; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            frameDelta = scaledTime = fixedTimeValue = unscaled = 0f;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
