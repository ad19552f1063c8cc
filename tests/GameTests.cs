using System;
using System.Collections.Generic;
using System.Diagnostics;
using SFML.Audio;
using SFML.Graphics;
using SFML.System;
using Xunit;

/// <summary>
/// Matches played through Game.Start; each step runs on the game's thread, once a frame, with the
/// seconds since the ships were released, three seconds after the start.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        TestGame.ResetPads();
    }

    private static Planet Planet(Game game, int index)
    {
        // Index 0 is the planet the tests call Earth, the one at the origin with 1000 health at
        // the start.
        return TestGame.Field<List<Planet>>(game, "planets")[index];
    }

    /// <summary>
    /// An asteroid standing still at (x, y), sent by the first emitter.
    /// </summary>
    private static Asteroid AddAsteroid(Game game, float x, float y)
    {
        AsteroidEmitter emitter = TestGame.Field<List<AsteroidEmitter>>(game, "asteroidEmitters")[0];
        Asteroid asteroid = new Asteroid();
        // The asteroid gets zero velocity, so it stays where it is put until a test moves it.
        asteroid.Initialize(new Vector2f(x, y), new Vector2f(0, 0), ref emitter.asteroids);
        // Initialize does not add the asteroid to the emitter's list, so it is added here by hand.
        emitter.asteroids.Add(asteroid);
        return asteroid;
    }

    private static void Place(GameObject gameObject, float x, float y, float rotation = 0)
    {
        gameObject.Position = new Vector2f(x, y);
        gameObject.Rotation = rotation;
    }

    private static Vector2f Rounded(Vector2f vector)
    {
        // Rounding absorbs float noise from placing ships on a circle, so 239.9999 compares equal
        // to 240.
        return new Vector2f(MathF.Round(vector.X), MathF.Round(vector.Y));
    }

    [Fact]
    public void StartPlacesTheShipsRoundTheFirstPlanetAndHoldsThemForThreeSeconds()
    {
        Stopwatch held = Stopwatch.StartNew();
        TestGame.Match(4, (game, players, time) =>
        {
            if (time >= 0)
            {
                // Just under three seconds leaves slack for timing jitter between the stopwatch
                // and the game's clock.
                Assert.True(held.Elapsed.TotalSeconds > 2.9);
                return true;
            }

            // The ships stand 240 from Earth's centre, one every quarter turn clockwise from
            // straight up.
            Assert.Equal(new Vector2f(0, -240), Rounded(players[0].Position));
            Assert.Equal(new Vector2f(240, 0), Rounded(players[1].Position));
            Assert.Equal(new Vector2f(0, 240), Rounded(players[2].Position));
            Assert.Equal(new Vector2f(-240, 0), Rounded(players[3].Position));
            Assert.Equal(270, players[3].Rotation);
            Assert.Equal(4, TestGame.Field<List<View>>(game, "views").Count);
            Assert.Equal(SoundStatus.Playing, Manager.AssetManager.Instance.Music["game"].Status);
            return false;
        });
    }

    [Fact]
    public void SticksFlyAndTurnTheShipAndAPlanetPullsShipsInItsRange()
    {
        Vector2f? start = null;
        TestGame.Match(2, (game, players, time) =>
        {
            if (time < 0)
                return false;
            if (start == null)
            {
                start = players[0].Position;
                // Sent once only: full right on X thrusts to the right, and full right on U turns
                // the ship to 90 degrees.
                TestGame.Pads("axis 0 X 100", "axis 0 U 100");
            }
            if (time < 0.5F)
                return false;

            Assert.True(players[0].Position.X > start.Value.X + 10);
            Assert.True(players[0].fuel < players[0].level.maxFuel);
            // The turn is compared within a tolerance of 0.01 degrees.
            Assert.Equal(90, players[0].Rotation, 0.01);
            // Player 1 starts right of Earth, so it is pulled to the left.
            Assert.True(players[1].velocity.X < 0);
            return true;
        });
    }

    [Fact]
    public void AFastLandingHurtsAndAGentleOneDoesNot()
    {
        bool placed = false;
        TestGame.Match(3, (game, players, time) =>
        {
            if (time < 0)
                return false;
            if (!placed)
            {
                // Two just above Earth, falling onto it, and one below it, rising onto it.
                Place(players[0], 0, -125);
                Place(players[1], 0, -125);
                Place(players[2], 0, 125);
                // Downward is +Y, so players 0 and 2 both close on Earth at speed 6 and player 1
                // at speed 2.
                players[0].velocity = new Vector2f(0, 6);
                players[1].velocity = new Vector2f(0, 2);
                players[2].velocity = new Vector2f(0, -6);
                placed = true;
            }
            if (time < 0.5F)
                return false;

            // Both fast landings destroy their ship, while the gentle one keeps full health and is
            // stopped dead.
            Assert.False(players[0].active);
            Assert.False(players[2].active);
            Assert.True(players[1].active);
            Assert.Equal(players[1].level.maxHealth, players[1].health);
            Assert.Equal(new Vector2f(0, 0), players[1].velocity);
            return true;
        });
    }

    [Fact]
    public void ALaserHurtsARivalByTheShootersDamageButNotTheShooter()
    {
        bool placed = false;
        TestGame.Match(2, (game, players, time) =>
        {
            if (time < 0)
                return false;
            if (!placed)
            {
                // Far from every planet, player 1 straight ahead of player 0.
                Place(players[0], -1500, 0);
                // A ship at rotation 0 faces -Y, so 200 units up is straight ahead of player 0.
                Place(players[1], -1500, -200);
                // Button 5 is RB, the fire button.
                TestGame.Pads("press 0 5");
                placed = true;
            }
            // The test waits frame by frame for the first drop in player 1's health, so exactly
            // one laser has hit by then.
            if (players[1].health == players[1].level.maxHealth)
                return false;

            Assert.Equal(players[1].level.maxHealth - players[0].level.damage, players[1].health);
            Assert.Equal(players[0].level.maxHealth, players[0].health);
            Assert.Equal(players[0].level.maxAmmunition - 1, players[0].ammunition);
            // The laser that hit is gone from its shooter's list.
            Assert.Empty(players[0].lasers);
            return true;
        });
    }

    [Fact]
    public void LasersDestroyAsteroidsAndWearPlanetsDown()
    {
        Asteroid asteroid = null;
        TestGame.Match(2, (game, players, time) =>
        {
            if (time < 0)
                return false;
            if (asteroid == null)
            {
                Place(players[0], -1500, 0);
                // Placed where player 1 stood in the laser test, straight ahead of player 0.
                asteroid = AddAsteroid(game, -1500, -200);
                // Player 1 above Earth, facing down at it.
                Place(players[1], 0, -300, 180);
                TestGame.Pads("press 0 5", "press 1 5");
            }
            // The test waits for both hits, the asteroid gone and Earth below its starting 1000.
            if (asteroid.active || Planet(game, 0).health == 1000)
                return false;

            Assert.True(asteroid.explosion.active);
            // Earth loses player 1's damage once, so 1000 minus that damage.
            Assert.Equal(1000 - players[1].level.damage, Planet(game, 0).health);
            return true;
        });
    }

    [Fact]
    public void MiningFillsTheShipAndWearsThePlanetDownUntilItIsGone()
    {
        bool heard = false;
        TestGame.Match(2, (game, players, time) =>
        {
            Player player = players[0];
            Planet earth = Planet(game, 0);
            if (time < 0)
            {
                // Set on every frame before release so mining starts from known values.
                player.fuel = 100;
                player.health = 50;
                player.ammunition = 0;
                return false;
            }
            // Credits stay at 0 until mining starts, so until then player 0 is put back on Earth's
            // surface every frame and Y (button 3) is pressed.
            if (player.credits == 0)
            {
                // On top of Earth, holding Y.
                Place(player, 0, -119);
                TestGame.Pads("press 0 3");
                return false;
            }
            // Sticky across frames, because the mining sound may stop before the checks run.
            heard |= Manager.AssetManager.Instance.Sounds["mining"].Status == SoundStatus.Playing;
            if (time < 1)
                return false;
            if (earth.active)
            {
                Assert.True(player.mining);
                Assert.True(heard);
                // Credits equal the health Earth has lost, and fuel, health and ammunition each
                // rise by the same amount: with 20 mined, credits 20, fuel 120, health 70 and
                // ammunition 20.
                Assert.Equal(1000 - earth.health, player.credits, 0.01);
                Assert.Equal(100 + player.credits, player.fuel, 0.01);
                Assert.Equal(50 + player.credits, player.health, 0.01);
                Assert.Equal(player.credits, player.ammunition, 0.01);
                // Nearly empties Earth, so the next mining should remove it; the match ends once
                // Earth is no longer active.
                earth.health = 0.01F;
                return false;
            }
            return true;
        });
    }

    [Fact]
    public void AsteroidsHitShipsAndSoundNearThemAndStarsHurtShipsInTheirRange()
    {
        Asteroid asteroid = null;
        TestGame.Match(2, (game, players, time) =>
        {
            if (time < 0)
                return false;
            if (asteroid == null)
            {
                Place(players[0], -1500, 0);
                asteroid = AddAsteroid(game, -1500, -300);
                // Player 1 inside the star's range, above it.
                Place(players[1], 1000, -150);
                return false;
            }
            // While the asteroid is still active, its sound must play with player 0 300 units
            // away; it is then moved onto player 0 every frame until the hit removes it.
            if (asteroid.active)
            {
                Assert.Equal(SoundStatus.Playing, asteroid.sound.Status);
                Place(asteroid, -1500, 0);
                return false;
            }
            if (time < 0.5F)
                return false;

            // One asteroid hit takes exactly ASTEROID_DAMAGE.
            Assert.Equal(players[0].level.maxHealth - GameUtils.ASTEROID_DAMAGE, players[0].health);
            Assert.True(asteroid.explosion.active);
            Assert.True(players[1].health < players[1].level.maxHealth);
            return true;
        });
    }

    [Fact]
    public void RResetsEveryPlayerAndPlacesThemAgain()
    {
        Process key = null;
        TestGame.Match(2, (game, players, time) =>
        {
            if (time < 0)
                return false;
            if (key == null)
            {
                // Level, health, credits and position are all moved away from their start values
                // so the reset has something to undo.
                players[0].level.LevelUp();
                players[0].Hit(30);
                players[0].credits = 600;
                Place(players[1], -1500, 0);
                key = TestGame.Key("r");
            }
            // The level drops back to 0 only once the reset has run.
            if (players[0].level.level > 0)
                return false;

            // After the reset the ships are held again, as at the start, and player 1 is back at
            // its starting spot.
            Assert.False(players[1].canMove);
            Assert.Equal(players[0].level.maxHealth, players[0].health);
            Assert.Equal(0, players[0].credits);
            Assert.Equal(new Vector2f(240, 0), Rounded(players[1].Position));
            return true;
        });
    }

    [Fact]
    public void EscapeClosesTheWindowInAMatch()
    {
        Process key = null;
        TestGame.Match(2, (game, players, time) =>
        {
            // The key is sent once and the step never returns true, so the match ends only when
            // Escape closes the window.
            key ??= TestGame.Key("Escape");
            return false;
        });
    }

    [Fact]
    public void TheViewsFollowANewWindowSize()
    {
        Process resize = null;
        TestGame.Match(2, (game, players, time) =>
        {
            // Resizes the game's window to 1000 by 600 once, with xdotool.
            resize ??= Process.Start("xdotool", "search --name \"^Rocket Ruckus$\" windowsize 1000 600");
            List<View> views = TestGame.Field<List<View>>(game, "views");
            // With two players side by side, each view should become half the width: 1000 / 2 =
            // 500 by 600.
            return views.TrueForAll(view => view.Size.Equals(new Vector2f(500, 600)));
        });
    }
}
