/*
 * Checks the HUD's countdown and hit indicators by calling Hud.Update directly with chosen frame
 * times. The constructor builds the HUD in Game's order for two players, with the window needed
 * only for set-up.
 */
using System.Collections.Generic;
using SFML.Graphics;
using Xunit;

public class HudTests
{
    private readonly RenderWindow window;
    private readonly List<Player> players;
    private readonly Hud hud;

    /// <summary>
    /// Set up as Game sets it up for a match of two.
    /// </summary>
    public HudTests()
    {
        TestGame.ResetPads();
        window = TestGame.OpenWindow();
        players = new List<Player>();
        hud = new Hud(players);
        hud.Initialize(window);
        players.Add(TestGame.NewPlayer(0));
        players.Add(TestGame.NewPlayer(1));
        // The players are added after Initialize but before the per-player steps, which need both
        // of them.
        hud.InitializePlayerInfos(window);
        hud.InitializePlayerEvents();
        hud.InitializeIndicators(window);
        hud.InitializeSeperationLines(window);
        // Closed once set-up is done, since the tests only call Update.
        window.Close();
    }

    [Fact]
    public void TheCountdownCountsThreeTwoOneAndThenStops()
    {
        hud.StartCountdown();
        List<string> shown = new List<string>();
        // Updates at 0.9, 1.8, 2.7 and 3.6 seconds show 3, 2, 1 and then nothing once the
        // countdown has run out.
        for (int i = 0; i < 4; i++)
        {
            hud.Update(0.9F);
            shown.Add(hud.countdownTime > 0 ? hud.countdown.DisplayedString : "");
        }
        Assert.Equal(new[] { "3", "2", "1", "" }, shown);
    }

    [Fact]
    public void AHitShowsThatPlayersIndicatorForTheIndicatorTimeAndItsStats()
    {
        players[1].Hit(10);
        hud.Update(0.05F);

        // Indicator times count in milliseconds: 0.05 s takes 50 off, and another 0.06 s ends it.
        Assert.Equal(GameUtils.PLAYER_INDICATOR_TIME - 50, hud.indicatorTimes[1], 0.01);
        Assert.True(hud.indicatorTimes[0] <= 0);
        Assert.Contains("Health 90/100", hud.playerInfos[1].DisplayedString);

        hud.Update(0.06F);
        Assert.True(hud.indicatorTimes[1] <= 0);
    }
}
