/// <summary>
/// An ocean planet with islands.
/// </summary>
public class Islands : Planet
{
    public Islands() : base("islands", 100, 400)
    {
        gravity = 1.5F;
        orbit = 600;
        minable = true;
        miningPower = 10;
    }
}
