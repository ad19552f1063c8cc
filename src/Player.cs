using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.System;
using SFML.Window;

/// <summary>
/// A ship flown by one gamepad: the left stick thrusts, the right stick turns, RB shoots, LB
/// boosts and X upgrades. Health, fuel and ammunition are bounded by its PlayerLevel.
/// </summary>
public class Player : GameObject
{
    public event HitEventHandler HitEvent;

    public delegate void HitEventHandler(object sender);

    protected virtual void OnHit()
    {
        if (HitEvent != null)
        {
            HitEvent(this);
        }
    }

    /// <summary>
    /// velocity is in units a frame at 60 fps, so Game's crash rule (a part above 5) means 300
    /// units a second.
    /// </summary>
    public const float VELOCITY_SCALE = 60;
    /// <summary>
    /// Velocity gained a second at full stick; more than a planet's strongest pull on Earth.
    /// </summary>
    public const float THRUST = 6;
    public const float FUEL_BURN = 10;
    public const float BOOST = 3;
    public const float BOOST_FUEL = 10;
    /// <summary>
    /// Stick positions below this percentage are ignored.
    /// </summary>
    public const float DEAD_ZONE = 20;

    public string name = GameUtils.DEFAULT_NAME;
    public Text nameTag;
    public uint controllerID;
    public bool canMove;
    public Vector2f velocity;
    public float health;
    public float fuel;
    public float ammunition;
    public float credits;
    public PlayerLevel level;
    public List<Laser> lasers;
    public bool mining;

    public Sprite sprite;
    public Explosion explosion;

    private float reloadTimer;
    private float boostTimer;
    private bool upgradePressed;

    public override Vector2f Position
    {
        get => sprite.Position;
        set
        {
            sprite.Position = value;
            collider.Position = value;
            nameTag.Position = value + new Vector2f(0, -40);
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

    /// <summary>
    /// The direction the ship faces: up at Rotation 0.
    /// </summary>
    public Vector2f Forward => VectorUtils.RotateVector(new Vector2f(0, -1), VectorUtils.ToRadians(Rotation));

    public Player()
    {
        nameTag = new Text();
        level = new PlayerLevel(this);
        lasers = new List<Laser>();
        sprite = new Sprite();
        collider = new RectangleShape();
        explosion = new Explosion(ExplosionType.Default);
    }

    public void Initialize(uint controllerID)
    {
        this.controllerID = controllerID;
        Initialize();
    }

    public override void Initialize()
    {
        ((RectangleShape)collider).AddColliderStyling();
        nameTag.DisplayedString = name;
        nameTag.AddNameTagStyling();
        explosion.Initialize();

        Reset();
    }

    /// <summary>
    /// Back to level 0 with full stats, no credits, no velocity and no lasers.
    /// </summary>
    public void Reset()
    {
        level.Initialize();
        credits = 0;
        velocity = new Vector2f(0, 0);
        lasers.Clear();
        mining = false;
        active = true;
    }

    public void InitializeSprite(int level)
    {
        sprite.Texture = Manager.AssetManager.Instance.Textures["ship-" + level];
        sprite.Origin = new Vector2f(sprite.Texture.Size.X / 2, sprite.Texture.Size.Y / 2);

        RectangleShape rectangle = (RectangleShape)collider;
        rectangle.Size = new Vector2f(sprite.Texture.Size.X, sprite.Texture.Size.Y);
        rectangle.Origin = sprite.Origin;
    }

    public override void Update(float deltaTime)
    {
        explosion.Update(deltaTime);
        lasers.ForEach(laser => laser.Update(deltaTime));
        lasers.RemoveAll(laser => !laser.active);

        if (!active)
            return;

        reloadTimer += deltaTime;
        boostTimer += deltaTime;

        // Held ships keep the place SpawnPlayers gave them, whatever pulls them meanwhile.
        if (!canMove)
        {
            velocity = new Vector2f(0, 0);
            return;
        }

        HandleInput(deltaTime);
        Position += velocity * deltaTime * VELOCITY_SCALE;
    }

    private void HandleInput(float deltaTime)
    {
        Vector2f thrust = new Vector2f(Joystick.GetAxisPosition(controllerID, Joystick.Axis.X), Joystick.GetAxisPosition(controllerID, Joystick.Axis.Y));
        if (fuel > 0 && VectorUtils.Magnitude(thrust) > DEAD_ZONE)
        {
            velocity += thrust / 100 * THRUST * deltaTime;
            fuel = MathF.Max(0, fuel - VectorUtils.Magnitude(thrust) / 100 * FUEL_BURN * deltaTime);
        }

        Vector2f aim = new Vector2f(Joystick.GetAxisPosition(controllerID, Joystick.Axis.U), Joystick.GetAxisPosition(controllerID, Joystick.Axis.V));
        if (VectorUtils.Magnitude(aim) > DEAD_ZONE)
            Rotation = MathF.Atan2(aim.X, -aim.Y) * 180 / MathF.PI;

        // RB
        if (Joystick.IsButtonPressed(controllerID, 5) && ammunition >= 1 && reloadTimer >= level.reloadTime)
            Shoot();

        // LB
        if (Joystick.IsButtonPressed(controllerID, 4) && fuel > 0 && boostTimer >= level.boostTime)
        {
            velocity += Forward * BOOST;
            fuel = MathF.Max(0, fuel - BOOST_FUEL);
            boostTimer = 0;
        }

        // X upgrades once a press.
        bool upgrade = Joystick.IsButtonPressed(controllerID, 2);
        if (upgrade && !upgradePressed && credits >= GameUtils.CREDITS_UPGRADE)
        {
            credits -= GameUtils.CREDITS_UPGRADE;
            level.LevelUp();
        }
        upgradePressed = upgrade;
    }

    private void Shoot()
    {
        Laser laser = new Laser(this);
        laser.Initialize();
        lasers.Add(laser);

        ammunition--;
        reloadTimer = 0;
    }

    /// <summary>
    /// Does nothing to a destroyed ship; the hit that takes the last health sets off the explosion.
    /// </summary>
    public void Hit(float damage)
    {
        if (!active)
            return;

        health -= damage;
        OnHit();

        if (health > 0)
            return;

        health = 0;
        explosion.Start(Position, Rotation);
        active = false;
    }

    public override void Draw(RenderWindow window)
    {
        explosion.Draw(window);

        if (!active)
            return;

        window.Draw(sprite);
        window.Draw(collider);
        lasers.ForEach(laser => laser.Draw(window));
    }
}
