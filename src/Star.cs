/// <summary>
/// Hurts ships in its gravity range; nothing to mine.
/// </summary>
public class Star : Planet
{
    public Star() : base("star", 150, 450)
    {
        gravity = 2;
        orbit = 700;
        minable = false;
        miningPower = 0;
    }
}
