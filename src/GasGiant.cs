/// <summary>
/// A large gas giant.
/// </summary>
public class GasGiant : Planet
{
    public GasGiant() : base("gas-giant", 140, 450)
    {
        gravity = 2;
        orbit = 700;
        minable = true;
        miningPower = 15;
    }
}
