/// <summary>
/// A small desert planet.
/// </summary>
public class Dry : Planet
{
    public Dry() : base("dry", 80, 400)
    {
        gravity = 1.2F;
        orbit = 500;
        minable = true;
        miningPower = 8;
    }
}
