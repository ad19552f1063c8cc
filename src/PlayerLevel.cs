/// <summary>
/// Holds a player's upgrade stage and the stats it grants. Each static table has eight entries
/// indexed by level 0 to 7, and SetLevel copies one column into the public fields, rebuilds the
/// player's sprite for that level and refills health, fuel and ammunition to the new maxima.
/// Initialize must run first, because the stat fields stay zero until then. LevelUp stops at index
/// 7, since MAX_LEVEL 8 is the table length; for example, level 2 gives health 200, damage 7.5 and
/// reload time 0.8.
/// </summary>
public class PlayerLevel
{
    public static float[] MAX_HEALTH_LEVELS = { 100, 150, 200, 250, 300, 350, 400, 450 };
    public static float[] DAMAGE_LEVELS = { 5, 6.25F, 7.5F, 10, 15, 20, 25, 50 };
    public static float[] MAX_FUEL_LEVELS = { 200, 250, 300, 350, 400, 450, 500, 550 };
    public static float[] MAX_AMMUNITION_LEVELS = { 10, 15, 20, 25, 30, 35, 40, 45 };

    public static float[] RELOAD_TIME_LEVELS = { 1, 0.9F, 0.8F, 0.7F, 0.6F, 0.5F, 0.4F, 0.3F };
    public static float[] BOOST_TIME_LEVELS = { 1, 0.9F, 0.8F, 0.7F, 0.6F, 0.5F, 0.4F, 0.3F };

    public const int MAX_LEVEL = 8;

    public int level;
    public float maxHealth;
    public float maxFuel;
    public float maxAmmunition;
    public float damage;
    public float reloadTime;
    public float boostTime;

    private Player player;

    public PlayerLevel(Player player)
    {
        this.player = player;
    }

    public void LevelUp()
    {
        if (level + 1 < MAX_LEVEL)
            SetLevel(level+1);
    }

    internal void Initialize()
    {
        SetLevel(0);
    }

    private void SetLevel(int level)
    {
        this.level = level;
        maxHealth = MAX_HEALTH_LEVELS[level];
        maxFuel = MAX_FUEL_LEVELS[level];
        maxAmmunition = MAX_AMMUNITION_LEVELS[level];
        damage = DAMAGE_LEVELS[level];
        reloadTime = RELOAD_TIME_LEVELS[level];
        boostTime = BOOST_TIME_LEVELS[level];

        player.InitializeSprite(level);

        player.health = maxHealth;
        player.fuel = maxFuel;
        player.ammunition = maxAmmunition;
    }
}
