/// <summary>
/// A small bare moon.
/// </summary>
public class NoAtmosphere : Planet
{
    public NoAtmosphere() : base("no-atmosphere", 60, 300)
    {
        gravity = 1;
        orbit = 400;
        minable = true;
        miningPower = 5;
    }
}
