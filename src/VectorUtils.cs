using System;
using SFML.System;

/// <summary>
/// Vector maths for Vector2f. Angles are in radians and turn the same way as SFML's Rotation
/// (clockwise on screen, since y grows downward).
/// </summary>
public static class VectorUtils
{
    public static float Magnitude(Vector2f vector)
    {
        return MathF.Sqrt(Dot(vector, vector));
    }

    public static float Distance(Vector2f from, Vector2f to)
    {
        return Magnitude(to - from);
    }

    public static float Dot(Vector2f a, Vector2f b)
    {
        return a.X * b.X + a.Y * b.Y;
    }

    /// <summary>
    /// The 2D cross product, a.X * b.Y - a.Y * b.X.
    /// </summary>
    public static float Cross(Vector2f a, Vector2f b)
    {
        return a.X * b.Y - a.Y * b.X;
    }

    public static Vector2f RotateVector(Vector2f vector, float radians)
    {
        float cos = MathF.Cos(radians);
        float sin = MathF.Sin(radians);
        return new Vector2f(vector.X * cos - vector.Y * sin, vector.X * sin + vector.Y * cos);
    }

    public static float ToRadians(float degrees)
    {
        return degrees * MathF.PI / 180;
    }

    public static Vector2f Lerp(Vector2f from, Vector2f to, float t)
    {
        return from + (to - from) * t;
    }
}
