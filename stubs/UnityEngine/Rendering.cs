// Part of the plain stand-in for the Unity engine: nothing is drawn or played. Animator is a
// parameter store, renderers keep materials and a box of their transform's size, the camera keeps
// its target texture, audio keeps its settings.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();

        public AnimatorUpdateMode updateMode;
        public bool isInitialized { get { return isActiveAndEnabled; } }

        /// <summary>
        /// IDs come from string.GetHashCode, which .NET may randomize per process, unlike Unity's
        /// fixed hash of the name, so an id saved in one run need not match the same name in
        /// another run.
        /// </summary>
        public static int StringToHash(string name) { return name.GetHashCode(); }

        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        /// <summary>
        /// SetBool, SetInteger and SetTrigger have empty bodies here and store nothing, unlike
        /// Unity's Animator, which keeps these parameters; only float parameters can be read back.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetTrigger(string name) { }

    }

    public class Material : Object
    {
        public Color color = Color.white;

        public Material() { }

        public Material(Material source)
        {
            objectName = source.name;
            color = source.color;
        }
    }

    public abstract class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        bool instanced;

        /// <summary>A box at the transform's position with its scale as size.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

        public Material sharedMaterial
        {
            get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
            set { sharedMaterials = new[] { value }; instanced = false; }
        }

        /// <summary>Copies the shared material for this renderer on first read, as Unity does.</summary>
        public Material material
        {
            get
            {
                if (!instanced || sharedMaterial == null)
                {
                    Material source = sharedMaterial;
                    Material copy = source != null ? new Material(source) : new Material();
                    if (source != null) copy.name = source.name + " (Instance)";
                    sharedMaterial = copy;
                    instanced = true;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }

    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
    }

    public class Camera : Behaviour
    {
        public RenderTexture targetTexture;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Host.Live<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera")) return camera;
                }
                return null;
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play only sets the flag, so isPlaying stays true until Pause, whereas in Unity it turns
        /// false once a non-looping clip finishes.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = true; }
    }
}
