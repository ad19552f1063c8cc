/// <summary>
/// A large ringed gas giant; the title screen shows one turning.
/// </summary>
public class GasGiantRings : Planet
{
    public GasGiantRings() : base("gas-giant-rings", 160, 500)
    {
        gravity = 2;
        orbit = 800;
        minable = true;
        miningPower = 15;
    }
}
