/*
 * Checks the world's bots and world-level systems in scenes built by GameScene.Load or by a bare
 * scene with Host.Build. The bots tested are peaceful, neutral, boss, car, child and health-bar
 * bots. The world systems are map marks, BotManager, WorldInit, GamePrefabs and DestroyManager.
 * The helpers make bots with a fixed set of abilities, point containers whose children are
 * waypoints, and a short bite trigger. Distances are measured flat, with Flat ignoring height.
 * Movement is checked by running simulated time and comparing positions with a start point or
 * target.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class WorldTests : SceneTest
{
    /// <summary>
    /// Attaches ability T to the animal through GameScene.Ability, which uses its default child
    /// name.
    /// </summary>
    static T Ab<T>(Animal a) where T : Ability => GameScene.Ability<T>(a);

    /// <summary>
    /// A root node whose children, each named P, sit at the given positions; BotManager and the car
    /// use these children as waypoints.
    /// </summary>
    static Transform Points(string name, params Vector3[] points)
    {
        Transform c = GameScene.Node(name).transform;
        foreach (Vector3 p in points) GameScene.Node("P", c, p);
        return c;
    }

    /// <summary>
    /// A neutral walker with move speed 2 and path finding. It is peaceful, marked as an ally, and
    /// has health.
    /// </summary>
    static Bot Critter(string name, Vector3 at, Animal.Side side = Animal.Side.Neutral)
    {
        Bot bot = NewBot(name, at, side);
        Ab<MoveAbility>(bot).moveSpeed = 2f;
        Ab<PathFindAbility>(bot);
        Ab<PeacefulAbility>(bot);
        Ab<AllyAbility>(bot);
        Ab<Health>(bot);
        return bot;
    }

    static Bot Boss(Vector3 at)
    {
        Bot boss = NewBot("Bear", at, Animal.Side.Enemie);
        Ab<MoveAbility>(boss).moveSpeed = 3f;
        Ab<PathFindAbility>(boss);
        Ab<AgressiveAbility>(boss);
        Bite(boss);
        // letGoRadius 5 is how far from home the boss may be before it walks back once idle.
        Ab<BossAbility>(boss).letGoRadius = 5f;
        return boss;
    }

    /// <summary>The bot's attack, reaching just ahead of it.</summary>
    static void Bite(Bot bot)
    {
        AttackAbility attack = Ab<AttackAbility>(bot);
        // A 1 by 1.5 box 1 ahead of the bot, so the bite reaches just in front of it.
        attack.trigger = GameScene.Trigger(attack.transform, new Vector3(0f, 0.5f, 1f), new Vector3(1f, 1f, 1.5f));
    }

    static float Flat(Vector3 a, Vector3 b) => Vector2.Distance(new Vector2(a.x, a.z), new Vector2(b.x, b.z));

    // 23 Peaceful bot: stands or wanders to BotManager's points, flees when hurt (PeacefulAbility, PathFindAbility, MoveAbility)
    [Fact]
    public void Job23_PeacefulBotFleesWhenHurt()
    {
        GameScene.Load();
        BotManager.BotArea meadow = Object.FindObjectOfType<BotManager>().areas[0];
        // standPossibility is set on the area's prefab before the first spawn, so the spawned deer
        // always chooses to stand.
        meadow.prefabs[0].GetComponentInChildren<PeacefulAbility>().standPossibility = 1f;
        Run(3f);
        Bot deer = Assert.Single(meadow.bots);
        Vector3 start = deer.transform.position;
        // The deer spawns exactly on one of the area's points.
        Assert.Contains(meadow.pointsContainer.Childs(), p => p.position == start);
        deer.transform.position += Vector3.up * 3f;
        // Falling from 3 m for 0.5 s covers about 9.8 × 0.25 / 2 ≈ 1.2 m, which leaves it near
        // 1.8.
        Run(0.5f); // falls about 1.2 m in half a second
        Assert.InRange(deer.transform.position.y, 1.5f, 2f);
        Run(1f);
        Assert.Equal(start, deer.transform.position);
        Run(6f); // standPossibility 1: it stands at every choice while its health is full
        Assert.Equal(start, deer.transform.position);

        // Once hurt it flees to another of the area's points, more than 2 m away.
        deer.GetAbility<Health>().ApplyDamage(null, "bite", 10f, true);
        Run(3f);
        Transform target = deer.GetAbility<PathFindAbility>().target;
        Assert.Same(meadow.pointsContainer, target.parent);
        Assert.True(Flat(deer.transform.position, start) > 2f);
    }

    // 24 Neutral bot turns aggressive for good at the first hit (NeutralAbility)
    [Fact]
    public void Job24_NeutralTurnsAggressiveForGood()
    {
        Bot boar = null;
        Player player = GameScene.Load(s =>
        {
            boar = Critter("Boar", new Vector3(5f, 0f, -5f));
            Ab<AgressiveAbility>(boar);
            Ab<NeutralAbility>(boar);
            Bite(boar);
        }).player;
        Run(1f);
        PeacefulAbility peaceful = boar.GetAbility<PeacefulAbility>();
        AgressiveAbility angry = boar.GetAbility<AgressiveAbility>();
        Assert.True(peaceful.active);
        Assert.False(angry.active);

        Health health = boar.GetAbility<Health>();
        health.ApplyDamage(null, "bite", 10f, true);
        // Health is refilled at once, so the change must come from the hit itself and not from low
        // health.
        health.Value = health.maxValue;
        Run(3f);
        Assert.False(peaceful.active);
        Assert.True(angry.active);
        Run(4f); // it comes after the player and bites
        Assert.True(angry.activated);
        // Within 4 s it closes to under 2 m and its bite takes the player below 90.
        Assert.True(Flat(boar.transform.position, player.transform.position) < 2f);
        Assert.True(player.GetAbility<Health>().Value < 90f);
    }

    // 25 Boss walks back to its start when idle and beyond letGoRadius (BossAbility)
    [Fact]
    public void Job25_BossWalksHome()
    {
        Bot boss = null;
        Vector3 start = new Vector3(8f, 0f, -6f);
        Player player = GameScene.Load(s =>
        {
            // Clearing the areas removes the meadow's deer, so only the boss and the player are
            // present.
            Object.FindObjectOfType<BotManager>().areas.Clear();
            boss = Boss(start);
        }).player;
        AgressiveAbility angry = boss.GetAbility<AgressiveAbility>();
        // The start at (8, 0, -6) is exactly 10 from the origin, since 8² + 6² = 100.
        Run(5f); // the player, 10 m off, is within its chaseRadius
        Assert.Equal(30f, boss.mapMark.transform.position.y); // no map camera: its mark at 30
        Assert.True(angry.activated);
        Assert.True(Flat(boss.transform.position, player.transform.position) < 2f);

        // 40 m away is far beyond both the chase and letGo radii, so the boss drops the chase and
        // heads home.
        player.transform.position = new Vector3(0f, 0f, 40f); // got away
        Run(10f);
        Assert.False(angry.activated);
        Assert.True(Flat(boss.transform.position, start) < 1.5f);
    }

    // 26 Car drives between the car waypoints and crashes into the other side's animals (CarAbility)
    [Fact]
    public void Job26_CarDrivesAndCrashes()
    {
        Bot car = null, deer = null, cow = null;
        Transform road = null;
        GameScene.Load(s =>
        {
            road = s.prefabs.carPointsContainer = Points("Road", new Vector3(20f, 0f, -20f), new Vector3(20f, 0f, -12f));
            car = NewBot("Car", new Vector3(20f, 0f, -30f), Animal.Side.Neutral, true);
            BoxCollider body = car.gameObject.AddComponent<BoxCollider>();
            body.center = new Vector3(0f, 0.5f, 0f);
            body.size = new Vector3(1f, 1f, 2f);
            Ab<MoveAbility>(car).moveSpeed = 5f;
            Ab<PathFindAbility>(car);
            Ab<CarAbility>(car);
            Ab<Health>(car);
            // The deer stands at z -25, on the car's way to the first waypoint. It is on the car's
            // own side, so it must come out unhurt.
            Ab<Health>(deer = NewBot("Deer", new Vector3(20f, 0f, -25f), Animal.Side.Neutral));
        });
        PathFindAbility drive = car.GetAbility<PathFindAbility>();
        HashSet<Transform> reached = new HashSet<Transform>();
        // Frames are stepped one at a time, up to 1200, and each target is noted once the car gets
        // within 1.5 of it. The loop stops when both waypoints have been reached.
        for (int i = 0; i < 1200 && reached.Count < 2; i++)
        {
            Host.Frame();
            if (drive.target != null && Flat(car.transform.position, drive.target.position) < 1.5f) reached.Add(drive.target);
        }
        Assert.Equal(road.Childs().ToHashSet(), reached);
        Assert.Equal(100f, deer.GetAbility<Health>().Value);

        // A cow of the other side placed on the car takes 50 damage, and the crash leaves the car
        // at 0.
        Host.Build(() => Ab<Health>(cow = NewBot("Cow", car.transform.position, Animal.Side.Ally)));
        Run(0.5f);
        Assert.Equal(50f, cow.GetAbility<Health>().Value);
        Assert.Equal(0f, car.GetAbility<Health>().Value);
    }

    // 27 Child follows its home and holds its parent (ChildAbility)
    [Fact]
    public void Job27_ChildFollowsHomeAndHoldsParent()
    {
        Bot mother = null, child = null;
        Transform nest = null;
        GameScene.Load(s =>
        {
            // The nest is 15 from the child's start along z. Fifteen seconds let the child walk to
            // the nest's target child and the mother follow it.
            Home home = GameScene.Node("Nest", null, new Vector3(-20f, 0f, 20f)).AddComponent<Home>();
            nest = home.spawnObjectsTarget = GameScene.Node("Target", home.transform).transform;
            mother = Critter("Mother", new Vector3(-20f, 0f, 0f));
            child = Critter("Child", new Vector3(-25f, 0f, 5f));
            ChildAbility c = Ab<ChildAbility>(child);
            c.home = home;
            c.parentFemale = mother;
        });
        Run(15f);
        Assert.True(Flat(child.transform.position, nest.position) < 2f);
        Assert.True(Flat(mother.transform.position, child.transform.position) < 2f);
        // While they move home together, both have their peaceful wandering switched off.
        Assert.False(mother.GetAbility<PeacefulAbility>().active);
        Assert.False(child.GetAbility<PeacefulAbility>().active);
        mother.GetAbility<Health>().ApplyDamage(null, "bite", 10f, true);
        Run(5f); // hurt, it stays by its child
        Assert.True(Flat(mother.transform.position, child.transform.position) < 2f);
    }

    // 28 Enemy health bars in the AngryAnimal mode (HealthBarAbility)
    [Fact]
    public void Job28_EnemyHealthBar()
    {
        Bot wolf = null;
        GameScene.Load(s =>
        {
            // Sets the GameManager field named angryAnimal by reflection, which turns the mode on.
            Host.SetField(Object.FindObjectOfType<GameManager>(), "angryAnimal", true);
            Canvas bar = GameScene.Prefab("HealthBar").AddComponent<Canvas>();
            GameScene.Node("Fill", GameScene.Node("Back", bar.transform).transform).AddComponent<Image>();
            s.prefabs.canvasHealthBar = bar;
            wolf = NewBot("Wolf", new Vector3(5f, 0f, -5f), Animal.Side.Enemie);
            Ab<Health>(wolf);
            Ab<HealthBarAbility>(wolf);
        });
        Run(0.5f);
        wolf.GetAbility<Health>().ApplyDamage(null, "bite", 50f, true);
        Run(2f);
        Canvas canvas = wolf.GetComponentInChildren<Canvas>();
        Assert.Same(Camera.main, canvas.worldCamera);
        // 50 damage out of 100 should leave the bar about half full.
        Assert.InRange(canvas.GetComponentInChildren<Image>().fillAmount, 0.49f, 0.52f);
    }

    // 29 Map marks for the player, allies, child allies and the boss, following them (Animal, Player, Bot, MapLegendController)
    [Fact]
    public void Job29_MapMarksFollow()
    {
        string[] names = { "Player(Clone)", "Ally(Clone)", "ChildAlly(Clone)", "Boss(Clone)" };
        Color[] colors = { Color.white, Color.yellow, Color.green, Color.red };
        // Runs twice: once with legend prefabs, where marks are named after the prefab clones, and
        // once without, where marks are coloured white, yellow, green and red.
        foreach (bool legend in new[] { true, false })
        {
            // Host.Reset clears the first pass's scene so that its marks don't count in the
            // second.
            Host.Reset();
            Transform marks = null;
            Animal[] animals = null;
            GameScene scene = GameScene.Load(s =>
            {
                GameScene.Node("MapCamera").AddComponent<MapController>().cameraHeight = 50f;
                marks = Object.FindObjectOfType<GameManager>().mapMarksContainer;
                if (legend)
                {
                    MapLegendController l = GameScene.Node("Legend").AddComponent<MapLegendController>();
                    l.points = new List<MapLegendController.LegendPoint>();
                    foreach (string n in names)
                    {
                        GameObject m = GameScene.Prefab(n.Replace("(Clone)", ""));
                        GameScene.Model(m.transform);
                        // The legend type is the index in the list, so the names must follow the
                        // order of LegendPointType.
                        l.points.Add(new MapLegendController.LegendPoint { type = (LegendPointType)l.points.Count, mark = m });
                    }
                }
                s.player.mapMark = GameScene.Node("PlayerMark", marks);
                s.player.mapMark.AddComponent<MeshRenderer>();
                Bot ally = NewBot("Wolf", new Vector3(3f, 0f, -3f), Animal.Side.Ally);
                Ab<AllyAbility>(ally);
                Bot kid = Critter("Pup", new Vector3(-3f, 0f, -3f), Animal.Side.Ally);
                Ab<ChildAbility>(kid).parent = Ab<ParentAbility>(s.player);
                animals = new Animal[] { s.player, ally, kid, Boss(new Vector3(0f, 0f, -8f)) };
            });
            Run(0.5f);
            Axis("Vertical", 1f);
            Run(1f);
            Axis("Vertical", 0f);
            // The player moves by input and the others are moved directly, so the marks must
            // follow both kinds of movement.
            foreach (Animal a in animals.Skip(1)) a.transform.position += new Vector3(2f, 0f, 1f);
            Run(0.1f);

            // Only marks with a renderer count, which leaves one for each of the four animals.
            Transform[] all = marks.Childs().Where(m => m.GetComponentInChildren<Renderer>() != null).ToArray();
            Assert.Equal(4, all.Length);
            for (int i = 0; i < 4; i++)
            {
                Transform mark = Assert.Single(all, m => Flat(m.position, animals[i].transform.position) < 0.01f);
                // The map camera is at height 50, so the marks are expected above 48.
                Assert.True(mark.position.y > 48f);
                if (legend) Assert.Equal(names[i], mark.name);
                else Assert.Equal(colors[i], mark.GetComponentInChildren<Renderer>().material.color);
            }
            Assert.True(scene.player.transform.position.z > 2f);
        }
    }

    // 30 A destroyed bot leaves BotManager (Bot.OnDestroy)
    [Fact]
    public void Job30_DestroyedBotLeavesBotManager()
    {
        GameScene.Load();
        Run(0.1f);
        BotManager.BotArea meadow = Object.FindObjectOfType<BotManager>().areas[0];
        Bot deer = Assert.Single(meadow.bots);
        Object.Destroy(deer.gameObject);
        Run(0.1f);
        Assert.Empty(meadow.bots);
    }

    // 31 WorldInit spawns its prefabs, the kept ones once per run, one random one; reads the local balance book when the run starts past the first scene
    [Fact]
    public void Job31_WorldInitSpawns()
    {
        GameObject tree = GameScene.Prefab("Tree"), music = GameScene.Prefab("Music"), rock = GameScene.Prefab("Rock"), bush = GameScene.Prefab("Bush");
        string book = Path.Combine(AppContext.BaseDirectory, "Balance", "worldinit-test.json");
        GameManager.balanceSheetId = "worldinit-test";
        // Resetting this flag makes the loader read the book again instead of taking it as already
        // read.
        BalanceSheetLoader.isCurrentFetched = false;
        try
        {
            // The first pass loads menu as scene 0 and the second loads game as scene 1. The book
            // file is written before each load and deleted right after the build.
            for (int scene = 0; scene < 2; scene++)
            {
                File.WriteAllText(book, "{ \"S\": [ { \"name\": \"Move\" } ] }");
                SceneManager.LoadScene(scene == 0 ? "menu" : "game", scene);
                Host.Build(() =>
                {
                    WorldInit w = GameScene.Node("WorldInit").AddComponent<WorldInit>();
                    w.prefabs = new[] { tree };
                    w.dontDestroyOnLoadPrefabs = new[] { music };
                    w.randomSpawn = new[] { rock, bush };
                });
                File.Delete(book);
                string[] spawned = Object.FindObjectsOfType<Transform>().Select(t => t.name).ToArray();
                Assert.Single(spawned, "Tree(Clone)");
                // Music is kept across loads, so after the second load there is still only one
                // copy.
                Assert.Single(spawned, "Music(Clone)");
                // Exactly one of the random prefabs spawns.
                Assert.Single(spawned, n => n == "Rock(Clone)" || n == "Bush(Clone)");
                // The sheet is read only when the run starts past the first scene, so it must be
                // found in the second pass only.
                Assert.Equal(scene == 1, GoogleDataLoader.ReadSheet<Animal.CloudAbilitiesData>("worldinit-test", "S") != null);
            }
        }
        finally
        {
            // The finally block restores the sheet id and removes the file, so later tests see the
            // normal balance book.
            GameManager.balanceSheetId = "balance";
            File.Delete(book);
        }
    }

    // 32 GamePrefabs spawns its items at their points, keeps the count, CreateNewWithParent, Find/FindAll; car waypoints read in the "game" scene
    [Fact]
    public void Job32_GamePrefabsSpawns()
    {
        GameObject stone = GameScene.Prefab("Stone");
        Vector3[] spots = { new Vector3(-5f, 0f, -15f), new Vector3(5f, 0f, -15f), new Vector3(0f, 0f, -20f) };
        GameScene scene = GameScene.Load(s =>
        {
            Object.FindObjectOfType<GamePrefabs>().items.Add(new GamePrefabs.GameItem
            {
                name = "Stones",
                tag = "Rock",
                items = new List<Object> { stone },
                pointsContainer = Points("StonePoints", spots),
                spawnAll = false,
                spawnCount = 2,
                keepCount = true,
                randomYRotation = false
            });
            s.prefabs.carPointsContainer = Points("Road", new Vector3(30f, 0f, 0f), new Vector3(30f, 0f, 30f));
        });
        Run(0.1f);
        GamePrefabs gp = GamePrefabs.Instance;
        Transform stones = gp.transform.Find("Stones");
        Assert.Equal(2, stones.Childs().Count());
        Transform first = stones.Childs().First(), second = stones.Childs().Last();
        Assert.Equal("Rock", second.tag);
        // The spot left empty after the first spawn; the refill is expected there.
        Vector3 free = spots.Except(new[] { first.position, second.position }).Single();

        Object.Destroy(second.gameObject); // the second entry, checked after the first
        Run(1.5f);
        // The destroyed stone's place is taken by a new one at the free spot, after the first
        // stone in child order.
        Assert.Equal(new[] { first.position, free }, stones.Childs().Select(t => t.position));

        // The first item of GamePrefabs is created under the player, one unit up in local space.
        Food food = gp.items[0].CreateNewWithParent<Food>(scene.player.transform, Vector3.up);
        Assert.Same(scene.player.transform, food.transform.parent);
        Assert.Equal(Vector3.up, food.transform.localPosition);
        Assert.Same(stone, gp.Find<GameObject>(o => o.name == "Stone"));
        // FindAll goes through all items in order, so the scene's Meat comes before the added
        // Stone.
        Assert.Equal(new[] { "Meat", "Stone" }, gp.FindAll(o => true).Select(o => o.name));
        Assert.Equal(new Vector3(30f, 0f, 30f), GamePrefabs.Prefabs.carPoints[1].position);
    }

    // 33 DestroyManager: destroy later, fall to the ground, sink, cancel, refresh the timer
    [Fact]
    public void Job33_DestroyManager()
    {
        GameScene.Load();
        GameObject rock = GameScene.Box("Rock", null, new Vector3(3f, 5f, -3f), Vector3.one, false).gameObject;
        GameObject kept = GameScene.Node("Kept"), later = GameScene.Node("Later", null, new Vector3(-3f, 0f, -3f));
        // The rock starts 5 up with the fall flag, so it first drops to the ground. Kept is
        // scheduled and then cancelled. Later has a 2 s timer.
        DestroyManager.Destroy(rock, 2f, true);
        DestroyManager.Destroy(kept, 1f);
        DestroyManager.Cancel(kept);
        DestroyManager.Destroy(later, 2f);
        Run(1.5f);
        Assert.Equal(0f, rock.transform.position.y, 3);
        // Refreshing at 1.5 s restarts later's timer, so it outlives the rock's 2 s.
        DestroyManager.RefreshTimer(later);

        Run(1.5f);
        // Once its time is up the rock sinks below ground with its collider turned into a trigger.
        // Later is not sinking, so it stays at 0.
        Assert.True(rock.transform.position.y < -0.1f);
        Assert.True(rock.GetComponent<Collider>().isTrigger);
        Assert.Equal(0f, later.transform.position.y);

        Run(8f);
        Assert.True(rock == null);
        Assert.True(later == null);
        // Eight more seconds remove both scheduled objects, while the cancelled one stays.
        Assert.True(kept != null);
    }
}
