using SFML.System;
using Xunit;

/// <summary>
/// The player's rules, driven by pad 0 of the stand-in as Player.Update reads it.
/// </summary>
public class PlayerTests
{
    private readonly Player player;

    public PlayerTests()
    {
        TestGame.ResetPads();
        // Player 0 reads pad 0, which the reset has left with nothing pressed.
        player = TestGame.NewPlayer(0);
    }

    [Fact]
    public void TheLeftStickThrustsAndBurnsFuelOnlyWhileFuelIsLeft()
    {
        TestGame.Pads("axis 0 X 100");
        player.Update(0.5F);

        // Full stick for 0.5 s adds THRUST * 0.5 to the speed and burns FUEL_BURN * 0.5 of fuel.
        Assert.Equal(Player.THRUST * 0.5F, player.velocity.X, 0.001);
        Assert.Equal(player.level.maxFuel - Player.FUEL_BURN * 0.5F, player.fuel, 0.001);
        Assert.True(player.Position.X > 0);

        player.fuel = 0;
        player.Update(0.5F);
        // With no fuel left, the speed stays where it was.
        Assert.Equal(Player.THRUST * 0.5F, player.velocity.X, 0.001);
    }

    [Fact]
    public void RBShootsOnlyWithAmmunitionAndAfterTheReloadTime()
    {
        TestGame.Pads("press 0 5");
        // A full reload time has passed, so the first shot fires on this frame.
        player.Update(player.level.reloadTime);
        Assert.Single(player.lasers);
        Assert.Equal(player.level.maxAmmunition - 1, player.ammunition);
        Assert.Equal(player.level.damage, player.lasers[0].damage);

        player.Update(player.level.reloadTime / 2);
        Assert.Single(player.lasers);

        // The two halves add up to a full reload time, so a second laser appears.
        player.Update(player.level.reloadTime / 2);
        Assert.Equal(2, player.lasers.Count);

        player.ammunition = 0.5F;
        // Half a shot of ammunition is too little to fire, and none is spent.
        player.Update(player.level.reloadTime);
        Assert.Equal(0.5F, player.ammunition);

        // A laser is gone once its lifetime is over.
        player.Update(Laser.LIFETIME);
        Assert.Empty(player.lasers);
    }

    [Fact]
    public void LBBoostsForwardAtMostOnceEveryBoostTime()
    {
        TestGame.Pads("press 0 4");
        player.Update(player.level.boostTime);
        // At rotation 0, forward is -Y.
        Assert.Equal(new Vector2f(0, -Player.BOOST), player.velocity);
        Assert.Equal(player.level.maxFuel - Player.BOOST_FUEL, player.fuel);

        player.Update(player.level.boostTime / 2);
        Assert.Equal(new Vector2f(0, -Player.BOOST), player.velocity);

        player.Update(player.level.boostTime / 2);
        // The two halves add up to a full boost time, so a second boost doubles the speed.
        Assert.Equal(new Vector2f(0, -2 * Player.BOOST), player.velocity);
    }

    [Fact]
    public void XSpendsTheUpgradesCostOnceAPressAndRaisesTheLevel()
    {
        // Enough for two upgrades and half of a third, at CREDITS_UPGRADE each.
        player.credits = 2.5F * GameUtils.CREDITS_UPGRADE;
        player.health = 1;

        TestGame.Pads("press 0 2");
        player.Update(0.1F);
        Assert.Equal(1, player.level.level);
        Assert.Equal(1.5F * GameUtils.CREDITS_UPGRADE, player.credits);
        // An upgrade refills health to the new level's maximum.
        Assert.Equal(PlayerLevel.MAX_HEALTH_LEVELS[1], player.health);
        Assert.True(player.level.damage > PlayerLevel.DAMAGE_LEVELS[0]);
        Assert.Same(Manager.AssetManager.Instance.Textures["ship-1"], player.sprite.Texture);

        // X is still held from the last call, so no second upgrade.
        player.Update(0.1F);
        Assert.Equal(1, player.level.level);

        for (int press = 0; press < 2; press++)
        {
            TestGame.Pads("release 0 2");
            player.Update(0.1F);
            TestGame.Pads("press 0 2");
            player.Update(0.1F);
        }
        // The second press found too few credits.
        Assert.Equal(2, player.level.level);
        Assert.True(player.level.damage > PlayerLevel.DAMAGE_LEVELS[1]);
        Assert.Equal(0.5F * GameUtils.CREDITS_UPGRADE, player.credits);
    }

    [Fact]
    public void HitsTellTheHudAndTheLastHealthDestroysTheShip()
    {
        int hits = 0;
        player.HitEvent += sender => hits++;

        player.Hit(60);
        Assert.True(player.active);
        // Level 0 starts at 100 health, so one hit of 60 leaves 40 and a second destroys the ship.
        Assert.Equal(player.level.maxHealth - 60, player.health);

        player.Hit(60);
        Assert.False(player.active);
        Assert.True(player.explosion.active);

        player.Hit(60);
        // A hit on a destroyed ship does not raise HitEvent.
        Assert.Equal(2, hits);
    }
}
