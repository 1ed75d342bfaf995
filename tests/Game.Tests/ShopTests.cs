/*
 * Covers the shop and interface code and small shared helpers: skin and model customization, the
 * preview mannequin, buying tabs, grid scaling, stat bars and tile bars. It also covers ads
 * pacing, loading text, the performance grade, ragdolls and the extension methods. Most tests
 * build objects inside GameScene.Load or Host.Build. Some create objects straight after
 * SceneManager.LoadScene and call the components directly. The static helpers build skins, shop
 * items, tabs and bare ragdoll bodies, and Near compares vectors within 0.001.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GameScene;

public class ShopTests : SceneTest
{
    static CustomizeMaterialAbility Skins(Animal animal)
    {
        var skin = Ability<CustomizeMaterialAbility>(animal);
        // Two skins, each with one material named Brown or White. Selecting 1 makes White the worn
        // skin.
        skin.skins = new[] { "Brown", "White" }.Select(n => new CustomizeMaterialAbility.Skin { materials = new[] { new Material { name = n } } }).ToArray();
        skin.selected = 1;
        return skin;
    }

    /// <summary>
    /// The name of the shared material on the first MeshRenderer found under the animal; the
    /// asserts compare skins by this name.
    /// </summary>
    static string Worn(Component animal) => animal.GetComponentInChildren<MeshRenderer>().sharedMaterial.name;

    static ShopItem Item(string name, Transform shop)
    {
        var item = Node(name, shop).AddComponent<ShopItem>();
        item.skinImage = Node("Image", item.transform).AddComponent<RawImage>();
        return item;
    }

    static Tab Tab(Transform shop, int price)
    {
        // The name is computed before the node is added, so the first tab on a shop is Tab0, the
        // next Tab1 and so on. Job36 depends on this for its Skill=Tab2 event.
        var tab = Node("Tab" + shop.childCount, shop).AddComponent<Tab>();
        tab.price = price;
        // Free tabs start as bought; priced ones must be bought.
        tab.bought = price == 0;
        tab.content = Node("Content", tab.transform);
        return tab;
    }

    static GameObject Body(bool body, Vector3 position)
    {
        // The Hips child sits one unit above the root. Only ragdoll prefabs get a Rigidbody on it.
        GameObject root = Node("Body", null, position), hips = Node("Hips", root.transform, Vector3.up);
        if (body) hips.AddComponent<Rigidbody>();
        return root;
    }

    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f);

    // 34. Skins and models (CustomizeMaterialAbility, CustomizeModelAbility, SetCustom wraps and rerolls).
    [Fact]
    public void Job34_SkinsAndModels()
    {
        CustomizeMaterialAbility skin = null; CustomizeModelAbility model = null; Animator[] bodies = null;
        Player player = GameScene.Load(s =>
        {
            skin = Skins(s.player);
            Bot wolf = NewBot("Wolf", Vector3.right * 20f, Animal.Side.Enemie);
            model = Ability<CustomizeModelAbility>(wolf);
            bodies = new[] { Model(wolf.transform), Model(wolf.transform) };
            model.skins = bodies.Select(a => new CustomizeModelAbility.Skin { animators = new List<Animator> { a } }).ToList();
        }).player;
        Run(0.1f);
        Assert.Equal("White", Worn(player));
        // With two skins, index 2 wraps round to 0, giving Brown.
        skin.SetCustom(2);
        Assert.Equal("Brown", Worn(player));
        // -1 picks a random skin. Its result is random, so the test only checks that the worn
        // material matches whichever skin is now selected.
        skin.SetCustom(-1);
        Assert.Equal(skin.skins[skin.selected].materials[0].name, Worn(player));
        for (int i = 0; i < 2; i++)
        {
            // The selected body's GameObject is on and the other one is off. Swapping twice checks
            // both directions.
            Assert.Equal(new[] { true, false }, new[] { model.selected, 1 - model.selected }.Select(k => bodies[k].gameObject.activeSelf));
            model.SetCustom(1 - model.selected);
        }
    }

    // 35. Shop preview mannequin (Mannequin.CreateMannequin: a stripped copy of the player turning on a RawImage; DeadAnimalChecker copies the player's skin to it).
    [Fact]
    public void Job35_ShopMannequin()
    {
        CustomizeMaterialAbility skin = null; ShopItem first = null, second = null;
        GameScene.Load(s =>
        {
            // The model ability is added before the skin. The mannequin must keep this listing
            // order.
            Ability<CustomizeModelAbility>(s.player); // listed before the skin
            skin = Skins(s.player);
            s.prefabs.mannequinCamera = Prefab("Camera");
            Node("Target", s.prefabs.mannequinCamera.AddComponent<Camera>().transform, Vector3.forward * 2f);
            first = Item("Skins", s.canvas);
            second = Item("DeadAnimal", s.canvas);
            second.gameObject.SetActive(false);
            var checker = Node("Checker", s.canvas).AddComponent<DeadAnimalChecker>();
            checker.playerCustomize = skin; checker.deadAnimalItem = second;
        });
        Run(0.5f);
        Mannequin m = first.mannequin;
        // The mannequin copy keeps only the customization abilities, in the order the player lists
        // them.
        Assert.Equal(new[] { typeof(CustomizeModelAbility), typeof(CustomizeMaterialAbility) }, m.GetComponentsInChildren<Ability>(true).Select(a => a.GetType()));
        Assert.Equal(180, first.skinImage.texture.width);
        // The mannequin turns at 30 degrees per second of unscaled time, wrapped at 360.
        Assert.Equal(30f * Time.unscaledTime % 360f, m.transform.eulerAngles.y, 1);
        Texture old = first.skinImage.texture;
        // Making the mannequin again returns the same object. The old render texture is destroyed
        // and a new one is set.
        Assert.Same(m, Mannequin.CreateMannequin(first)); // made again: the old texture goes
        Run(0.1f);
        Assert.True(old == null && first.skinImage.texture != null);

        // Only the player's skin changes. The first mannequin keeps White, while the DeadAnimal
        // item's mannequin, made when the item is switched on, copies Brown from the player.
        skin.SetCustom(0);
        second.gameObject.SetActive(true);
        Run(0.1f);
        Assert.Equal(new[] { "White", "Brown" }, new[] { Worn(m), Worn(second.mannequin) });
    }

    // 36. Buy a tab (BuyTabScreen: Show, Buy only when GameManager.Buy takes the price, Close returns to the previous tab; analytics event).
    [Fact]
    public void Job36_BuyTab()
    {
        ShopController shop = null; BuyTabScreen screen = null;
        GameScene.Load(s =>
        {
            shop = Node("Shop", s.canvas).AddComponent<ShopController>();
            // Prices 0, 0 and 50, so Tab0 and Tab1 are free and Tab2 must be bought.
            shop.tabs = new[] { 0, 0, 50 }.Select(p => Tab(shop.transform, p)).ToList();
            screen = shop.buyTabScreen = Node("BuyTab", shop.transform).AddComponent<BuyTabScreen>();
            screen.priceText = Node("Price", screen.transform).AddComponent<Text>();
            // The buy screen starts hidden; selecting an unbought tab shows it.
            screen.gameObject.SetActive(false);
        });
        // The buttons are made after the load, inside the screen, so Click reaches Buy and Close
        // directly.
        Button buy = GameScene.Button("Buy", screen.transform, screen.Buy), close = GameScene.Button("Close", screen.transform, screen.Close);
        var analytics = Node("Analytics").AddComponent<AnalyticsManager>();
        // 30 is less than the price of 50, so the first Buy must fail and leave the screen open.
        GameManager.Instance.money = 30;
        shop.SelectTab(1);
        shop.SelectTab(2);
        Assert.Equal("50", screen.priceText.text);
        Click(buy);
        Assert.True(screen.gameObject.activeSelf);
        Click(close);
        Assert.False(screen.gameObject.activeSelf);
        // Close goes back to Tab1, the tab selected before Tab2.
        Assert.Equal(new[] { false, true, false }, shop.tabs.Select(t => t.content.activeSelf));

        GameManager.Instance.money = 80;
        shop.SelectTab(2);
        Click(buy);
        // With 80, Buy takes 50 and leaves 30. The tab is marked bought, the screen closes and
        // Tab2's content shows.
        Assert.True(shop.tabs[2].bought && !screen.gameObject.activeSelf);
        Assert.Equal(new[] { false, false, true }, shop.tabs.Select(t => t.content.activeSelf));
        Assert.Equal(30, GameManager.Instance.money);
        // Only the successful purchase logs an event.
        Assert.Equal(new[] { "Skill=Tab2" }, analytics.events);
    }

    // 37. Shop tab grid scales to fit (GridLayoutScaler).
    [Fact]
    public void Job37_GridScalesToFit()
    {
        GridLayoutGroup grid = null;
        SceneManager.LoadScene("game", 1);
        Host.Build(() =>
        {
            var shop = Node("Shop").AddComponent<ShopController>();
            shop.tabs = Enumerable.Range(0, 4).Select(i => Tab(shop.transform, 0)).ToList();
            // One of the four tabs is hidden, so the grid has to fit three cells.
            shop.tabs[3].show = false;
            var row = Node("Tabs");
            row.AddComponent<RectTransform>().sizeDelta = new Vector2(240f, 100f);
            grid = row.AddComponent<GridLayoutGroup>();
            grid.spacing = new Vector2(10f, 10f);
            row.AddComponent<GridLayoutScaler>();
        });
        // Three cells of the default 100 plus two gaps of 10 come to 320. Fitting them into 240
        // scales everything by 0.75, giving cells of 75 and a spacing of 7.5.
        Assert.Equal(new[] { 75f, 75f, 7.5f }, new[] { grid.cellSize.x, grid.cellSize.y, grid.spacing.x });
    }

    /// <summary>
    /// A layout of the given type whose root objects are shown when it is chosen, with the bar
    /// bindings it wires up.
    /// </summary>
    static InterfaceElements Layout(InterfaceTypes type, GameObject root, params BarAbility[] bars) =>
        new InterfaceElements { interfaceName = type, StartGameObjects = new List<GameObject> { root }, abilities = bars.ToList() };

    // 38. Stat bars follow the stats; InterfaceChanger shows the chosen layout and binds its bars; Bar tiles (Fill, MaxValue).
    [Fact]
    public void Job38_BarsAndLayouts()
    {
        StatBar bar = null; Bar tiles = null; GameObject other = null;
        GameScene.Load(s =>
        {
            other = Node("Other", s.canvas);
            bar = Node("SatietyBar", s.canvas).AddComponent<StatBar>();
            bar.fill = Node("Fill", bar.transform).AddComponent<Image>();
            var binding = new BarAbility { bar = bar, ability = s.player.GetComponentInChildren<Satiety>() };
            // The Classic layout is the one expected to be chosen, so its bar shows and the Any
            // layout's object is hidden.
            Node("Interface", s.canvas).AddComponent<InterfaceChanger>().interfaces = new[] { Layout(InterfaceTypes.Any, other), Layout(InterfaceTypes.Classic, bar.gameObject, binding) };
            tiles = Node("Tiles", s.canvas).AddComponent<Bar>();
            tiles.total = 3;
            tiles.startBarTile = Node("Tile", tiles.transform).AddComponent<Image>();
            Node("On", tiles.startBarTile.transform).AddComponent<Image>();
            tiles.availableSprite = new Sprite(); tiles.unavailableSprite = new Sprite();
        });
        Assert.True(bar.gameObject.activeSelf && !other.activeSelf);
        Run(2f);
        // After 2 s of satiety use the bar is just under full. Its Image fill must mirror
        // bar.fillAmount.
        Assert.InRange(bar.fillAmount, 0.97f, 0.99f);
        Assert.Equal(bar.fillAmount, bar.fill.fillAmount, 2);

        // Three tiles: two are filled, so their On child shows, and only the first counts as
        // available, so it gets availableSprite.
        tiles.Fill = 2; tiles.MaxValue = 1;
        Transform[] backs = tiles.transform.Cast<Transform>().ToArray();
        Assert.Equal(new[] { true, true, false }, backs.Select(b => b.GetChild(0).gameObject.activeSelf));
        Assert.Equal(new[] { true, false, false }, backs.Select(b => b.GetComponent<Image>().sprite == tiles.availableSprite));
    }

    // 39. Ads: every K-th loss or a long level shows the interval ad; damage holds interval ads 10 s; death event to analytics (AdsControl).
    [Fact]
    public void Job39_Ads()
    {
        var health = GameScene.Load().player.GetAbility<Health>();
        // secondsN of 5 makes a level count as long after 5 s.
        Host.SetField(AdsControl.Instance, "secondsN", 5f);
        Run(0.5f);
        var ads = IntervalFullscreenAds.Instance;
        health.ApplyDamage(null, "wolf", 10f, true);
        // A hit, even one that doesn't kill, holds interval ads for 10 s of real time.
        Assert.Equal(Time.realtimeSinceStartup + 10f, ads.holdUntil, 3);
        int[] shown = new int[4];
        for (int i = 0; i < 4; i++)
        {
            // The fourth loss comes 5 s later, so that level counts as long.
            if (i == 3) Run(5f);
            health.ApplyDamage(null, "wolf", 500f, true);
            shown[i] = ads.shown.Count;
            // Each loss is followed by Resurrect, so the next lethal hit counts as a new loss.
            health.Resurrect();
        }
        // Every second loss shows the ad; the fourth ends a long level.
        Assert.Equal(new[] { 0, 1, 1, 2 }, shown);
        Assert.Equal(Enumerable.Repeat("Death=wolf", 4), AppMetricaControl.Instance.events);
    }

    // 40. Loading text dots (LoadingText), performance grade and physics step (PerfomanceChecker), privacy policy button (BtnPrivacyPolicy), random material (RandomTexture).
    [Fact]
    public void Job40_SmallHelpers()
    {
        Text loading = null; RandomTexture rock = null;
        Material[] materials = { new Material(), new Material() };
        SceneManager.LoadScene("game", 1);
        Host.Build(() =>
        {
            loading = Node("Loading").AddComponent<Text>();
            loading.text = "Loading";
            loading.gameObject.AddComponent<LoadingText>();
            rock = Node("Rock").AddComponent<MeshRenderer>().gameObject.AddComponent<RandomTexture>();
            rock.materials = materials;
        });
        Node("Perfomance").AddComponent<PerfomanceChecker>();
        // The material is chosen when the object is built, and it is one of the two given.
        Assert.Contains(rock.GetComponent<Renderer>().sharedMaterial, materials);

        Node("Config").AddComponent<ConfigurationVpn>().policy = "https://x.org/policy";
        var opener = Node("Policy").AddComponent<BtnPrivacyPolicy>();
        // The policy button prints an OpenURL line with the configured address.
        Assert.Contains("OpenURL: https://x.org/policy", Printed(() => Click(GameScene.Button("Policy", opener.transform, opener.OpenPolicy))));

        Run(0.1f);
        // One dot is added each second, and after three dots the text goes back to plain Loading.
        Assert.Equal(new[] { ".", "..", "...", "" }.Select(d => "Loading" + d), Enumerable.Range(0, 4).Select(i => { Run(1f); return loading.text; }).ToArray());

        // At 10 fps the grade rises to 1: physics steps every 0.03 s.
        Host.frameTime = 0.1f;
        // The finally block restores 60 frames per second even if Run throws, so other tests keep
        // their normal frame time.
        try { Run(12f); } finally { Host.frameTime = 1f / 60f; }
        Assert.Equal(0.03f, Time.fixedDeltaTime);
    }

    // 41. Ragdolls (RagdollHelper.TurnOn, RagdollLoader.Load/ExplosionLoad/PunchLoad).
    [Fact]
    public void Job41_Ragdolls()
    {
        SceneManager.LoadScene("game", 1);
        // Two bodies without a Rigidbody stand in for live models, 10 apart, and both share one
        // ragdoll prefab.
        RagdollLoader blown = Body(false, Vector3.zero).AddComponent<RagdollLoader>(), punched = Body(false, Vector3.right * 10f).AddComponent<RagdollLoader>();
        blown.ragdoll = punched.ragdoll = Host.MakePrefab(Body(true, Vector3.zero));
        blown.ExplosionLoad(Vector3.zero, 100f);
        // An explosion of force 100 at the body's own base throws the ragdoll upward.
        Assert.True(blown.newModel.GetComponentInChildren<Rigidbody>().velocity.y > 0f);

        Transform pose = punched.transform.GetChild(0);
        pose.localEulerAngles = Vector3.up * 90f;
        // The punch point lies 1 to the left of the body, so the push goes along +x. The force of
        // 5 becomes the speed, with no vertical part.
        punched.PunchLoad(new Vector3(9f, 1f, 0f), 5f);
        Transform hips = punched.newModel.transform.GetChild(0);
        // The ragdoll's hips copy the pose of the hidden model's child, here a 90 degree turn.
        Near(pose.eulerAngles, hips.eulerAngles);
        Near(new Vector3(5f, 0f, 0f), hips.GetComponent<Rigidbody>().velocity);
        Assert.False(punched.gameObject.activeSelf);

        var helper = new RagdollHelper(Body(true, Vector3.forward * 20f));
        Rigidbody doll = helper.rbs[0];
        // RagdollHelper starts every body kinematic; TurnOn hands them to physics with gravity and
        // an upward push.
        Assert.True(doll.isKinematic);
        helper.TurnOn(100f);
        Assert.True(!doll.isKinematic && doll.useGravity && doll.velocity.y > 0f);
    }

    // 42. Helpers: StringsExtensions.LevenshteinDistance, TransformExtensions (Lerp, Set, CopyComponent, LinedRect), QuaternionExtensions.RandomYRotation.
    [Fact]
    public void Job42_Helpers()
    {
        // kitten to sitting takes two substitutions and one insertion, so the distance is 3.
        Assert.Equal(3, StringsExtensions.LevenshteinDistance("kitten", "sitting"));

        Transform a = Node("A").transform, b = Node("B", null, Vector3.right * 4f).transform;
        // Halfway from 0 to 4 along x gives x = 2.
        a.Lerp(b, 0.5f);
        Near(new Vector3(2f, 0f, 0f), a.position);
        a.Set(b, false, true);
        Assert.Same(b, a.parent);
        Near(b.position, a.position);

        var config = a.gameObject.AddComponent<ConfigurationVpn>();
        config.policy = "url";
        Assert.Equal("url", a.gameObject.CopyComponent(config, b.gameObject).policy);
        // The lined rect on a width of 10 runs from 2 to 8, so its width is 6.
        Assert.Equal(6f, new Rect(0f, 0f, 10f, 5f).LinedRect(2f, 8f).width);

        Vector3 turn = QuaternionExtensions.RandomYRotation().eulerAngles;
        // Only the y angle may be nonzero. A second call is expected to give a different y angle.
        Near(new Vector3(0f, turn.y, 0f), turn);
        Assert.NotEqual(turn.y, QuaternionExtensions.RandomYRotation().eulerAngles.y);
    }
}
