/*
 * Plays a one-shot sprite-sheet animation with a sound at a given pose, then turns itself off and
 * raises FinishedEvent. Initialize loads the texture and sound keyed by the numeric explosion type
 * and must run before Start. Start activates the explosion, and Update advances frames until the
 * strip of TILING_X frames has played once.
 */
using SFML.System;
using SFML.Graphics;
using SFML.Audio;

using Manager;


public class Explosion : GameObject
{
    private AssetManager assetManager;

    public Sprite sprite;
    public const int TILING_X = 8;
    public const int TILING_Y = 1;

    public Sound sound;

    private ExplosionType type;

    public override Vector2f Position { get => sprite.Position; set => sprite.Position = value; }
    public override float Rotation { get => sprite.Rotation; set => sprite.Rotation = value; }
    public override Vector2f Scale { get => sprite.Scale; set => sprite.Scale = value; }

    public override bool active { get; set; }

    public override Shape collider { get; set; }

    public event FinishedEventHandler FinishedEvent;

    public delegate void FinishedEventHandler(object sender);

    protected virtual void OnFinished()
	{
		if (FinishedEvent != null)
		{
			FinishedEvent(this);
		}
	}

    private float animationTime = 0;
    /// <summary>
    /// Frames per second: eight frames at 10 per second take 0.8 seconds.
    /// </summary>
    private float animationSpeed = 10;

    public Explosion(ExplosionType type)
    {
        this.assetManager = AssetManager.Instance;

        this.sprite = new Sprite();
        this.sound = new Sound();

        this.type = type;
    }

    public override void Draw(RenderWindow window)
    {
        if (!active)
            return;

        window.Draw(sprite);
    }

    public override void Initialize()
    {
        InitializeSprite();
        InitializeSound();
    }

    private void InitializeSound()
    {
        sound = assetManager.Sounds["explosion-" + ((int)type).ToString()];
    }

    public void Start(Vector2f position, float rotation)
    {
        // A second Start while the explosion is playing is ignored, so its pose and sound are not
        // restarted.
        if (active)
            return;

        sprite.Rotation = rotation;
        sprite.Position = position;

        active = true;
        sound.Play();
    }

    private void InitializeSprite()
    {
        sprite.Texture = assetManager.Textures["explosion-" + ((int)type).ToString()];
        // Shows only the first frame: an 800x100 sheet gives a 100x100 rectangle and an origin of
        // (50,50).
        sprite.TextureRect = new IntRect(0, 0, (int)(sprite.Texture.Size.X / TILING_X), (int)(sprite.Texture.Size.Y / TILING_Y));
        sprite.Origin = new Vector2f(sprite.Texture.Size.X / TILING_X / 2, sprite.Texture.Size.Y / TILING_Y / 2);
        sprite.Scale *= 2;
    }

    public override void Update(float deltaTime)
    {
        if (!active)
            return;

        animationTime += deltaTime * animationSpeed;

        // The frame index wraps into 0 to 7; at animationTime 3.4 it is frame 3, drawn from left =
        // 3 * frame width.
        int currentFrame = (int)(animationTime % TILING_X);

        // sprite sheet animation loop done
        if (animationTime > TILING_X)
        {
            active = false;
            animationTime = 0;

            OnFinished();
        }

        int left = currentFrame * sprite.TextureRect.Width;
        sprite.TextureRect = new IntRect(left, 0, sprite.TextureRect.Width, sprite.TextureRect.Height);
    }
}
