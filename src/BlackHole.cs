/// <summary>
/// Pulls harder than a ship can thrust when close, and hurts ships in its range; nothing to mine.
/// </summary>
public class BlackHole : Planet
{
    public BlackHole() : base("black-hole", 50, 450)
    {
        gravity = 4;
        orbit = 600;
        minable = false;
        miningPower = 0;
    }
}
