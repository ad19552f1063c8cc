/*
 * Spawns asteroids from a fixed point at random intervals and owns them. Each Update may create
 * one new asteroid aimed roughly toward the world origin, then updates every asteroid the emitter
 * has made, and Draw draws them all.
 */
using System.Collections.Generic;
using SFML.System;
using SFML.Graphics;
using SFML.Audio;

using Manager;

public class AsteroidEmitter : GameObject
{
	private AssetManager assetManager;

	public override Vector2f Position { get; set; }
	public override float Rotation { get; set; }
	public override Vector2f Scale { get; set; }
    public override bool active { get; set; }
    public override Shape collider { get; set; }

	public List<Asteroid> asteroids;

	private float emitterTime = 0;
    private float spawnRate = 5;

    private const int MAX_SPAWN_RATE = 10;
    private const int MIN_SPAWN_RATE = 5;

    public AsteroidEmitter()
	{
		this.assetManager = AssetManager.Instance;
		this.asteroids = new List<Asteroid>();
	}
	public override void Draw(RenderWindow window)
	{
		foreach (Asteroid asteroid in asteroids)
		{
			asteroid.Draw(window);
		}
	}

	public override void Initialize()
	{
		Position = new Vector2f(250, 250);
    }

    public void Initialize(Vector2f position)
    {
        Initialize();
		Position = position;
        // Starting the timer at the spawn interval makes the first Update spawn an asteroid at
        // once.
        emitterTime = spawnRate;
    }

    public override void Update(float deltaTime)
	{
        emitterTime += deltaTime;

        if (emitterTime >= spawnRate)
		{
            // The next interval, in seconds, is drawn from the range set by MIN_SPAWN_RATE and
            // MAX_SPAWN_RATE before the timer resets.
            spawnRate = GameUtils.random.Next(MIN_SPAWN_RATE, MAX_SPAWN_RATE);
            Asteroid asteroid = new Asteroid();

            // Unit vector from the emitter toward the world origin. The two rotations give the
            // edges of a cone 45 degrees to either side of it, and the random blend picks a
            // heading between them.
            Vector2f direction = -Position / VectorUtils.Magnitude(Position);
			Vector2f directionL = VectorUtils.RotateVector(direction, VectorUtils.ToRadians(45));
			Vector2f directionR = VectorUtils.RotateVector(direction, VectorUtils.ToRadians(-45));
			Vector2f directionRandom = VectorUtils.Lerp(directionL, directionR, (float)GameUtils.random.NextDouble());

			asteroid.Initialize(Position, directionRandom, ref asteroids);
			
			asteroids.Add(asteroid);
			
			emitterTime = 0;
        }

        foreach (Asteroid asteroid in asteroids)
		{
            asteroid.Update(deltaTime);
        }
    }
}
