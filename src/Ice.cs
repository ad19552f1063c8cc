/// <summary>
/// A frozen planet.
/// </summary>
public class Ice : Planet
{
    public Ice() : base("ice", 90, 400)
    {
        gravity = 1.2F;
        orbit = 500;
        minable = true;
        miningPower = 12;
    }
}
