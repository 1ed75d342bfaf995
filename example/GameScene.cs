/*
 * Builds the "game" scene's objects in code and keeps the ones a driver needs in public fields.
 * Load hands Build to Host.Build as a callback and returns the GameScene straight away. Build
 * fills canvas, prefabs and water, then calls BuildPlayer last to fill player and the buttons. The
 * optional extra callback runs after Build, so it sees all of these set. The static helpers (Node,
 * Prefab, Ability, Model, Box, Trigger, Button) each create one named GameObject under a parent
 * and add components to it. Click feeds a button the same pointer event a touch would.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The scene named "game" as Unity would load it, built in code: the managers, the canvas with the
/// player's buttons and stat bars, the ground, a water volume, the player animal, a food spawned by
/// GamePrefabs and one peaceful bot spawned by BotManager. Only objects and serialized values are
/// set here; the game's own classes do the rest once the build wakes them.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Set by Build and BuildPlayer; these stay null until the build callback has run.
    /// </summary>
    public Transform canvas;
    public GamePrefabsSO prefabs;
    public Player player;
    /// <summary>
    /// Set by BuildPlayer, which wires each button's onClick to its ability's method.
    /// </summary>
    public Button jumpButton, sprintButton, eatButton, drinkButton;
    public ControlsButton forwardButton;
    /// <summary>
    /// A trigger box spanning x 6 to 10, y -1 to 0.1 and z 3 to 7: centre (8, -0.45, 5) plus or
    /// minus half of the size (4, 1.1, 4).
    /// </summary>
    public GameObject water;

    /// <summary>Loads "game": the extra step adds to the scene before it wakes.</summary>
    public static GameScene Load(Action<GameScene> extra = null)
    {
        SceneManager.LoadScene("game", 1);
        GameScene scene = new GameScene();
        // Build runs inside this callback and extra only after it, so extra can rely on canvas,
        // player and the buttons being set.
        Host.Build(() =>
        {
            scene.Build();
            extra?.Invoke(scene);
        });
        return scene;
    }

    void Build()
    {
        // The MainCamera tag is what Camera.main looks up, and this EventSystem becomes
        // EventSystem.current, which Click uses.
        Node("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        Node("EventSystem").AddComponent<EventSystem>();
        // Its top face is at y 0: the centre is at -0.5 and the box is 1 unit tall, with a 200 by
        // 200 footprint centred on the origin. Its Ground layer matches the onDeathFallLayerMask
        // set below.
        Box("Ground", null, new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 200f), false).gameObject.layer = LayerMask.NameToLayer("Ground");

        GameManager gameManager = Node("GameManager").AddComponent<GameManager>();
        gameManager.mapMarksContainer = Node("MapMarks").transform;
        gameManager.loseScreen = Node("LoseScreen");
        // Starts hidden; GameManager.Lose switches it on.
        gameManager.loseScreen.SetActive(false);

        // Created before BuildPlayer, which parents the stat bars and the buttons under it.
        canvas = Node("Canvas").AddComponent<Canvas>().transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        UIController ui = canvas.gameObject.AddComponent<UIController>();
        ui.progressBar = Node("ProgressBar", canvas);
        ui.progressIcon = Node("Icon", ui.progressBar.transform).AddComponent<Image>();
        ui.progressFill = Node("Fill", ui.progressBar.transform).AddComponent<Image>();

        // Created in memory rather than loaded, then handed to GamePrefabs through its field named
        // prefabs.
        prefabs = ScriptableObject.CreateInstance<GamePrefabsSO>();
        prefabs.mapMark = Prefab("MapMark");
        Node("Model", prefabs.mapMark.transform).AddComponent<MeshRenderer>();
        prefabs.onDeathFallLayerMask = LayerMask.GetMask("Ground");
        GamePrefabs gamePrefabs = Node("GamePrefabs").AddComponent<GamePrefabs>();
        Host.SetField(gamePrefabs, "prefabs", prefabs);
        // One food group: its only item is the Meat prefab, and its only point is (0, 0, 6), six
        // units along +z from the player, who starts at the origin.
        gamePrefabs.items.Add(new GamePrefabs.GameItem
        {
            name = "Food",
            tag = "",
            items = new List<UnityEngine.Object> { FoodPrefab() },
            pointsContainer = Points("FoodPoints", new Vector3(0f, 0f, 6f)),
            randomYRotation = false
        });

        WorldInit worldInit = Node("WorldInit").AddComponent<WorldInit>();
        GameObject ads = Prefab("Ads");
        ads.AddComponent<IntervalFullscreenAds>();
        ads.AddComponent<AppMetricaControl>();
        ads.AddComponent<AdsControl>();
        // The Ads prefab, with its three components, is WorldInit's only dontDestroyOnLoad prefab.
        worldInit.dontDestroyOnLoadPrefabs = new[] { ads };

        BotManager botManager = Node("BotManager").AddComponent<BotManager>();
        // A count of 1 makes BotManager.Start spawn one deer at one of the three Meadow points,
        // picked with RandomItem.
        botManager.areas.Add(new BotManager.BotArea
        {
            name = "Meadow",
            prefabs = new[] { PeacefulBot() },
            count = 1,
            pointsContainer = Points("MeadowPoints", new Vector3(-10f, 0f, 10f), new Vector3(-12f, 0f, -4f), new Vector3(-4f, 0f, 14f))
        });

        water = Box("Water", null, new Vector3(8f, -0.45f, 5f), new Vector3(4f, 1.1f, 4f), true).gameObject;
        water.layer = LayerMask.NameToLayer("Water");

        // Runs last because the stat bars and buttons need canvas.
        BuildPlayer();
    }

    void BuildPlayer()
    {
        player = Node("Player").AddComponent<Player>();
        player.gameObject.AddComponent<Rigidbody>();
        player.gameObject.AddComponent<CapsuleCollider>().center = new Vector3(0f, 1f, 0f);
        // A linear curve through (-1, -1) and (1, 1) maps the joystick's x axis onto itself, so
        // 0.5 stays 0.5.
        Host.SetField(player, "joystickXMoveCurve", AnimationCurve.Linear(-1f, -1f, 1f, 1f));
        Model(player.transform);

        Ability<MoveAbility>(player, "Move").moveSpeed = 4f;
        Stat<Health>("Health");
        // Satiety and water get a negative base regeneration and endurance a positive one; Health
        // keeps its default.
        Stat<Satiety>("Satiety").baseRegeneration = -1f;
        Stat<WaterStat>("WaterStat").baseRegeneration = -0.5f;
        Stat<Endurance>("Endurance").baseRegeneration = 5f;

        EatAbility eat = Ability<EatAbility>(player, "Eat");
        // The box sits 0.8 in front of the player's origin and 0.5 up; it is 0.6 wide and deep and
        // 1 tall.
        eat.trigger = Trigger(eat.transform, new Vector3(0f, 0.5f, 0.8f), new Vector3(0.6f, 1f, 0.6f));
        eat.button = eatButton = Button("EatButton", canvas, eat.Act);

        DrinkAbility drink = Ability<DrinkAbility>(player, "Drink");
        drink.transform.localPosition = new Vector3(0f, 0.5f, 0.8f);
        // Drink uses the same trigger object as eat instead of getting its own.
        drink.trigger = eat.trigger;
        drink.raycastLayerMask = LayerMask.GetMask("Water");
        drink.button = drinkButton = Button("DrinkButton", canvas, drink.Act);

        JumpAbility jump = Ability<JumpAbility>(player, "Jump");
        jump.button = jumpButton = Button("JumpButton", canvas, jump.Act);

        SprintAbility sprint = Ability<SprintAbility>(player, "Sprint");
        sprint.perLevelSpeedMultipliers = new[] { 1.5f, 1.75f, 2f };
        sprint.enduranceDecrease = 20f;
        sprint.button = sprintButton = Button("SprintButton", canvas, sprint.Enable);
        // A ControlsButton rather than a Button: it holds the Vertical axis at 1 while the pointer
        // is over it. Sprint keeps a reference to it.
        sprint.forwardButton = forwardButton = Node("ForwardButton", canvas).AddComponent<ControlsButton>();
    }

    T Stat<T>(string name) where T : StatAbility
    {
        T stat = Ability<T>(player, name);
        // Each stat gets a bar named after it under the canvas, with an Image child named Fill as
        // the bar's fill.
        stat.statBar = Node(name + "Bar", canvas).AddComponent<StatBar>();
        stat.statBar.fill = Node("Fill", stat.statBar.transform).AddComponent<Image>();
        return stat;
    }

    GameObject FoodPrefab()
    {
        GameObject food = Prefab("Meat");
        food.AddComponent<Food>();
        // A half-unit cube resting on its base: the centre is 0.25 up and the size is 0.5.
        BoxCollider body = food.AddComponent<BoxCollider>();
        body.center = new Vector3(0f, 0.25f, 0f);
        body.size = new Vector3(0.5f, 0.5f, 0.5f);
        return food;
    }

    Bot PeacefulBot()
    {
        GameObject deer = Prefab("Deer");
        Bot bot = deer.AddComponent<Bot>();
        // Neutral is the value that AgressiveAbility and AttackAbility compare with other animals'
        // sides.
        bot.side = Animal.Side.Neutral;
        deer.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
        Model(deer.transform);
        Ability<MoveAbility>(bot, "Move").moveSpeed = 2f;
        Ability<PathFindAbility>(bot, "PathFind");
        Ability<PeacefulAbility>(bot, "Peaceful");
        Ability<Health>(bot, "Health");
        return bot;
    }

    Transform Points(string name, params Vector3[] points)
    {
        Transform container = Node(name).transform;
        // Children are named Point0, Point1 and so on. The container stays at the origin, so each
        // local position is also a world position.
        for (int i = 0; i < points.Length; i++) Node("Point" + i, container, points[i]);
        return container;
    }

    // Scene-building helpers, shared with the tests that build their own scenes.

    public static GameObject Node(string name, Transform parent = null, Vector3 localPosition = default(Vector3))
    {
        GameObject go = new GameObject(name);
        // With worldPositionStays false, the next line's localPosition is relative to the parent.
        // With a null parent the object is a root, so the position is a world position.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>An object made a prefab asset as it is built.</summary>
    public static GameObject Prefab(string name) { return Host.MakePrefab(Node(name)); }

    public static T Ability<T>(Animal animal, string name = null) where T : Ability
    {
        // With no name given, the node takes the ability type's name, for example MoveAbility.
        return Node(name ?? typeof(T).Name, animal.transform).AddComponent<T>();
    }

    public static Animator Model(Transform animal)
    {
        GameObject model = Node("Model", animal);
        model.AddComponent<MeshRenderer>();
        return model.AddComponent<Animator>();
    }

    public static BoxCollider Box(string name, Transform parent, Vector3 localPosition, Vector3 size, bool trigger)
    {
        BoxCollider box = Node(name, parent, localPosition).AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    public static PlayerTriggerCollider Trigger(Transform parent, Vector3 localPosition, Vector3 size)
    {
        BoxCollider box = Box("Trigger", parent, localPosition, size, true);
        return box.gameObject.AddComponent<PlayerTriggerCollider>();
    }

    /// <summary>A button wired to its ability's method, as the scene wires it.</summary>
    public static Button Button(string name, Transform parent, UnityAction onClick)
    {
        Button button = Node(name, parent).AddComponent<Button>();
        button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>A pointer click, as a player's finger gives it.</summary>
    public static void Click(Button button)
    {
        // The event uses EventSystem.current, the one Build creates. Button runs onClick only when
        // it is active and interactable.
        button.OnPointerClick(new PointerEventData(EventSystem.current));
    }
}
