/*
 * A moving, spinning hazard that flies in a straight line at a fixed speed. It carries a
 * rectangular hit box and a larger circular hearing range, and hands off to an Explosion when
 * destroyed. The constructor only allocates objects. Initialize loads the assets and must run
 * before Update or Draw, because the collider sizes come from the loaded texture. The explosion is
 * updated and drawn even after the asteroid turns inactive, so its animation can finish after
 * Destroy.
 */
using System.Collections.Generic;
using SFML.System;
using SFML.Graphics;
using SFML.Audio;

using Manager;

public class Asteroid : GameObject
{
	private AssetManager assetManager;

	public Sprite sprite;
	public Sound sound;

	public override Vector2f Position { get => sprite.Position; set => sprite.Position = value; }
	public override float Rotation { get => sprite.Rotation; set => sprite.Rotation = value; }
	public override Vector2f Scale { get => sprite.Scale; set => sprite.Scale = value; }

	public override Shape collider { get; set; }
	/// <summary>
	/// Typed view of collider; the cast assumes collider holds a RectangleShape, as the constructor
	/// sets it.
	/// </summary>
	public RectangleShape rectangleCollider { get => (RectangleShape)collider; set => collider = value; }

    public CircleShape soundCollider;

	public override bool active { get; set; }

	/// <summary>
	/// Pixels per second along direction; with a unit direction and a 0.02 s frame the asteroid
	/// moves 10 pixels.
	/// </summary>
	public int speed = 500;
	public Vector2f direction = new Vector2f(0, 0);

	public Explosion explosion;

	public Asteroid()
	{
		this.assetManager = AssetManager.Instance;
		this.sprite = new Sprite();
		this.rectangleCollider = new RectangleShape();
		this.soundCollider = new CircleShape();
		this.sound = new Sound();

		this.explosion = new Explosion(ExplosionType.Asteroid);
	}
	public override void Draw(RenderWindow window)
	{
		explosion.Draw(window);

		if (!active)
			return;

		window.Draw(sprite);
        window.Draw(rectangleCollider);
		window.Draw(soundCollider);
	}

	public override void Initialize()
	{
		active = true;

		InitializeSprite();
		// Must follow InitializeSprite, because the collider copies the sprite's origin and
		// texture size.
		InitializeCollider();
        InitializeSoundCollider();
		InitializeSound();

		explosion.Initialize();
	}

	private void InitializeSound()
	{
		sound = assetManager.Sounds["asteroid"];
	}

	private void InitializeSoundCollider()
	{
		soundCollider.Scale = sprite.Scale;
		soundCollider.Radius = 400;
		soundCollider.Origin = new Vector2f(soundCollider.Radius, soundCollider.Radius);

		DrawUtils.AddSoundColliderStyling(soundCollider);
	}

	private void InitializeCollider()
	{
		// The hit box is narrower than the sprite: at sprite scale (1,1) with a 200x200 texture it
		// covers 80x50 pixels, rotated 45 degrees about the texture center.
		rectangleCollider.Scale = new Vector2f(sprite.Scale.X * 0.4f, sprite.Scale.Y * 0.25f);
		rectangleCollider.Rotation = 45;
		rectangleCollider.Origin = sprite.Origin;
		rectangleCollider.Size = new Vector2f(sprite.Texture.Size.X, sprite.Texture.Size.Y);

		DrawUtils.AddColliderStyling(rectangleCollider);
	}

	private void InitializeSprite()
	{
		sprite.Texture = assetManager.Textures["asteroid"];
		sprite.Origin = new Vector2f(sprite.Texture.Size.X / 2, sprite.Texture.Size.Y / 2);
	}

    public void Initialize(Vector2f position, Vector2f direction, ref List<Asteroid> listIn)
	{
		sprite.Position = position;
		this.direction = direction;
		
		Initialize();
	}

	public override void Update(float deltaTime)
	{
        explosion.Update(deltaTime);

        if (!active)
			return;

		sprite.Position += direction * speed * deltaTime;
		rectangleCollider.Position = sprite.Position;
		soundCollider.Position = sprite.Position;
		sprite.Rotation += 1;
		rectangleCollider.Rotation += 1;
	}

	internal void Destroy()
	{		
		explosion.Start(sprite.Position, sprite.Rotation);
		active = false;
	}
}
