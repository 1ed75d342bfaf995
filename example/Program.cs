/*
 * Drives the loaded scene like a player and logs what happens. Main runs a fixed script of moves.
 * Hold and Run advance by calling Step, which runs one frame through Host.Frame and prints a
 * status line once per elapsed second. Click logs the stats before and after a button press. All
 * of them share the static scene and nextReport.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The start: loads the "game" scene, then plays it as a player would — joystick axes and button
/// clicks — walking to the food, eating, turning to the water, drinking, jumping and sprinting.
/// Prints the player's position and stats each second, and each event.
/// </summary>
public static class Program
{
    static GameScene scene;
    static float nextReport;

    public static void Main()
    {
        scene = GameScene.Load();
        Player player = scene.player;
        player.GetAbility<EatAbility>().AteFood += food => Say("ate " + food.name + ": " + Stats());
        player.GetAbility<Health>().Death += (health, source) => Say("died (" + source + ")");

        Say("scene \"game\" loaded; the player stands");
        Run(2f);

        Say("joystick forward: walking to the food");
        // Stops once the eat button is active or after 5 seconds, whichever comes first.
        Hold("Vertical", () => scene.eatButton.gameObject.activeSelf, 5f);
        Click(scene.eatButton, "eat");
        Run(1f);

        Say("joystick right: turning to the water");
        // eulerAngles.y lies between 0 and 360, so the turn ends at 89 degrees or more, or after 2
        // seconds.
        Hold("Horizontal", () => player.transform.eulerAngles.y >= 89f, 2f);
        Say("joystick forward: walking into the water's edge");
        Hold("Vertical", () => scene.drinkButton.gameObject.activeSelf, 5f);
        Click(scene.drinkButton, "drink");
        Run(1f);

        Click(scene.jumpButton, "jump");
        Run(2f);

        Say("joystick right, then sprint: running until endurance is spent");
        Hold("Horizontal", () => player.transform.eulerAngles.y >= 179f, 2f);
        Click(scene.sprintButton, "sprint");
        SprintAbility sprint = player.GetAbility<SprintAbility>();
        while (sprint.active) Step();
        Say("the sprint stopped itself at " + Stats());

        Say("standing: endurance comes back");
        Run(5f);
    }

    static void Click(Button button, string what)
    {
        string before = Stats();
        GameScene.Click(button);
        Say(what + " button clicked: " + before + " -> " + Stats());
    }

    /// <summary>Holds a joystick axis until the condition holds (or the time is up).</summary>
    static void Hold(string axis, Func<bool> until, float maxSeconds)
    {
        CrossPlatformInputManager.SetAxis(axis, 1f);
        float end = Time.time + maxSeconds;
        while (!until() && Time.time < end) Step();
        // The axis is released whether the condition held or the time ran out.
        CrossPlatformInputManager.SetAxis(axis, 0f);
    }

    static void Run(float seconds)
    {
        float end = Time.time + seconds;
        while (Time.time < end) Step();
    }

    static void Step()
    {
        Host.Frame();
        if (Time.time >= nextReport)
        {
            // nextReport starts at 0, so the first Step reports. Adding 1, rather than setting
            // Time.time + 1, keeps reports on whole seconds (0, 1, 2…). A frame longer than a
            // second makes the next steps report back to back.
            nextReport += 1f;
            Bot bot = UnityEngine.Object.FindObjectOfType<Bot>();
            Say(Stats() + (bot != null ? "; deer at " + bot.transform.position : ""));
        }
    }

    static string Stats()
    {
        Player p = scene.player;
        return string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "player at {0} health {1:0.0} satiety {2:0.0} water {3:0.0} endurance {4:0.0}",
            p.transform.position, p.GetAbility<Health>().Value, p.GetAbility<Satiety>().Value,
            p.GetAbility<WaterStat>().Value, p.GetAbility<Endurance>().Value);
    }

    static void Say(string line)
    {
        // Time is printed with two integer digits and two decimals, so 3.5 becomes 03.50.
        Console.WriteLine("[" + Time.time.ToString("00.00", System.Globalization.CultureInfo.InvariantCulture) + "] " + line);
    }
}
