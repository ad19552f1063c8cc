/*
 * Tests the title screen in two ways. The first runs the game through its private Main while a
 * helper thread waits for the window, checks that the title music plays, reads the window size and
 * presses Escape. The second builds the title screen directly, queues pad input before Start, and
 * records what ReadyEvent hands on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using SFML.Audio;
using SFML.Window;
using Xunit;

public class StartTests
{
    public StartTests()
    {
        // Pad state outlives each test, so every test begins with all pads released and
        // disconnected.
        TestGame.ResetPads();
    }

    [Fact]
    public void MainOpensTheTitleScreenAtTheDesktopSizeAndEscapeClosesIt()
    {
        bool playing = false;
        string geometry = "";
        Thread person = new Thread(() =>
        {
            // The --sync option blocks until the window is visible, so polling starts only once
            // Main has opened it.
            TestGame.Run("xdotool", "search --sync --onlyvisible --name \"^Rocket Ruckus$\"");
            // Polls up to 100 times at 100 ms, about ten seconds, and stops once the music plays.
            for (int i = 0; i < 100 && !playing; i++, Thread.Sleep(100))
                playing = Manager.AssetManager.Instance.Music["startscreen"].Status == SoundStatus.Playing;
            geometry = TestGame.Run("xdotool", "search --name \"^Rocket Ruckus$\" getwindowgeometry");
            TestGame.Run("xdotool", "key Escape");
        });
        person.Start();

        // Invoke blocks until Main returns, which the thread's Escape is meant to bring about.
        typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);

        person.Join();
        Assert.True(playing);
        Assert.Contains($"Geometry: {VideoMode.DesktopMode.Width}x{VideoMode.DesktopMode.Height}", geometry);
    }

    [Fact]
    public void TwoPadsThatJoinWithAAndHoldBTogetherAreHandedOnOnce()
    {
        var window = TestGame.OpenWindow();
        Startscreen startscreen = new Startscreen(window);
        startscreen.Initialize();
        List<List<Player>> handedOn = new List<List<Player>>();
        startscreen.ReadyEvent += (sender, e) => handedOn.Add(e.Players);
        // Pad 2 is connected but never presses A, so it does not join.
        foreach (string line in new[] { "connect 0", "connect 1", "connect 2", "press 0 0", "press 1 0", "press 0 1", "press 1 1" })
            Joystick.Send(line);
        // The delayed Escape ends the test if Start never returns on its own.
        var watchdog = TestGame.Key("Escape", 20);

        startscreen.Start();

        watchdog.Kill();
        window.Close();
        List<Player> players = Assert.Single(handedOn);
        Assert.Equal(new uint[] { 0, 1 }, players.Select(player => player.controllerID));
        // Each name is taken from the list, so no other player gets it.
        Assert.All(players, player => Assert.DoesNotContain(player.name, GameUtils.PLAYER_NAMES.Append(GameUtils.DEFAULT_NAME)));
        Assert.NotEqual(players[0].name, players[1].name);
        Assert.All(players, player => Assert.True(player.canMove));
        Assert.Equal(SoundStatus.Stopped, Manager.AssetManager.Instance.Music["startscreen"].Status);
    }
}
