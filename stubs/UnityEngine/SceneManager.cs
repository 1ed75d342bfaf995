// Part of the plain stand-in for the Unity engine: the active scene. Scenes aren't files here:
// the host builds a scene's objects in code after LoadScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene { name = "" };

        public static Scene GetActiveScene() { return active; }

        /// <summary>Makes the named scene the active one (buildIndex: its place in the build,
        /// 0 = the first scene); every object not kept by DontDestroyOnLoad goes.</summary>
        public static void LoadScene(string sceneName, int buildIndex)
        {
            Host.DestroyScene();
            active = new Scene { name = sceneName, buildIndex = buildIndex };
        }
    }
}
