using SFML.Graphics;
using SFML.System;

/// <summary>
/// A body that turns slowly, pulls ships inside its gravity range and is worn down by lasers and
/// mining until it is gone. Each kind sets its own texture, size and values.
/// </summary>
public abstract class Planet : GameObject
{
    /// <summary>
    /// Degrees a second.
    /// </summary>
    public const float ROTATION_SPEED = 10;

    public Sprite sprite;
    public CircleShape gravityCollider;

    public float gravity;
    public float orbit;
    public bool minable;
    public float miningPower;
    /// <summary>
    /// What is left of the planet; at 0 it is gone.
    /// </summary>
    public float health = 1000;

    private string textureName;
    private float radius;
    private float gravityRadius;

    public override Vector2f Position
    {
        get => sprite.Position;
        set
        {
            sprite.Position = value;
            collider.Position = value;
            gravityCollider.Position = value;
        }
    }

    public override float Rotation { get => sprite.Rotation; set => sprite.Rotation = value; }
    public override Vector2f Scale { get => sprite.Scale; set => sprite.Scale = value; }
    public override bool active { get; set; }
    public override Shape collider { get; set; }

    /// <summary>
    /// Reads no asset, since planets are made before AssetManager.Initialize runs.
    /// </summary>
    protected Planet(string textureName, float radius, float gravityRadius)
    {
        this.textureName = textureName;
        this.radius = radius;
        this.gravityRadius = gravityRadius;

        sprite = new Sprite();
        collider = new CircleShape();
        gravityCollider = new CircleShape();
    }

    public void Initialize(Vector2f position)
    {
        Initialize();
        Position = position;
    }

    public override void Initialize()
    {
        sprite.Texture = Manager.AssetManager.Instance.Textures[textureName];
        sprite.Origin = new Vector2f(sprite.Texture.Size.X / 2, sprite.Texture.Size.Y / 2);

        CircleShape circle = (CircleShape)collider;
        circle.Radius = radius;
        circle.Origin = new Vector2f(radius, radius);
        circle.AddColliderStyling();

        gravityCollider.Radius = gravityRadius;
        gravityCollider.Origin = new Vector2f(gravityRadius, gravityRadius);
        gravityCollider.AddGravityColliderStyling();

        active = true;
    }

    public void Hit(float amount)
    {
        health -= amount;
        if (health <= 0)
            active = false;
    }

    public override void Update(float deltaTime)
    {
        if (active)
            Rotation += ROTATION_SPEED * deltaTime;
    }

    public override void Draw(RenderWindow window)
    {
        if (!active)
            return;

        window.Draw(sprite);
        window.Draw(collider);
        window.Draw(gravityCollider);
    }
}
