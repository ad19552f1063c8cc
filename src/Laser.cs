/*
 * Fires one shot from a Player and moves it until it times out. Initialize loads the laser
 * texture, sizes a box collider to it, and copies the shooter's damage, facing and rotation as
 * they are at that moment. Each Update then moves the shot along that fixed direction and clears
 * active once LIFETIME seconds have passed. Player.Shoot makes and initializes each laser, and
 * Player.Update steps them and drops the inactive ones.
 */
using SFML.Graphics;
using SFML.System;

/// <summary>
/// A shot that flies straight from the shooter's nose along its facing, for a limited time.
/// </summary>
public class Laser : GameObject
{
    public const float SPEED = 1200;
    public const float LIFETIME = 1.5F;

    public Sprite sprite;
    public float damage;
    public Player shooter;

    private Vector2f direction;
    private float lifetime;

    public override Vector2f Position
    {
        get => sprite.Position;
        set
        {
            sprite.Position = value;
            collider.Position = value;
        }
    }

    public override float Rotation
    {
        get => sprite.Rotation;
        set
        {
            sprite.Rotation = value;
            collider.Rotation = value;
        }
    }

    public override Vector2f Scale
    {
        get => sprite.Scale;
        set
        {
            sprite.Scale = value;
            collider.Scale = value;
        }
    }

    public override bool active { get; set; }
    public override Shape collider { get; set; }

    public Laser(Player shooter)
    {
        this.shooter = shooter;
        sprite = new Sprite();
        collider = new RectangleShape();
    }

    public override void Initialize()
    {
        sprite.Texture = Manager.AssetManager.Instance.Textures["laser"];
        sprite.Origin = new Vector2f(sprite.Texture.Size.X / 2, sprite.Texture.Size.Y / 2);

        RectangleShape rectangle = (RectangleShape)collider;
        rectangle.Size = new Vector2f(sprite.Texture.Size.X, sprite.Texture.Size.Y);
        rectangle.Origin = sprite.Origin;
        rectangle.AddColliderStyling();

        damage = shooter.level.damage;
        direction = shooter.Forward;
        Rotation = shooter.Rotation;
        // Starts half the ship's collider height ahead of its centre, at the nose: a ship at (100,
        // 200) facing up with a 40-unit-tall collider puts the shot at (100, 180).
        Position = shooter.Position + direction * ((RectangleShape)shooter.collider).Size.Y / 2;
        lifetime = LIFETIME;
        active = true;
    }

    public override void Update(float deltaTime)
    {
        // SPEED is in units a second, unlike Player's per-frame velocity, so a shot covers 1200 ×
        // 1.5 = 1800 units before active turns false.
        Position += direction * SPEED * deltaTime;

        lifetime -= deltaTime;
        if (lifetime <= 0)
            active = false;
    }

    public override void Draw(RenderWindow window)
    {
        if (!active)
            return;

        window.Draw(sprite);
        window.Draw(collider);
    }
}
