using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class PlayerMoveTests : SceneTest
{
    GameScene scene;
    FlyAbility fly;
    Button flyButton, landButton;

    Player P => scene.player;
    Vector3 Pos => P.transform.position;
    T Get<T>() where T : Ability => P.GetAbility<T>();
    bool Shown(Button button) => button.gameObject.activeSelf;

    void Load(Action<GameScene> extra = null, Vector3 start = default(Vector3))
    {
        scene = GameScene.Load(s => { s.player.transform.position = start; extra?.Invoke(s); });
        Run(0.5f);
    }

    static void Near(float expected, float actual, float tolerance) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

    /// <summary>Holds the axis until the condition holds (at most the seconds), then lets go.</summary>
    static void Hold(string axis, float value, Func<bool> until, float seconds = 3f)
    {
        Axis(axis, value);
        for (float t = 0f; t < seconds && !until(); t += Host.frameTime) Host.Frame();
        Axis(axis, 0f);
        Assert.True(until());
    }

    static T Stat<T>(GameScene s) where T : StatAbility
    {
        T stat = GameScene.Ability<T>(s.player);
        stat.statBar = GameScene.Node(typeof(T).Name + "Bar", s.canvas).AddComponent<StatBar>();
        return stat;
    }

    void AddFly(GameScene s)
    {
        MoveAbility move = s.player.GetComponentInChildren<MoveAbility>();
        ChangeMoveTypeAbility changer = GameScene.Ability<ChangeMoveTypeAbility>(s.player);
        fly = GameScene.Ability<FlyAbility>(s.player, "Fly");
        fly.trigger = GameScene.Trigger(fly.transform, new Vector3(0f, -0.5f, 0f), new Vector3(1f, 2f, 1f));
        fly.abilitiesToDeactivate = new List<Ability> { s.player.GetComponentInChildren<JumpAbility>() };
        flyButton = GameScene.Button("FlyButton", s.canvas, () => changer.ChangeMoveType(fly));
        landButton = GameScene.Button("LandButton", s.canvas, () => changer.ChangeMoveType(move));
        fly.flyButton = flyButton.gameObject;
        fly.landButton = landButton.gameObject;
        fly.controls = GameScene.Node("FlyControls", s.canvas);
        GameScene.Ability<FlightSpeedAbility>(s.player).perLevelStats = new[] { 2f, 3f };
        GameScene.Ability<FlightVectorAbility>(s.player).perLevelStats = new[] { 45f, 60f };
    }

    // 1. Walk and turn with the joystick (Player reads CrossPlatformInput, MoveAbility moves; backward is slower).
    [Fact]
    public void Job01_WalkAndTurn()
    {
        Load();
        Axis("Vertical", 1f);
        Run(1f);
        Near(4f, Pos.z, 0.15f);
        Axis("Vertical", -1f);
        Run(1f);
        Near(4f - 1.2f, Pos.z, 0.15f);
        Axis("Vertical", 0f);
        Axis("Horizontal", 1f);
        Run(1f);
        Near(90f, P.transform.eulerAngles.y, 3f);
    }

    // 2. Fly: take off and land by the buttons (ChangeMoveTypeAbility), climb and dive with the joystick, stay above water, flight speed and handling from FlightSpeed/FlightVector levels.
    [Fact]
    public void Job02_Fly()
    {
        Load(s =>
        {
            AddFly(s);
            // Only a pad around the water can be landed on; the rest of the floor is plain.
            Array.Find(UnityEngine.Object.FindObjectsOfType<BoxCollider>(), b => b.name == "Ground").gameObject.layer = 0;
            GameScene.Box("Pad", null, new Vector3(8f, -0.5f, 5f), new Vector3(6f, 1f, 6f), false).gameObject.layer = LayerMask.NameToLayer("Ground");
        }, new Vector3(8f, 0f, 5f));
        MoveAbility move = Get<MoveAbility>();
        Assert.True(Shown(flyButton) && !Shown(landButton) && move.active && !fly.active);
        GameScene.Click(flyButton);
        Assert.True(fly.active && !move.active && !P.useGravity);
        Assert.False(Shown(flyButton) || Shown(scene.jumpButton));
        Near(0.6f, Pos.y, 0.01f); // lifted waterGap above the water
        Get<FlightSpeedAbility>().level = 1;
        Get<FlightSpeedAbility>().UpdateLevel();
        Get<FlightVectorAbility>().level = 1;
        Get<FlightVectorAbility>().UpdateLevel();
        Axis("Vertical", 1f);
        Run(1f);
        Near(3.6f, Pos.y, 0.15f);
        Assert.False(Shown(landButton));
        Axis("Vertical", -1f);
        Run(3.5f); // over the ground it would come down to 0
        Assert.InRange(Pos.y, 0.6f, 0.75f);
        Assert.True(Shown(landButton));
        Axis("Vertical", 0f);
        Axis("Horizontal", 1f);
        Run(1f);
        Near(60f, P.transform.eulerAngles.y, 3f);
        Axis("Horizontal", 0f);
        GameScene.Click(landButton);
        Run(1f);
        Assert.True(move.active && !fly.active && P.useGravity && Shown(flyButton) && Shown(scene.jumpButton));
        Near(0f, Pos.y, 0.01f);

        Axis("Vertical", 1f);
        Run(1.5f); // walked off the pad
        Axis("Vertical", 0f);
        GameScene.Click(flyButton);
        Assert.False(Shown(landButton));
    }

    // 3. Swim and dive in water (SwimAbility switches on in water and hands back to walking on leaving it).
    [Fact]
    public void Job03_SwimInWater()
    {
        SwimAbility swim = null;
        Load(s =>
        {
            swim = GameScene.Ability<SwimAbility>(s.player);
            swim.moveSpeed = 2f;
            swim.trigger = GameScene.Trigger(swim.transform, new Vector3(0f, 0.5f, 0f), Vector3.one);
            swim.abilitiesToDeactivate = new List<Ability> { s.player.GetComponentInChildren<MoveAbility>() };
        }, new Vector3(8f, 0f, 1f));
        MoveAbility move = Get<MoveAbility>();
        Assert.False(swim.active);
        Hold("Vertical", 1f, () => swim.active);
        Assert.True(!move.active && !P.useGravity);
        Axis("Forward", 1f);
        Run(1f);
        float z = Pos.z;
        Run(1f);
        Near(1f, Pos.z - z, 0.05f); // moveSpeed 2 × the halved forward axis
        Hold("Forward", 1f, () => !swim.active, 4f);
        Assert.True(move.active && P.useGravity && Pos.z > 7f);
    }

    // 4. Jump (JumpAbility: costs 10 endurance, sets the velocity).
    [Fact]
    public void Job04_Jump()
    {
        Load();
        GameScene.Click(scene.jumpButton);
        Near(90f, Get<Endurance>().Value, 0.001f);
        Near(5f, P.rb.velocity.y, 0.001f);
        Near(3f, P.rb.velocity.z, 0.001f);
        Run(0.3f);
        Assert.True(Pos.y > 0.8f);
    }

    // 5. Long jump, breaking Breakeable things it runs into (LongJumpAbility, BreakAbility, FlightDistance, Fatigue).
    [Fact]
    public void Job05_LongJumpBreaks()
    {
        LongJumpAbility jump = null;
        Button button = null;
        Breakeable fence = null, crate = null;
        Load(s =>
        {
            jump = GameScene.Ability<LongJumpAbility>(s.player);
            button = GameScene.Button("LongJumpButton", s.canvas, jump.Jump);
            GameScene.Ability<BreakAbility>(s.player);
            GameScene.Ability<FlightDistanceAbility>(s.player).currentDistance = 1f;
            GameScene.Ability<FatigueAbility>(s.player).currentFatigue = 30f;
            GameScene.Box("Hill", null, new Vector3(0f, 0.5f, 10f), new Vector3(10f, 1f, 40f), false); // raised ground, top at 1
            fence = GameScene.Box("Fence", null, new Vector3(0f, 2f, 3f), new Vector3(2f, 2f, 0.5f), false).gameObject.AddComponent<Breakeable>();
            crate = GameScene.Box("Crate", null, new Vector3(0f, 2f, -0.8f), new Vector3(1f, 2f, 1f), false).gameObject.AddComponent<Breakeable>();
        }, Vector3.up);
        GameScene.Click(button);
        Assert.True(jump.active && !Get<MoveAbility>().active);
        Near(70f, Get<Endurance>().Value, 0.001f);
        Run(1.5f);
        Assert.True(!jump.active && Get<MoveAbility>().active);
        Assert.InRange(Pos.z, 18f, 23f); // jumpLength 10 × (1 + distance 1)
        Assert.Equal(1f, Pos.y);
        Assert.True(fence == null);
        Assert.True(crate != null); // touched while standing, not in a long jump
    }

    // 6. Sprint (SprintAbility: faster by the level's multiplier, drains endurance, stops itself at 5 or less).
    [Fact]
    public void Job06_Sprint()
    {
        Load();
        SprintAbility sprint = Get<SprintAbility>();
        Endurance endurance = Get<Endurance>();
        sprint.level = 1;
        GameScene.Click(scene.sprintButton);
        Run(1f);
        Near(7f, Pos.z, 0.2f); // 4 m/s × 1.75
        Near(80f, endurance.Value, 1f);
        for (int i = 0; i < 400 && sprint.active; i++) Host.Frame();
        Assert.InRange(endurance.Value, 4f, 5f);
        Assert.False(scene.sprintButton.interactable);
        Assert.Equal(0f, CrossPlatformInputManager.GetAxis("Vertical"));
        Run(0.1f);
        float z = Pos.z;
        Run(0.5f);
        Near(z, Pos.z, 0.01f);
    }

    // 7. Howl (HowlAbility: endurance back to full, cooldown shortened by level, movement paused 3 s).
    [Fact]
    public void Job07_Howl()
    {
        Button howl = null;
        Load(s =>
        {
            HowlAbility ability = GameScene.Ability<HowlAbility>(s.player);
            ability.level = 2;
            howl = ability.button = GameScene.Button("HowlButton", s.canvas, ability.Act);
            GameScene.Node("Cooldown", howl.transform).AddComponent<btnCd>().time = 10f;
        });
        Get<Endurance>().Value = 40f;
        Axis("Vertical", 1f);
        GameScene.Click(howl);
        Assert.Equal(100f, Get<Endurance>().Value);
        Run(2.8f);
        Near(0f, Pos.z, 0.01f);
        Run(1.2f);
        Assert.True(Pos.z > 2f);
        Run(4f); // cooldown 10 s × 50/60 at level 2
        Assert.False(howl.interactable);
        Run(0.6f);
        Assert.True(howl.interactable);
    }

    // 8. Eat (EatAbility, Food: progress over time restores health, satiety and venom; eaten food is removed; live animals of another side and own-side animals are not food).
    [Fact]
    public void Job08_Eat()
    {
        Load(s =>
        {
            Stat<Venom>(s);
            Bot stag = NewBot("Stag", new Vector3(0f, 0f, 1f), Animal.Side.Neutral);
            GameScene.Ability<Health>(stag);
            stag.gameObject.AddComponent<Food>();
            NewBot("Wolf", new Vector3(0.2f, 0f, 1f), Animal.Side.Ally).gameObject.AddComponent<Food>();
        });
        Assert.Equal(2, Get<EatAbility>().trigger.collidedObjects.FindAll(o => o.GetComponent<Food>() != null).Count);
        Assert.False(Shown(scene.eatButton)); // a live stag and an own-side wolf are in reach, but not food
        Hold("Vertical", 1f, () => Shown(scene.eatButton));
        Health health = Get<Health>();
        Satiety satiety = Get<Satiety>();
        Venom venom = Get<Venom>();
        health.Value = satiety.Value = venom.Value = 50f;
        GameScene.Click(scene.eatButton);
        Food food = Get<EatAbility>().currentFood;
        GameObject meat = food.gameObject;
        Assert.Equal("Meat(Clone)", meat.name);
        Run(1f);
        Near(65f, health.Value, 0.01f);
        Near(65f, venom.Value, 0.01f);
        Near(64f, satiety.Value, 1f);
        Assert.True(food == null && !Shown(scene.eatButton));
        Assert.True(meat != null);
        Run(8f);
        Assert.True(meat == null);
    }

    // 9. Drink (DrinkAbility: only with water in the trigger and under the ray; +20 water).
    [Fact]
    public void Job09_Drink()
    {
        Load(null, new Vector3(8f, 0f, 2f));
        Assert.Contains(scene.water, Get<DrinkAbility>().trigger.collidedObjects);
        Assert.False(Shown(scene.drinkButton)); // the ray still misses the water
        Hold("Vertical", 1f, () => Shown(scene.drinkButton), 1f);
        Get<WaterStat>().Value = 50f;
        GameScene.Click(scene.drinkButton);
        Near(70f, Get<WaterStat>().Value, 0.001f);
    }

    // 10. Hunger and thirst: empty satiety or water hurts health each tick; death at zero health (Health.Die; the player's death calls GameManager.Lose).
    [Fact]
    public void Job10_HungerAndThirst()
    {
        Load();
        Health health = Get<Health>();
        Get<Satiety>().Value = 0f;
        Run(2f);
        Near(98f, health.Value, 0.1f);
        Get<WaterStat>().Value = 0f;
        Run(2f);
        Near(98f - 2f - 0.6f, health.Value, 0.15f);
        Assert.False(GameManager.Instance.loseScreen.activeSelf);
        health.Value = 0.5f;
        Run(1f);
        Assert.Equal(0f, health.Value);
        Assert.True(GameManager.Instance.loseScreen.activeSelf);
        Assert.False(Get<MoveAbility>().active);
    }

    // 11. Sleepiness: at 0.5 or less the animal is forced to sleep, or flies slower while flying; sleep restores it.
    [Fact]
    public void Job11_Sleepiness()
    {
        Sleepinness sleepiness = null;
        Load(s =>
        {
            AddFly(s);
            sleepiness = Stat<Sleepinness>(s);
            GameScene.Ability<SleepAbility>(s.player);
        });
        MoveAbility move = Get<MoveAbility>();
        GameScene.Click(flyButton);
        Hold("Vertical", 1f, () => Pos.y > 1.6f); // the land button shows only on coming down to the ground
        float speed = fly.moveSpeed;
        sleepiness.Value = 0.4f;
        Run(0.2f);
        Assert.True(fly.active);
        Near(speed * 0.35f, fly.moveSpeed, 0.001f);
        Hold("Vertical", -1f, () => Shown(landButton));
        GameScene.Click(landButton);
        Run(0.5f);
        Assert.False(move.active); // asleep
        Run(4.8f);
        Assert.Equal(100f, sleepiness.Value);
        Assert.True(move.active);
        GameScene.Click(flyButton);
        Run(0.2f);
        Assert.Equal(speed, fly.moveSpeed);
    }

    // 12. Endurance regenerates fully standing, half moving slowly, not at all moving fast.
    [Fact]
    public void Job12_EnduranceRegeneration()
    {
        Load();
        Endurance endurance = Get<Endurance>();
        endurance.Value = 50f;
        Run(1f);
        Near(60f, endurance.Value, 0.3f);
        Axis("Vertical", 0.4f);
        Run(1f);
        Near(62.5f, endurance.Value, 0.3f);
        Axis("Vertical", 1f);
        Run(1f);
        Near(62.5f, endurance.Value, 0.3f);
    }
}
