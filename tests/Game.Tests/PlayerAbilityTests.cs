/*
 * Drives the player's abilities through scenes built by GameScene.Load and checks what each one
 * does. The static helpers give the player abilities and give the scene enemies, ally prefabs,
 * ages and food, all before the scene starts. The tests then step simulated time with Run, press
 * buttons with Click and assert on health, endurance, scale and the active state of each ability.
 * Each Fact covers one numbered feature, so the Job number links a test to the ability group named
 * in its comment.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayerAbilityTests : SceneTest
{
    /// <summary>
    /// Attaches an ability of type T to the player, on a child named name, through
    /// GameScene.Ability; the setup lambdas use it before the scene starts.
    /// </summary>
    static T Add<T>(GameScene s, string name = null) where T : Ability { return GameScene.Ability<T>(s.player, name); }

    /// <summary>
    /// A Wolf bot with Health on the given side, Enemie by default. Passing Animal.Side.Ally makes
    /// a bystander that the player's attacks must not touch.
    /// </summary>
    static Bot Enemy(Vector3 at, Animal.Side side = Animal.Side.Enemie)
    {
        Bot bot = NewBot("Wolf", at, side);
        GameScene.Ability<Health>(bot, "Health");
        return bot;
    }

    /// <summary>
    /// Reads the animal's current health, not its maximum.
    /// </summary>
    static float Hp(Animal animal) { return animal.GetAbility<Health>().Value; }

    /// <summary>
    /// The player's AttackAbility with a box trigger 1.5 ahead that is 2 wide and 1.6 deep. It
    /// spans x from -1 to 1 and z from 0.7 to 2.3, so bots placed at x ±0.8, z 1.5 are both in
    /// reach. Only their side can then decide who is hit.
    /// </summary>
    static AttackAbility Attack(GameScene s)
    {
        AttackAbility attack = Add<AttackAbility>(s, "Attack");
        // The trigger is parented to the attack's own transform, so it moves and turns with the
        // player.
        attack.trigger = GameScene.Trigger(attack.transform, new Vector3(0f, 0.5f, 1.5f), new Vector3(2f, 1f, 1.6f));
        attack.button = GameScene.Button("AttackButton", s.canvas, attack.Act);
        return attack;
    }

    /// <summary>An ally prefab as GamePrefabs lists them: a bot with AllyAbility, Health and the given abilities.</summary>
    static Bot Ally(string name, params Type[] abilities)
    {
        // The prefab is a detached object, so the spawners copy it rather than using a live bot.
        Bot bot = GameScene.Prefab(name).AddComponent<Bot>();
        bot.gameObject.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
        GameScene.Model(bot.transform);
        // AllyAbility, Health and AttackAbility always come first, in that order, then any extra
        // ability types in the order given. Each one sits on its own child node named after its
        // type.
        foreach (Type t in new[] { typeof(AllyAbility), typeof(Health), typeof(AttackAbility) }.Concat(abilities))
            GameScene.Node(t.Name, bot.transform).AddComponent(t);
        return bot;
    }

    static Age NewAge(float scale)
    {
        Age age = ScriptableObject.CreateInstance<Age>();
        // Sets the field named scale by reflection, so an Age can be made without an asset.
        Host.SetField(age, "scale", scale);
        return age;
    }

    static Food Meat(Vector3 at)
    {
        GameObject meat = GameScene.Node("Meat", null, at);
        // A 0.5 box collider lets the player's grab and feed triggers detect the meat.
        meat.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        return meat.AddComponent<Food>();
    }

    // 13. Attack and break things in reach (AttackAbility, BreakAbility on attack, Breakeable).
    [Fact]
    public void Job13_AttackAndBreak()
    {
        Bot wolf = null, friend = null;
        Breakeable crate = null;
        GameScene s = GameScene.Load(sc =>
        {
            Attack(sc);
            // The break ability is added on its own, so any breaking here must come from the
            // normal attack button.
            Add<BreakAbility>(sc, "Break"); // without a long jump
            wolf = Enemy(new Vector3(0.8f, 0f, 1.5f));
            friend = Enemy(new Vector3(-0.8f, 0f, 1.5f), Animal.Side.Ally);
            crate = GameScene.Box("Crate", null, new Vector3(0f, 0.5f, 1.5f), Vector3.one * 0.4f, false).gameObject.AddComponent<Breakeable>();
        });
        // The first half second runs every trigger collision once; Printed captures the output so
        // that a logged exception fails the test.
        Assert.DoesNotContain("Exception", Printed(() => Run(0.5f))); // its collisions throw nothing
        GameScene.Click(s.player.GetAbility<AttackAbility>().button);
        Run(0.1f);
        // One hit takes the wolf from 100 to 90. The Ally-side bot is also inside the trigger and
        // must stay at 100.
        Assert.Equal(90f, Hp(wolf));
        Assert.Equal(100f, Hp(friend));
        // A destroyed Unity object compares equal to null, so this checks that the crate was
        // broken.
        Assert.True(crate == null);

        // After a death and a resurrection one attack still breaks once: 10 of a strength of 15.
        Health health = s.player.GetAbility<Health>();
        // Damage of 500 kills the player outright. Resurrect then brings its abilities back before
        // a new crate is placed.
        health.ApplyDamage(null, "test", 500f, true);
        health.Resurrect();
        crate = GameScene.Box("Crate", null, new Vector3(0f, 0.5f, 1.5f), Vector3.one * 0.4f, false).gameObject.AddComponent<Breakeable>();
        crate.strength = 15f;
        Run(0.5f);
        GameScene.Click(s.player.GetAbility<AttackAbility>().button);
        Run(0.1f);
        // 15 minus one hit of 10 leaves 5. If the break ran twice after the resurrection, the
        // strength would be -5.
        Assert.Equal(5f, crate.strength);
    }

    // 14. Super attack (damage to the other side in the trigger, endurance cost, cooldown by level, Kill on a lethal hit).
    [Fact]
    public void Job14_SuperAttack()
    {
        Bot wolf = null, friend = null;
        Button button = null;
        GameScene s = GameScene.Load(sc =>
        {
            SuperAttackAbility super = Add<SuperAttackAbility>(sc, "SuperAttack");
            // The super attack reuses the normal attack's trigger, so the same wolf and bystander
            // are in reach.
            super.triggerCollider = Attack(sc).trigger;
            super.level = 5;
            super.button = button = GameScene.Button("SuperButton", sc.canvas, super.Act);
            // The btnCd child handles the cooldown display on the button.
            GameScene.Node("Cooldown", button.transform).AddComponent<btnCd>();
            wolf = Enemy(new Vector3(0.8f, 0f, 1.5f));
            friend = Enemy(new Vector3(-0.8f, 0f, 1.5f), Animal.Side.Ally);
        });
        Animal killed = null;
        // Records the animal that the lethal hit reports, so the test can check the Kill event.
        s.player.GetAbility<SuperAttackAbility>().Kill += a => killed = a;
        Run(0.5f);
        GameScene.Click(button);
        // The click acts at once, with no Run in between, so the kill, damage and endurance cost
        // are all applied synchronously.
        Assert.Same(wolf, killed);
        Assert.Equal(0f, Hp(wolf));
        Assert.Equal(100f, Hp(friend));
        // Endurance drops to 75, a cost of 25 if it was full.
        Assert.Equal(75f, s.player.GetAbility<Endurance>().Value);
        // The click happened 0.5 s in. The button is still locked 14.5 s later and free by 15.5 s,
        // so the level-5 cooldown lies between those two.
        Run(14.5f);
        Assert.False(button.interactable);
        Run(1f);
        Assert.True(button.interactable);
    }

    // 15. Summon allies (SpawnAllies bar full → button → spawner; standing in it about 10 s brings an ally with health and attack from the upgrade levels; pack size limit).
    [Fact]
    public void Job15_SummonAllies()
    {
        Button button = null;
        GameScene s = GameScene.Load(sc =>
        {
            SpawnAllies bar = Add<SpawnAllies>(sc);
            bar.statBar = GameScene.Node("AlliesBar", sc.canvas).AddComponent<StatBar>();
            // At 50 per second the bar gains 100 in 2 s. So the button is still hidden at 0.5 s
            // and shows by 2.5 s.
            bar.baseRegeneration = 50f;
            SpawnAlliesAbility spawn = Add<SpawnAlliesAbility>(sc);
            spawn.button = button = GameScene.Button("AlliesButton", sc.canvas, spawn.Act);
            AllyAttackAbility attack = Add<AllyAttackAbility>(sc);
            attack.baseAttack = 10f; attack.perLevelBonus = 5f; attack.level = 2;
            AllyHealthAbility health = Add<AllyHealthAbility>(sc);
            health.baseHealth = 100f; health.perLevelBonus = 20f; health.level = 3;
            SizeOfPackAbility pack = Add<SizeOfPackAbility>(sc);
            // A pack of one extra ally with no per-level growth, so one summon reaches the limit.
            pack.additionalAllies = 1; pack.perLevelBonus = 0;
            // Only the player's body stands in it, not its eat trigger in front.
            GameObject spawner = GameScene.Box("Spawner", null, Vector3.zero, new Vector3(0.8f, 2f, 0.8f), true).gameObject;
            spawn.spawnerPrefab = Host.MakePrefab(spawner).AddComponent<AlliesSpawner>();
            spawn.allyPrefab = Ally("Wolfling");
        });
        Run(0.5f);
        Assert.False(button.gameObject.activeSelf);
        Run(2f);
        GameScene.Click(button);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<AlliesSpawner>());
        // Nine seconds in the spawner are not enough; by 10.5 s the ally has arrived.
        Run(9f);
        Assert.Null(UnityEngine.Object.FindObjectOfType<AllyAbility>());
        Run(1.5f);
        AllyAbility ally = UnityEngine.Object.FindObjectOfType<AllyAbility>();
        Assert.Same(s.player, ally.leader);
        // Health is base 100 plus 20 per level at level 3, so 100 + 60 = 160. Attack is base 10
        // plus 5 per level at level 2, so 10 + 10 = 20.
        Assert.Equal(160f, Hp(ally.animal));
        Assert.Equal(20f, ally.GetAbility<AttackAbility>().damage);
        // The spawner removes itself once the ally has come.
        Assert.Null(UnityEngine.Object.FindObjectOfType<AlliesSpawner>());
        Run(3f);
        // The bar refills to 100, but the button stays hidden because the pack is already full.
        Assert.Equal(100f, s.player.GetAbility<SpawnAllies>().Value);
        Assert.False(button.gameObject.activeSelf);
    }

    // 16. Ghost ally while the player's age is the child age (SummonGhostAbility, AgeAbility, Age).
    [Fact]
    public void Job16_GhostAllyWhileChild()
    {
        Age child = NewAge(0.5f), adult = NewAge(1f);
        GameScene s = GameScene.Load(sc =>
        {
            // Two ally prefabs are listed. Only the one with AgeAbility should be picked as the
            // ghost.
            sc.prefabs.allies = new[] { Ally("Plain"), Ally("Ghost", typeof(AgeAbility)) };
            Add<AgeAbility>(sc).currentAge = child;
            SummonGhostAbility summon = Add<SummonGhostAbility>(sc);
            summon.childPlayerAge = child;
            summon.allyGhostAge = NewAge(0.7f);
        });
        // The ghost appears within half a second while the player's current age is the child age.
        Run(0.5f);
        AllyAbility ghost = UnityEngine.Object.FindObjectOfType<AllyAbility>();
        Assert.StartsWith("Ghost", ghost.animal.name);
        Assert.Same(s.player, ghost.leader);
        // The ghost takes the allyGhostAge scale of 0.7, and the player keeps the child scale of
        // 0.5.
        Assert.Equal(0.7f, ghost.animal.transform.localScale.x);
        Assert.Equal(0.5f, s.player.transform.localScale.x);
        // Moving the player to the adult age removes the ghost and brings the player to scale 1.
        s.player.GetAbility<AgeAbility>().Set(adult);
        Run(0.1f);
        Assert.True(ghost == null);
        Assert.Equal(1f, s.player.transform.localScale.x);
    }

    // 17. Children: made (MakeChildAbility), fed by the feed button with food in the mouth, grown up after the needed feedings (FeedChildAbility, ParentAbility, GrabAbility, ChildAbility).
    [Fact]
    public void Job17_ChildrenMadeFedGrown()
    {
        Button make = null, grab = null, feed = null;
        GameScene s = GameScene.Load(sc =>
        {
            // The cub prefab starts at half scale, so growing up can be seen as a scale of 1.
            Bot cub = Ally("Cub", typeof(ChildAbility), typeof(PeacefulAbility), typeof(PathFindAbility), typeof(Satiety));
            cub.transform.localScale = Vector3.one * 0.5f;
            sc.prefabs.allies = new[] { cub };
            Add<ParentAbility>(sc);
            MakeChildAbility maker = Add<MakeChildAbility>(sc);
            maker.hatchTime = 1f;
            maker.button = make = GameScene.Button("MakeChild", sc.canvas, maker.Act);
            // A 5 by 2 by 5 trigger around the player is shared by grab and feed, so meat placed
            // 1.5 ahead lies inside both.
            PlayerTriggerCollider near = GameScene.Trigger(sc.player.transform, Vector3.up, new Vector3(5f, 2f, 5f));
            GrabAbility grabber = Add<GrabAbility>(sc);
            grabber.trigger = near;
            grabber.button = grab = GameScene.Button("Grab", sc.canvas, grabber.Act);
            FeedChildAbility feeder = Add<FeedChildAbility>(sc);
            feeder.trigger = near;
            feeder.needToFeedTimes = 2;
            // The feed button calls Fed directly. With needToFeedTimes 2 the child grows up on the
            // second feeding.
            feeder.button = feed = GameScene.Button("Feed", sc.canvas, feeder.Fed);
        });
        ParentAbility parent = s.player.GetAbility<ParentAbility>();
        Run(0.5f);
        // Without a child and without food the feed button stays hidden.
        Assert.False(feed.gameObject.activeSelf);
        GameScene.Click(make);
        // hatchTime is 1 s, so 1.5 s after the click the child exists and is registered in
        // parent.childs.
        Run(1.5f);
        ChildAbility kid = Assert.Single(parent.childs);
        Assert.Same(s.player, kid.GetAbility<AllyAbility>().leader);
        for (int i = 0; i < 2; i++)
        {
            Assert.True(kid.active);
            Food meat = Meat(new Vector3(0f, 0f, 1.5f));
            // One frame lets the trigger register the new meat before it is grabbed.
            Run(0.1f);
            GameScene.Click(grab);
            Assert.Same(meat, s.player.GetAbility<GrabAbility>().foodInMouth);
            GameScene.Click(feed);
            Run(0.1f);
            // Feeding uses up the meat in the mouth.
            Assert.True(meat == null);
        }
        // Once grown, ChildAbility is switched off, the ally and peaceful behaviour stay on, the
        // scale is restored and the parent's list is emptied.
        Assert.False(kid.active);
        Assert.True(kid.GetAbility<AllyAbility>().active && kid.GetAbility<PeacefulAbility>().active);
        Assert.Equal(1f, kid.animal.transform.localScale.x);
        Assert.Empty(parent.childs);
    }

    // 18. Resurrect (Health.Resurrect: abilities back, health full).
    [Fact]
    public void Job18_Resurrect()
    {
        GameScene s = GameScene.Load();
        Run(0.5f);
        Health health = s.player.GetAbility<Health>();
        health.ApplyDamage(null, "test", 500f, true);
        // A lethal hit turns the player's abilities off and hides their buttons.
        Assert.False(s.jumpButton.gameObject.activeSelf);
        Assert.False(s.player.GetAbility<MoveAbility>().active);
        health.Resurrect();
        Run(0.1f);
        Assert.Equal(100f, health.Value);
        Assert.True(s.jumpButton.gameObject.activeSelf);
        Assert.True(s.player.GetAbility<MoveAbility>().active);
        // Holding forward for a second must move the player more than 2 m, which shows that
        // movement really works again.
        Axis("Vertical", 1f);
        Run(1f);
        Assert.True(s.player.transform.position.z > 2f);
    }

    // 19. Blood splashes on damage when the scene uses blood (SplashBloodAbility).
    [Fact]
    public void Job19_BloodOnDamage()
    {
        Bot wolf = null;
        GameScene s = GameScene.Load(sc =>
        {
            sc.prefabs.useBlood = true;
            sc.prefabs.bloodParticles = new[] { GameScene.Prefab("BloodSplash") };
            Attack(sc);
            wolf = Enemy(new Vector3(0.8f, 0f, 1.5f));
            // SplashBloodAbility is on the wolf, so the splash comes from the victim's side of the
            // hit.
            GameScene.Ability<SplashBloodAbility>(wolf, "Splash");
        });
        Func<Transform[]> splashes = () => UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("BloodSplash")).ToArray();
        Run(0.5f);
        Assert.Empty(splashes());
        GameScene.Click(s.player.GetAbility<AttackAbility>().button);
        // The splash appears synchronously on the click, at the wolf's position.
        Assert.Equal(wolf.transform.position, Assert.Single(splashes()).position);
        Run(5.1f);
        // The splash is gone about 5 s later.
        Assert.Empty(splashes());
    }

    // 20. Ability levels (UpdateLevel: stat maximums, flight speed and handling, jump multiplier, long-jump distance and tiredness).
    [Fact]
    public void Job20_AbilityLevels()
    {
        GameScene s = GameScene.Load(sc =>
        {
            // Health gets 10 per level, so level 2 gives 100 + 20 = 120. Satiety has no bonus set
            // and is expected to stay at 100.
            sc.player.GetComponentInChildren<Health>().perLevelBonus = 10f;
            sc.player.GetComponentInChildren<JumpAbility>().perLevelMultiplier = new[] { 1f, 1.2f, 1.5f };
            Add<FlightSpeedAbility>(sc).perLevelStats = new[] { 5f, 8f, 12f };
            Add<FlightVectorAbility>(sc).perLevelStats = new[] { 45f, 60f, 90f };
            FlyAbility fly = Add<FlyAbility>(sc);
            fly.flyButton = GameScene.Node("FlyButton", sc.canvas);
            fly.landButton = GameScene.Node("LandButton", sc.canvas);
            Add<LongJumpAbility>(sc);
            Add<FlightDistanceAbility>(sc).perLevelStats = new[] { 0.25f, 0.5f, 1f };
            Add<FatigueAbility>(sc).perLevelStats = new[] { 30f, 20f, 10f };
        });
        Run(0.5f);
        // Every ability is moved to level 2. The perLevel arrays are expected to pick their third
        // entry: flight speed 12, turning 90, fatigue 10 and jump multiplier 1.5.
        foreach (Ability ability in s.player.abilities)
        {
            ability.level = 2;
            ability.UpdateLevel();
        }
        Assert.Equal(120f, s.player.GetAbility<Health>().maxValue);
        Assert.Equal(100f, s.player.GetAbility<Satiety>().maxValue);
        FlyAbility flight = s.player.GetAbility<FlyAbility>();
        Assert.Equal(12f, flight.moveSpeed);
        Assert.Equal(90f, flight.rotateSpeed);
        GameScene.Click(s.jumpButton);
        // The expected jump speed of 7.5 is the level-2 multiplier 1.5 times 5.
        Assert.Equal(7.5f, s.player.rb.velocity.y, 3);
        // Three seconds let the first jump land before the long jump.
        Run(3f);
        Endurance endurance = s.player.GetAbility<Endurance>();
        float before = endurance.Value;
        s.player.GetAbility<LongJumpAbility>().Jump();
        Assert.Equal(20f, s.player.rb.velocity.z, 3);
        // The long jump costs the level-2 fatigue of 10 endurance.
        Assert.Equal(before - 10f, endurance.Value, 3);
    }

    // 21. Balance data: an animal with useCloudData takes its abilities' values from the local balance book (Animal.LoadCloudData, ApplyCloudData); a missing sheet keeps the prefab's values.
    [Fact]
    public void Job21_BalanceBook()
    {
        Bot wolf = null;
        GameScene s = GameScene.Load(sc =>
        {
            sc.player.useCloudData = true;
            // The clone-style name is the form the balance lookup must handle for the player.
            sc.player.name = "Player(Clone)"; // as the engine names a spawned copy
            wolf = Enemy(new Vector3(5f, 0f, -5f));
            wolf.useCloudData = true;
            wolf.GetComponentInChildren<Health>().perLevelBonus = 7f;
        });
        // A single short step is enough for the book's values to replace the prefab values.
        Run(0.1f);
        Health health = s.player.GetAbility<Health>();
        Assert.Equal(0.5f, health.baseRegeneration);
        Assert.Equal(10f, health.perLevelBonus);
        Assert.Equal(1f, s.player.GetAbility<Endurance>().perLevelRegenerationBonus);
        // The wolf has no sheet in the book, so it keeps the 7 set on it and a regeneration of 0.
        Assert.Equal(7f, wolf.GetAbility<Health>().perLevelBonus);
        Assert.Equal(0f, wolf.GetAbility<Health>().baseRegeneration);
    }

    // 22. Outside the "game" scene only customization runs (Animal, Player).
    [Fact]
    public void Job22_OutsideGameOnlyCustomization()
    {
        // Loads a scene other than game with index 0 before building the objects, so Animal and
        // Player start outside the game.
        SceneManager.LoadScene("shop", 0);
        Material skin = new Material();
        Player player = null;
        CustomizeMaterialAbility custom = null;
        Health health = null;
        Host.Build(() =>
        {
            player = GameScene.Node("Player").AddComponent<Player>();
            player.gameObject.AddComponent<Rigidbody>();
            GameScene.Model(player.transform);
            custom = GameScene.Ability<CustomizeMaterialAbility>(player, "Skin");
            // The first skin is empty and the second carries the material. Selecting 1 must put
            // that material on the model's renderer.
            custom.skins = new[] { new CustomizeMaterialAbility.Skin(), new CustomizeMaterialAbility.Skin { materials = new[] { skin } } };
            custom.selected = 1;
            health = GameScene.Ability<Health>(player, "Health");
        });
        Run(0.5f);
        Assert.True(custom.active);
        Assert.Same(skin, player.GetComponentInChildren<MeshRenderer>().sharedMaterial);
        // In a non-game scene Health is both disabled and has its GameObject switched off, while
        // the customization ability runs.
        Assert.False(health.active);
        Assert.False(health.gameObject.activeSelf);
    }
}
