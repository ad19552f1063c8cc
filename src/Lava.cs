/// <summary>
/// A molten planet, rich to mine.
/// </summary>
public class Lava : Planet
{
    public Lava() : base("lava", 90, 400)
    {
        gravity = 1.5F;
        orbit = 600;
        minable = true;
        miningPower = 20;
    }
}
