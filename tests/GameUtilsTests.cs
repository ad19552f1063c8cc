using SFML.Graphics;
using SFML.System;
using Xunit;

/// <summary>
/// The collision rule that landings, gravity ranges and hits rest on.
/// </summary>
public class GameUtilsTests
{
    /// <summary>
    /// A ship-sized rectangle away from the origin, turned, and a circle of radius 10 centred at
    /// (x, y) in the rectangle's own frame: 5 past the middle of a side overlaps it with no
    /// corner inside the circle.
    /// </summary>
    [Theory]
    [InlineData(0, -25, 0, true)]
    [InlineData(20, 0, 0, true)]
    [InlineData(0, 25, 0, true)]
    [InlineData(-20, 0, 0, true)]
    [InlineData(-20, 0, 45, true)]
    [InlineData(0, 25, 90, true)]
    [InlineData(0, -31, 0, false)]
    public void ACircleOverTheMiddleOfASideCollides(float x, float y, float rotation, bool colliding)
    {
        RectangleShape rectangle = new RectangleShape { Size = new Vector2f(30, 40) };
        rectangle.Origin = rectangle.Size / 2f;
        rectangle.Position = new Vector2f(-1000, 0);
        rectangle.Rotation = rotation;
        CircleShape circle = new CircleShape { Radius = 10 };
        circle.Position = rectangle.Position + VectorUtils.RotateVector(new Vector2f(x, y), VectorUtils.ToRadians(rotation));

        Assert.Equal(colliding, circle.CircleRectangleCollision(rectangle));
    }
}
