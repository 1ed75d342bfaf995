/*
 * The scene's single player Animal. It keeps a static instance, disables any extra copy and locks
 * non-customization abilities outside the game scene. It also swaps its map mark for a legend mark
 * when the legend supports one, and reads the joystick axes every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class Player : Animal
{
    private static Player instance;
    public static Player Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.FindObjectOfType<Player>();
            }
            return instance;
        }
    }

    [SerializeField]
    private AnimationCurve joystickXMoveCurve;
    [SerializeField]
    private Vector3 joystick;
    public Vector3 Joystick { get { return joystick; } }

    protected override void Awake()
    {
        // An extra copy skips base.Awake, and because it is disabled it receives no Start or
        // Update either.
        if (instance != null && instance != this)
        {
            if (!Mannequin.creatingMannequin) Debug.Log("There is more than one player in scene! This 'Player' will be disabled.");
            this.enabled = false;
        }
        else
        {
            instance = this;
            base.Awake();
        }
    }

    protected override void Start()
    {
        base.Start();
        if (!UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("game"))
        {
            foreach (var ability in abilities)
            {
                // Outside the game scene, the player itself acts as the deactivator of every
                // non-customization ability.
                if (!(ability is CustomizeAbillity)) ability.AddDeactivator(this);
            }
        }
        if (mapMark != null && MapController.Instance != null)
        {
            if (MapLegendController.Instance != null && MapLegendController.Instance.HasType(LegendPointType.Player))
            {
                Destroy(mapMark);
                MapLegendController.Instance.CreateMapMark(LegendPointType.Player, transform, MapController.Instance.cameraHeight - 1);
                mapMarkTransform = mapMark.transform;
            }
            else
            {
                mapMarkTransform.position = transform.position.XZ( MapController.Instance.cameraHeight);
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // Forward is a third input axis stored in z. Only x is reshaped; for example, a curve that
        // maps 0.5 to 0.25 halves a half-tilt steering input.
        joystick = new Vector3(CrossPlatformInputManager.GetAxis("Horizontal"), CrossPlatformInputManager.GetAxis("Vertical"), CrossPlatformInputManager.GetAxis("Forward"));
        joystick.x = joystickXMoveCurve.Evaluate(joystick.x);
    }
}
