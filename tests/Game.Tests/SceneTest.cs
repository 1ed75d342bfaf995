using System;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty engine and builds its scene as the example builds "game".
/// </summary>
public abstract class SceneTest
{
    protected SceneTest()
    {
        Host.Reset();
        UnityEngine.Random.InitState(7);
    }

    protected static void Run(float seconds) { Host.Run(seconds); }

    protected static void Axis(string name, float value) { CrossPlatformInputManager.SetAxis(name, value); }

    /// <summary>What the engine prints while the action runs.</summary>
    protected static string Printed(Action action)
    {
        System.IO.TextWriter console = Console.Out;
        System.IO.StringWriter output = new System.IO.StringWriter();
        Console.SetOut(output);
        try { action(); } finally { Console.SetOut(console); }
        return output.ToString();
    }

    /// <summary>A bot standing at the position, with a model and a character controller or a rigidbody.</summary>
    protected static Bot NewBot(string name, Vector3 position, Animal.Side side, bool rigidbody = false)
    {
        Bot bot = GameScene.Node(name, null, position).AddComponent<Bot>();
        bot.side = side;
        if (rigidbody) bot.gameObject.AddComponent<Rigidbody>();
        else bot.gameObject.AddComponent<CharacterController>().center = new Vector3(0f, 1f, 0f);
        GameScene.Model(bot.transform);
        return bot;
    }
}
