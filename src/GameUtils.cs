/*
 * Holds shared game data and geometry helpers: fixed spawn positions, tuning constants, a pool of
 * player names, and collision tests used by other game objects. IsColliding picks a test from the
 * two colliders' shape types: rectangles compare global bounds, circles compare squared centre
 * distance with summed radii, and circle-against-rectangle builds the rotated corners and then
 * uses PointInRectangle and GetIntersectFromLines. Some static members are mutable and shared
 * process-wide: GetRandomPlayerName removes entries from PLAYER_NAMES, and InView rewrites
 * tempRectangleShape on every call.
 */
using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.System;

/// <summary>
/// Class for general purposes functions, structures and constants for the game. 
/// </summary>
public static class GameUtils
{
        /// <summary>
        /// Four points at ±3000 on each axis, one in each diagonal quadrant around the origin.
        /// </summary>
        public static List<Vector2f> ASTEROID_EMITTER_POSITIONS = new List<Vector2f>(4)
        {
                new Vector2f(3000, 3000),
                new Vector2f(-3000, -3000),
                new Vector2f(-3000, 3000),
                new Vector2f(3000, -3000),
        };

        /// <summary>
        /// Ten fixed world positions, the first at the origin.
        /// </summary>
        public static List<Vector2f> PLANET_POSITIONS = new List<Vector2f>(10)
        {
                new Vector2f(0, 0),
                new Vector2f(1000, 160),
                new Vector2f(-840, -2000),
                new Vector2f(-1800, 2000),
                new Vector2f(2000, 2200),
                new Vector2f(2400, -2000),
                new Vector2f(-300, -1600),
                new Vector2f(-200, -2600),
                new Vector2f(200, 2600),
                new Vector2f(200, -4600),
        };

        public const int PLANET_DAMAGE = 50;
        public const int ASTEROID_DAMAGE = 25;
        /// <summary>
        /// Drawn from and shrunk by GetRandomPlayerName, so at most 20 names can be handed out
        /// during one run of the process.
        /// </summary>
        public static List<string> PLAYER_NAMES = new List<string>(20)
        {
                        "AstroNautSoCool",
                        "GalaxyGobbler",
                        "RocketRascal",
                        "StellarJoker",
                        "CosmicComedian",
                        "PlanetPlunderer",
                        "StarstruckFool",
                        "NebulaNinja",
                        "AstroBlastMaster",
                        "LunarLunatic",
                        "SpaceOddity",
                        "CometChaser",
                        "AstroMischief",
                        "PlanetPilotPun",
                        "CosmoChuckler",
                        "RocketWit",
                        "SolarSilly",
                        "InterstellarJester",
                        "QuasarQuipster",
                        "GalacticGiggle"
        };
        public const string DEFAULT_NAME = "Player";
        public const int MAX_PLAYERS = 4;
        public const float MAX_SPEED_COLLISION = 5;
        public const int PLAYER_INDICATOR_TIME = 100;
        public const int PLAYER_INDICATOR_OPACITY = 25;
        public static Random random = new Random();
        /// <summary>
        /// Scratch shape reused by InView; its size, origin and position are overwritten on each
        /// call, so holding a reference to it elsewhere will see it change.
        /// </summary>
        public static RectangleShape tempRectangleShape = new RectangleShape();
        public static float CREDITS_UPGRADE = 500;

        /// <summary>
        /// Return a non-duplicated name for the player.
        /// </summary>
        public static string GetRandomPlayerName()
        {
                // Next's upper bound is exclusive, so the index lies in [0, Count). With an empty
                // list the following indexing throws.
                int rand = random.Next(0, PLAYER_NAMES.Count);
                string name = PLAYER_NAMES[rand];
                // Removing the drawn entry is what keeps later calls from returning the same name.
                PLAYER_NAMES.RemoveAt(rand);
                return name;
        }

        /// <summary>
        /// Return if two objects are colliding
        /// </summary>
        /// <param name="gameObject1"></param>
        /// <param name="gameObject2"></param>
        /// <returns></returns>
        public static bool IsColliding(this GameObject gameObject1, GameObject gameObject2)
        {
                // Inactive objects never collide, and a first object without a collider yields
                // false before any shape test.
                if (!gameObject1.active) return false;
                if (!gameObject2.active) return false;
                if (gameObject1.collider is null) return false;
                if (gameObject2 is null) return false;

                // Each branch passes the circle first to CircleRectangleCollision, so argument
                // order there does not depend on which object holds the circle.
                if (gameObject1.collider is RectangleShape rect1)
                {
                        if (gameObject2.collider is RectangleShape rect2)
                        {
                                return RectangleRectangleCollision(rect1, rect2);
                        }

                        if (gameObject2.collider is CircleShape circ2)
                        {
                                return CircleRectangleCollision(circ2, rect1);
                        }
                }
                else if (gameObject1.collider is CircleShape circ1)
                {
                        if (gameObject2.collider is RectangleShape rect2)
                        {
                                return CircleRectangleCollision(circ1, rect2);
                        }

                        if (gameObject2.collider is CircleShape circ2)
                        {
                                return CircleCircleCollision(circ1, circ2);
                        }
                }

                // Reached when either collider is a shape other than RectangleShape or
                // CircleShape, or when the second collider is null, since a type pattern never
                // matches null.
                return false;
        }

        /// <summary>
        /// Return if two rectangles are colliding using the global bounds of them.
        /// </summary>
        /// <param name="rectangle1"></param>
        /// <param name="rectangle2"></param>
        /// <returns></returns>
        public static bool RectangleRectangleCollision(RectangleShape rectangle1, RectangleShape rectangle2)
        {
                // Global bounds are axis-aligned boxes around the transformed shapes, so rotated
                // rectangles are tested with their enclosing boxes.
                return rectangle1.GetGlobalBounds().Intersects(rectangle2.GetGlobalBounds());
        }

        /// <summary>
        /// Return if two circles are colliding by the radius between them.
        /// </summary>
        /// <param name="circle1"></param>
        /// <param name="circle2"></param>
        /// <returns></returns>
        public static bool CircleCircleCollision(CircleShape circle1, CircleShape circle2)
        {
                // Comparing squared values avoids a square root. Example: radii 3 and 4 with
                // centres (0,0) and (5,0) give 49 > 25, which is true; centres (0,0) and (7,0)
                // give 49 > 49, which is false, so touching circles do not count.
                float distanceRadius = circle1.Radius + circle2.Radius;
                return distanceRadius * distanceRadius > MathF.Pow(circle1.Position.X - circle2.Position.X, 2)
                + MathF.Pow(circle1.Position.Y - circle2.Position.Y, 2);
        }

        /// <summary>
        /// Detect collision between a circle collider and a rectangle collider. 
        /// </summary>
        /// <param name="circle"></param>
        /// <param name="rectangle"></param>
        /// <returns></returns>
        public static bool CircleRectangleCollision(this CircleShape circle, RectangleShape rectangle)
        {
                // Each corner is half the scaled size, rotated by the rectangle's rotation
                // converted to radians and added to Position, so Position is treated as the
                // centre. The corner angle is in degrees in (-180, 180]; an offset of (-50,-25)
                // gives about -153.4.
                Vector2f cornerOffset = VectorUtils.RotateVector(new Vector2f(-(rectangle.Size.X * rectangle.Scale.X) / 2f, -(rectangle.Size.Y * rectangle.Scale.Y) / 2f), VectorUtils.ToRadians(rectangle.Rotation));
                Vector2f topLeft = new Vector2f(rectangle.Position.X + cornerOffset.X, rectangle.Position.Y + cornerOffset.Y);
                float topLeftAngle = MathF.Atan2(cornerOffset.Y, cornerOffset.X) * 180 / MathF.PI;

                cornerOffset = VectorUtils.RotateVector(new Vector2f(rectangle.Size.X * rectangle.Scale.X / 2f, -(rectangle.Size.Y * rectangle.Scale.Y) / 2f), VectorUtils.ToRadians(rectangle.Rotation));
                Vector2f topRight = new Vector2f(rectangle.Position.X + cornerOffset.X, rectangle.Position.Y + cornerOffset.Y);
                float topRightAngle = MathF.Atan2(cornerOffset.Y, cornerOffset.X) * 180 / MathF.PI;

                cornerOffset = VectorUtils.RotateVector(new Vector2f(rectangle.Size.X * rectangle.Scale.X / 2f, rectangle.Size.Y * rectangle.Scale.Y / 2f), VectorUtils.ToRadians(rectangle.Rotation));
                Vector2f botRight = new Vector2f(rectangle.Position.X + cornerOffset.X, rectangle.Position.Y + cornerOffset.Y);
                float botRightAngle = MathF.Atan2(cornerOffset.Y, cornerOffset.X) * 180 / MathF.PI;

                cornerOffset = VectorUtils.RotateVector(new Vector2f(-(rectangle.Size.X * rectangle.Scale.X) / 2f, rectangle.Size.Y * rectangle.Scale.Y / 2f), VectorUtils.ToRadians(rectangle.Rotation));
                Vector2f botLeft = new Vector2f(rectangle.Position.X + cornerOffset.X, rectangle.Position.Y + cornerOffset.Y);
                float botLeftAngle = MathF.Atan2(cornerOffset.Y, cornerOffset.X) * 180 / MathF.PI;

                // Direction from the rectangle centre toward the circle centre, used as the cast
                // line in the side checks below.
                Vector2f intersectionVector = circle.Position - rectangle.Position;

                #region First check if any of the vertex is in the circle area.

                // A circle centre inside the rectangle counts as a hit whatever the radius. This
                // also returns early when both centres coincide, so the zero-length cast direction
                // never reaches the side checks.
                if (PointInRectangle(circle.Position, topLeft, topRight, botRight, botLeft))
                {
                        return true;
                }

                // The radius is scaled by Scale.X only, here and in every distance test below.
                if (VectorUtils.Distance(topLeft, circle.Position) < circle.Radius * circle.Scale.X)
                {
                        return true;
                }

                if (VectorUtils.Distance(topRight, circle.Position) < circle.Radius * circle.Scale.X)
                {
                        return true;
                }

                if (VectorUtils.Distance(botRight, circle.Position) < circle.Radius * circle.Scale.X)
                {
                        return true;
                }

                if (VectorUtils.Distance(botLeft, circle.Position) < circle.Radius * circle.Scale.X)
                {
                        return true;
                }

                #endregion

                #region Then check if any of the rectangle sides is colliding with the circle

                // Cast a line from the rectangle centre toward the circle centre, intersect it
                // with each side, and test that point against the circle. The point lies on a side
                // when its angle round the centre is within the side's corner angles, clockwise
                // from the first corner; modulo 360, so a side across 180 degrees counts too.
                Vector2f topSide = topRight - topLeft;
                // GetIntersectFromLines treats the side as an infinite line, so the point may fall
                // beyond the corners; the angle test that follows discards such points.
                Vector2f intersectTop = GetIntersectFromLines((rectangle.Position, intersectionVector), (topLeft, topSide));
                float intersectAngle = MathF.Atan2(intersectTop.Y - rectangle.Position.Y, intersectTop.X - rectangle.Position.X) * 180 / MathF.PI;
                // Example for an unrotated 100×50 box with offsets as given: top-left is -153.4
                // and top-right is -26.6, so the span is 126.8. A hit straight above the centre at
                // -90 maps to 63.4, which is ≤ 126.8 and so lies on the top side. Adding 360 keeps
                // the float remainder non-negative.
                if ((intersectAngle - topLeftAngle + 360) % 360 <= (topRightAngle - topLeftAngle + 360) % 360)
                {
                        if (VectorUtils.Distance(intersectTop, circle.Position) < circle.Radius * circle.Scale.X)
                        {
                                return true;
                        }
                }

                // Sides are walked clockwise, each from the corner whose angle starts its range.
                Vector2f rightSide = botRight - topRight;
                Vector2f intersectRight = GetIntersectFromLines((rectangle.Position, intersectionVector), (topRight, rightSide));
                intersectAngle = MathF.Atan2(intersectRight.Y - rectangle.Position.Y, intersectRight.X - rectangle.Position.X) * 180 / MathF.PI;
                if ((intersectAngle - topRightAngle + 360) % 360 <= (botRightAngle - topRightAngle + 360) % 360)
                {
                        if (VectorUtils.Distance(intersectRight, circle.Position) < circle.Radius * circle.Scale.X)
                        {
                                return true;
                        }
                }

                Vector2f botSide = botLeft - botRight;
                Vector2f intersectBot = GetIntersectFromLines((rectangle.Position, intersectionVector), (botRight, botSide));
                intersectAngle = MathF.Atan2(intersectBot.Y - rectangle.Position.Y, intersectBot.X - rectangle.Position.X) * 180 / MathF.PI;
                if ((intersectAngle - botRightAngle + 360) % 360 <= (botLeftAngle - botRightAngle + 360) % 360)
                {
                        if (VectorUtils.Distance(intersectBot, circle.Position) < circle.Radius * circle.Scale.X)
                        {
                                return true;
                        }
                }

                // Example for the same box: bot-left is 153.4 and top-left is -153.4, so the span
                // is 53.2. A hit at 180 maps to 26.6 and passes, even though the side crosses the
                // ±180 seam.
                Vector2f leftSide = topLeft - botLeft;
                Vector2f intersectLeft = GetIntersectFromLines((rectangle.Position, intersectionVector), (botLeft, leftSide));
                intersectAngle = MathF.Atan2(intersectLeft.Y - rectangle.Position.Y, intersectLeft.X - rectangle.Position.X) * 180 / MathF.PI;
                if ((intersectAngle - botLeftAngle + 360) % 360 <= (topLeftAngle - botLeftAngle + 360) % 360)
                {
                        if (VectorUtils.Distance(intersectLeft, circle.Position) < circle.Radius * circle.Scale.X)
                        {
                                return true;
                        }
                }

                #endregion

                // No hit: the centre is outside the rectangle, no corner is within the radius, and
                // no side point on the centre-to-centre line is within it.
                return false;
        }

        /// <summary>
        /// Returns if a point is inside of a rectangle defined by 4 points. (Counter Clockwise.)
        /// </summary>
        /// <param name="P"> Point to check if inside. </param>
        /// <param name="A"> First point of the rectangle. </param>
        /// <param name="B"> Second point of the rectangle. </param>
        /// <param name="C"> Third point of the rectangle. </param>
        /// <param name="D"> Fourth point of the rectangle. </param>
        /// <returns></returns>
        public static bool PointInRectangle(Vector2f P, Vector2f A, Vector2f B, Vector2f C, Vector2f D)
        {
                // A point is inside when its projection onto AB lies in [0, |AB|²] and its
                // projection onto AD lies in [0, |AD|²]; this holds only when B and D are the two
                // corners next to A. Example: A(0,0), B(10,0), D(0,5), P(4,2) gives 40 in [0,100]
                // and 10 in [0,25], so the result is true. Edges count as inside.
                Vector2f AP = P - A;
                Vector2f AB = B - A;
                Vector2f AD = D - A;

                float APAB = VectorUtils.Dot(AP, AB);
                float ABAB = VectorUtils.Dot(AB, AB);
                float APAD = VectorUtils.Dot(AP, AD);
                float ADAD = VectorUtils.Dot(AD, AD);

                return 0 <= APAB && APAB <= ABAB && 0 <= APAD && APAD <= ADAD;
        }

        /// <summary>
        /// Return if the player is in the view. 
        /// </summary>
        /// <param name="player"></param>
        /// <param name="view"></param>
        /// <returns></returns>
        public static bool InView(this Player player, View view)
        {
                // With the origin set to half the size and the position at the view centre, the
                // scratch shape's global bounds match the visible area. The player's collider must
                // be a RectangleShape, or the cast throws.
                tempRectangleShape.Size = view.Size;
                tempRectangleShape.Origin = view.Size / 2f;
                tempRectangleShape.Position = view.Center;
                return RectangleRectangleCollision(tempRectangleShape, (RectangleShape)player.collider!);
        }

        /// <summary>
        /// Return the intersection vector of two lines.
        /// Where one line is defined by a point and a vector.
        /// </summary>
        /// <param name="line1">A ValueTuple with both the point and vector defining the line.</param>
        /// <param name="line2">Same as line1.</param>
        /// <returns></returns>
        public static Vector2f GetIntersectFromLines((Vector2f, Vector2f) line1, (Vector2f, Vector2f) line2)
        {
                // This solves p + t·r = q + u·s for t = cross(q−p, s)/cross(r, s); the numerator
                // and denominator carry an extra factor of cross(r, s) that cancels. Taking Cross
                // as x1·y2 − y1·x2, p(0,0), r(1,1), q(0,2), s(1,0) gives -2·-1/1 = 2, so the
                // result is (2,2). Parallel lines make the denominator 0, which gives NaN
                // coordinates, and every comparison against them is false.
                float cross1 = VectorUtils.Cross(line2.Item1 - line1.Item1, line2.Item2);
                float crossMultiplication = cross1 * VectorUtils.Cross(line1.Item2, line2.Item2) / (VectorUtils.Cross(line1.Item2, line2.Item2) * VectorUtils.Cross(line1.Item2, line2.Item2));
                return line1.Item1 + crossMultiplication * line1.Item2;
        }

        /// <summary>
        /// The multiplier falls with distance from the planet's edge and is capped at 3. Example:
        /// orbit 600 and radius 100 give 3 at distance 100 and 1.5 at distance 300. The planet's
        /// collider must be a CircleShape, or the cast throws.
        /// </summary>
        internal static float CalculateGravityMultiplier(Planet planet, float distance)
        {
                float gravityMultiplier = planet.orbit / (distance + ((CircleShape)planet.collider).Radius);
                if (gravityMultiplier > 3) gravityMultiplier = 3;
                return gravityMultiplier;
        }
}
