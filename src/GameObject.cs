/*
 * Base contract for scene objects: a pose, an active flag and a collider shape, with Initialize,
 * Update and Draw called by their owners.
 */
using SFML.System;
using SFML.Graphics;


public abstract class GameObject
{
	public abstract Vector2f Position { get; set; }
	public abstract float Rotation { get; set; }
	public abstract Vector2f Scale { get; set; }
	public abstract void Initialize();
	public abstract void Update(float deltaTime);
	public abstract void Draw(RenderWindow window);
    public abstract bool active { get; set; }
	public abstract Shape collider { get; set; }
}
