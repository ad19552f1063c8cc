using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using SFML.Graphics;
using SFML.Window;
using Xunit;

// Every test drives the same windows, pads and assets.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Joins the game's parts as Program does, in windows under Xvfb, with the pads fed through the
/// gamepad stand-in.
/// </summary>
public static class TestGame
{
    public static RenderWindow OpenWindow()
    {
        RenderWindow window = new RenderWindow(new VideoMode(VideoMode.DesktopMode.Width, VideoMode.DesktopMode.Height), "Rocket Ruckus", Styles.Fullscreen);
        window.SetFramerateLimit(60);
        Manager.KeyboardManager.Instance.Initialize(window);
        Manager.AssetManager.Instance.Initialize();
        return window;
    }

    /// <summary>
    /// Sends the lines to the pads and applies them, as the game's next Joystick.Update does.
    /// </summary>
    public static void Pads(params string[] lines)
    {
        foreach (string line in lines)
            Joystick.Send(line);
        Joystick.Update();
    }

    /// <summary>
    /// Releases every button and stick, and disconnects every pad.
    /// </summary>
    public static void ResetPads()
    {
        for (uint i = 0; i < Joystick.Count; i++)
        {
            for (int button = 0; button < 6; button++)
                Joystick.Send($"release {i} {button}");
            foreach (string axis in Enum.GetNames<Joystick.Axis>())
                Joystick.Send($"axis {i} {axis} 0");
            Joystick.Send($"disconnect {i}");
        }
        Joystick.Update();
    }

    /// <summary>
    /// A player on pad id, set up as the title screen sets up one that joins.
    /// </summary>
    public static Player NewPlayer(uint id, Player player = null)
    {
        Manager.AssetManager.Instance.Initialize();
        player ??= new Player();
        player.Initialize(id);
        player.canMove = true;
        Pads("connect " + id);
        return player;
    }

    /// <summary>
    /// Presses a key on the window after the delay, from outside the game, as a person would.
    /// </summary>
    public static Process Key(string key, double delaySeconds = 0)
    {
        return Process.Start("sh", $"-c \"sleep {delaySeconds}; xdotool key {key}\"");
    }

    /// <summary>
    /// Runs the command to its end and returns what it printed.
    /// </summary>
    public static string Run(string command, string arguments)
    {
        Process process = Process.Start(new ProcessStartInfo(command, arguments) { RedirectStandardOutput = true });
        string output = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return output;
    }

    public static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    /// <summary>
    /// Plays a match of count pads, handed to Game.Start as the title screen hands them on, and
    /// calls step on the game's thread every frame, with the seconds since the ships were first
    /// released (-1 until then), until it returns true or the window is closed otherwise. Fails
    /// after 30 seconds.
    /// </summary>
    public static Game Match(int count, Func<Game, List<Player>, float, bool> step)
    {
        RenderWindow window = OpenWindow();
        Game game = new Game(window);
        game.Initialize();

        ScriptedPlayer first = new ScriptedPlayer();
        List<Player> players = new List<Player> { NewPlayer(0, first) };
        for (uint i = 1; i < count; i++)
            players.Add(NewPlayer(i));

        float released = -1;
        first.Step = (time, deltaTime) =>
        {
            if (released >= 0 || players.TrueForAll(player => player.canMove))
                released += released < 0 ? 1 : deltaTime;
            if (step(game, players, released))
                window.Close();
            Assert.True(time < 30, "The match did not end in time.");
        };
        try
        {
            game.Start(players);
        }
        finally
        {
            window.Close();
        }
        return game;
    }

    /// <summary>
    /// Runs the test's step after its own update, so that the step sees every frame of the match.
    /// </summary>
    private class ScriptedPlayer : Player
    {
        public Action<float, float> Step;
        private float time;

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            time += deltaTime;
            Step(time, deltaTime);
        }
    }
}
