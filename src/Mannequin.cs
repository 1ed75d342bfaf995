/*
 * Builds shop preview copies of the player that render into a RenderTexture shown by a shop item's
 * image. The first call clones the live Player under a new GameObject, strips the Player component
 * and keeps the result as a template. Later items either clone that template or reuse their own
 * mannequin. Initialize removes physics and every ability except active customization ones, runs
 * the base Animal set-up and creates the texture that the item's camera draws into. Update spins
 * the model with unscaled time, so it keeps turning while the game is paused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mannequin : Animal
{
    [System.NonSerialized]
    protected static Mannequin mainMannequin;
    public CustomizeAbillity mainCustomize;
    internal RenderTexture texture;
    public new Camera camera;
    [SerializeField, HideInInspector]
    private ShopItem shopItem;
    private Vector3 vecUp = Vector3.up;

    /// <summary>
    /// True only while the template is being built, so Player.Awake on the clone skips its
    /// duplicate-player log.
    /// </summary>
    public static bool creatingMannequin { get; private set; }

    public static Mannequin CreateMannequin(ShopItem shopItem)
    {
        Mannequin mannequin;
        if (mainMannequin == null)
        {
            creatingMannequin = true;
            mannequin = new GameObject("Mannequin", typeof(Mannequin)).GetComponent<Mannequin>();
            // The clone's Player.Awake sees an existing instance and disables itself without
            // binding abilities. Removing the component leaves the cloned hierarchy as the
            // mannequin's children.
            Player p = Instantiate(Player.Instance, mannequin.transform);
            p.transform.Set(mannequin.transform, false, false);
            p.transform.localScale = Vector3.one;
            mannequin.transform.localScale = Vector3.one;
            p.mapMark = null;
            DestroyImmediate(p);
            shopItem.mannequin = mannequin;
            mainMannequin = shopItem.mannequin;
            creatingMannequin = false;
        }
        else
        {
            if (shopItem.mannequin == null)
            {
                mannequin = shopItem.mannequin = Instantiate(mainMannequin, shopItem.transform.position, Quaternion.identity);
                shopItem.mannequin = mannequin;
                mannequin.shopItem = shopItem;
            }
            else
            {
                mannequin = shopItem.mannequin;
                // Initialize below makes a new texture, so the old one goes.
                Destroy(mannequin.texture);
            }
        }

        // Each shop item gets its own preview camera once; the camera's first child is the spot
        // where the mannequin is placed.
        if (shopItem.mannequinTarget == null)
        {
            shopItem.camera = Instantiate(GamePrefabs.Prefabs.mannequinCamera, shopItem.transform).GetComponent<Camera>();
            shopItem.mannequinTarget = shopItem.camera.transform.GetChild(0);
            shopItem.camera.transform.localPosition = shopItem.camera.transform.localPosition.YZ();
        }

        shopItem.mannequin = mannequin;
        mannequin.shopItem = shopItem;

        mannequin.transform.Set(shopItem.mannequinTarget, false, true);
        mannequin.transform.localScale = mainMannequin.transform.localScale;

        mannequin.camera = shopItem.camera;

        mannequin.shopItem = shopItem;
        mannequin.Initialize();

        if (shopItem.skinImage == null || mannequin.texture == null)
        {
            Debug.Log(shopItem.name + shopItem.transform.parent.name + shopItem.transform.parent.parent.name);
        }

        shopItem.skinImage.texture = mannequin.texture;

        mannequin.animalTransform = mannequin.transform;
        return mannequin;
    }

    /// <summary>
    /// Skips the base set-up, because abilities are bound only in Initialize after the unwanted
    /// components are removed.
    /// </summary>
    protected override void Awake()
    {
        animalTransform = transform;
    }

    public void Initialize()
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderer in renderers)
        {
            renderer.gameObject.layer = LayerMask.NameToLayer("Shop");
        }
        Canvas canvas = transform.root.GetComponentInChildren<Canvas>();
        var canvasScaler = canvas.GetComponent<CanvasScaler>();

        // Scales the UI rect to real pixels. For example, a 1080 px canvas with reference 540
        // gives a pixel scale of 2, so a 100x100 image gets a 200x200 texture.
        float pixelScale = canvas.pixelRect.height / canvasScaler.referenceResolution.y;

        Vector2 size = shopItem.skinImage.rectTransform.rect.size * pixelScale;

        // Outside play mode a fixed 128x128 texture is made instead; both cases use a 16-bit depth
        // buffer.
        if (Application.isPlaying)
            texture = new RenderTexture((int)size.x,
                                   (int)size.y,
                                   16);
        else
            texture = new RenderTexture(128, 128, 16);
        texture.filterMode = FilterMode.Point;

        this.camera.targetTexture = texture;

        List<Object> objToRemove = new List<Object>();

        objToRemove.AddRange(GetComponentsInChildren<Rigidbody>(true));
        objToRemove.AddRange(GetComponentsInChildren<Collider>(true));

        List<Ability> abilitiesList = new List<Ability>(GetComponentsInChildren<Ability>(true));

        // Active customization abilities stay bound to this mannequin, and everything else goes to
        // the removal list. i is stepped back after RemoveAt so the element that shifts into slot
        // i is not skipped.
        for (int i = 0; i < abilitiesList.Count; i++)
        {
            if (abilitiesList[i] is CustomizeAbillity && abilitiesList[i].gameObject.activeSelf)
            {
                abilitiesList[i].animal = this;
                if (mainCustomize == null && abilitiesList[i] is CustomizeMaterialAbility) mainCustomize = (CustomizeAbillity)abilitiesList[i];
                abilitiesList.RemoveAt(i);
                i--;
            }
        }

        objToRemove.AddRange(abilitiesList.ToArray());

        // DestroyImmediate is used rather than Destroy so that the component searches in
        // base.Awake no longer find these objects.
        foreach (var obj in objToRemove)
        {
            DestroyImmediate(obj);
        }
        base.Awake();

        foreach (var anim in animators)
        {
            // Unscaled update mode keeps the preview animating when Time.timeScale is 0.
            if (anim.isInitialized)
            {
                anim.updateMode = AnimatorUpdateMode.UnscaledTime;
                anim.SetFloat("moveForward", 1f);
            }
        }
        if (animalTransform == null)
        {
            animalTransform = transform;
        }
        animalTransform.localScale = Vector3.one;
    }

    /// <summary>
    /// Unlike the base version, this includes inactive children, skips the scene check and sheet
    /// data, and wakes and starts every remaining ability at once.
    /// </summary>
    protected override void InitializeAbilities()
    {
        collisionCheckers = new List<Ability>();

        abilities = new List<Ability>(GetComponentsInChildren<Ability>(true));

        foreach (var ability in abilities)
        {
            ability.animal = this;
        }

        abilitiesDictionary = new Dictionary<System.Type, Ability>();
        foreach (var ability in abilities)
        {
            if (!abilitiesDictionary.ContainsKey(ability.GetType()))
            {
                abilitiesDictionary.Add(ability.GetType(), ability);
            }
        }

        foreach (var ability in abilities)
        {
            ability.AbilityAwake();
        }

        foreach (var ability in abilities)
        {
            ability.AbilityStart();
        }
    }

    private void OnEnable()
    {
        // Animators exist only after Initialize has run the base set-up; before that, enabling
        // does nothing.
        if (animators != null)
            Update();
    }
    protected override void Update()
    {
        if (shopItem == null || !shopItem.freezeMannequin)
        {
            // The model turns thirty degrees per unscaled second, so after 6 s it faces 180
            // degrees. The moveForward value of 0.3 set here replaces the 1 set in Initialize from
            // the first update on.
            animalTransform.eulerAngles = Vector3.up * 30 * Time.unscaledTime;
        }
        if (animators != null)
            foreach (var anim in animators)
            {
                anim.SetFloat("moveForward", 0.3f);
            }
    }

    public void ForceUpdate()
    {
        Update();
    }
}
