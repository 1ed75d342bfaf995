using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static GameScene;

public class RuleTests : SceneTest
{
    static Food Meat(string name, Vector3 position)
    {
        Food food = Node(name, null, position).AddComponent<Food>();
        food.gameObject.AddComponent<BoxCollider>().size = Vector3.one * 0.5f;
        return food;
    }

    // Active needs an activator and no deactivator; a blocker wins; a destroyed activator drops out in Update.
    [Fact]
    public void ActiveAbility_NeedsAnActivatorAndNoBlocker()
    {
        GameScene scene = GameScene.Load();
        Run(0.1f);
        EatAbility eat = scene.player.GetAbility<EatAbility>();
        // AbilityStart set the first state: inactive, so the button is hidden.
        Assert.False(eat.active || scene.eatButton.gameObject.activeSelf);
        GameObject holder = Node("Holder"), blocker = Node("Blocker");
        eat.AddActivator(holder);
        Assert.True(eat.active && scene.eatButton.gameObject.activeSelf);
        eat.AddDeactivator(blocker);
        eat.AddDeactivator(blocker);
        Assert.False(eat.active);
        eat.RemoveDeactivator(blocker);
        Assert.True(eat.active);
        Object.Destroy(holder);
        Run(0.1f);
        Assert.False(eat.active || scene.eatButton.gameObject.activeSelf);
    }

    // A stat clamps to 0..max, reports old minus new, and drops writes while inactive.
    [Fact]
    public void StatAbility_ClampsAndReportsTheLoss()
    {
        Health health = GameScene.Load().player.GetAbility<Health>();
        Run(0.1f);
        List<float> changes = new List<float>();
        health.ValueChanged += (stat, loss) => changes.Add(loss);
        health.Value = 80f;
        health.Value = 500f;
        health.Value = -5f;
        Assert.Equal(new[] { 20f, -20f, 100f }, changes);
        health.AddDeactivator(health);
        health.Value = 50f;
        Assert.Equal(0f, health.Value);
        Assert.Equal(3, changes.Count);
    }

    // Food.Eat returns the progress it added, clamped at 1; an infinite food starts over.
    [Fact]
    public void FoodEat_ReturnsTheAddedProgressClampedAtOne()
    {
        Food meat = null, spring = null;
        GameScene scene = GameScene.Load(s =>
        {
            meat = Meat("Meat", new Vector3(20f, 0f, 0f));
            spring = Meat("Spring", new Vector3(-20f, 0f, 0f));
            spring.infinite = true;
        });
        Run(0.1f);
        EatAbility eat = scene.player.GetAbility<EatAbility>();
        List<Food> ate = new List<Food>();
        eat.AteFood += ate.Add;
        meat.progress = 0.8f;
        Assert.Equal(0.2f, meat.Eat(eat, 0.5f), 4);
        Assert.Equal(0f, meat.Eat(eat, 0.5f));
        Assert.Equal(0.3f, spring.Eat(eat, 0.3f), 4);
        Assert.Equal(0.7f, spring.Eat(eat, 0.8f), 4);
        Assert.Equal(0f, spring.progress);
        Assert.Equal(new[] { meat, spring }, ate);
        Run(0.1f);
        Assert.True(meat == null && spring != null);
    }

    // Destroy again replaces the delay and restarts the timer; RefreshTimer of an unknown target queues nothing.
    [Fact]
    public void DestroyManager_RestartsTimers()
    {
        GameScene.Load();
        GameObject again = Node("Again", null, new Vector3(20f, 0f, 0f)), unknown = Node("Unknown");
        again.tag = unknown.tag = "Player";
        DestroyManager.Destroy(again, 1f);
        DestroyManager.RefreshTimer(unknown);
        Run(0.6f);
        DestroyManager.Destroy(again, 1.5f);
        Run(1.2f);
        Assert.Equal("Player", again.tag);
        Run(0.6f);
        Assert.Equal(new[] { "Untagged", "Player" }, new[] { again.tag, unknown.tag });
    }

    // EatAbility stays on its current food and takes the most recent one when it has none.
    [Fact]
    public void EatAbility_StaysOnItsFoodAndTakesTheNewest()
    {
        Food a = null, b = null, c = null;
        Vector3 mouth = new Vector3(0f, 0.25f, 0.8f), away = new Vector3(0f, 0f, -20f);
        GameScene scene = GameScene.Load(s =>
        {
            s.player.GetComponentInChildren<EatAbility>().eatTime = 0.1f;
            a = Meat("A", mouth);
            b = Meat("B", away);
            c = Meat("C", away);
        });
        EatAbility eat = scene.player.GetAbility<EatAbility>();
        Run(0.1f);
        b.transform.position = mouth;
        Run(0.1f);
        // A holder already counted does not count again, so A is not the newest.
        eat.AddActivator(a);
        Click(scene.eatButton);
        Assert.Same(b, eat.currentFood);
        c.transform.position = mouth;
        Run(0.1f);
        Click(scene.eatButton);
        Assert.Same(b, eat.currentFood);
        b.transform.position = away;
        Run(0.1f);
        Assert.Null(eat.currentFood);
        Click(scene.eatButton);
        Assert.Same(c, eat.currentFood);
    }
}
