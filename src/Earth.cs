/// <summary>
/// The planet the ships start round.
/// </summary>
public class Earth : Planet
{
    public Earth() : base("earth", 100, 500)
    {
        gravity = 1.5F;
        orbit = 600;
        minable = true;
        miningPower = 10;
    }
}
