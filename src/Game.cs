/*
 * Runs a split-screen match for one to four players. It owns the players, planets, asteroid
 * emitters, one camera view per player and the HUD, and drives a blocking loop of events, update
 * and draw until the window closes. Initialize must run before Start, because spawning places
 * ships relative to the first planet. Each frame updates objects, eases the cameras toward their
 * players and handles Escape and R. It then resolves collisions between ships, lasers, asteroids
 * and planets, covering gravity, damage, landing and mining. Finally it draws each player's view
 * and then the HUD over the whole window. Views and players are paired by index.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using SFML.Audio;
using SFML.Graphics;
using SFML.Window;
using SFML.System;

public class Game
{
    private RenderWindow window;
    private List<Player> players;
    private Hud hud;
    // Cameras
    private List<View> views;

    private List<Planet> planets;
    private List<AsteroidEmitter> asteroidEmitters;
    private float gameTime = 0;
    // Counts the spawns, so that only the latest one's countdown frees the ships.
    private int spawnCount = 0;

    /// <summary>
    /// Scaled by two and centered on its own middle; its position is never set, so it stays
    /// centered on the world origin.
    /// </summary>
    private Sprite background;


    public Game(RenderWindow window)
	{

        this.window = window;
        this.players = new List<Player>();
        this.hud = new Hud(this.players);
        this.views = new List<View>();
        this.planets = new List<Planet>();
        this.asteroidEmitters = new List<AsteroidEmitter>();

        background = new Sprite();
    }

    public void Start(List<Player> players)
    {
        // Adds into the existing list, because the HUD was constructed with this same list object.
        players.ForEach(player => this.players.Add(player));

        // The views depend on players.Count, so they are built after the copy.
        InitializeViews();
        window.Resized += Resize;


        hud.InitializePlayerInfos(this.window);
        hud.InitializePlayerEvents();
        hud.InitializeIndicators(this.window);
        hud.InitializeSeperationLines(this.window);

        Manager.AssetManager.Instance.Music["game"].Play();

        SpawnPlayers();
        hud.StartCountdown();
        // Blocks until the window closes.
        StartGameLoop();
    }

    /// <summary>
    /// Planets and asteroids keep their state; only the ships are reset, respawned and held for a
    /// new countdown.
    /// </summary>
    private void Restart()
    {
        players.ForEach(player => player.Reset());
        SpawnPlayers();
        hud.StartCountdown();
    }
    private void StartGameLoop()
    {
        Clock clock = new Clock();

        while(window.IsOpen)
        {
            // Restart returns the time since the previous frame, so deltaTime is the real frame
            // length in seconds.
            float deltaTime = clock.Restart().AsSeconds();
            HandleEvents();
            Update(deltaTime); 
            Draw();
        }
    }

    public void Initialize()
    {

        hud.Initialize(this.window);

        InitializePlanets();
        InitializeAsteroidEmitters();
        InitializeBackground();
    }

    private void InitializeBackground()
    {
        background.Texture = Manager.AssetManager.Instance.Textures["background"];
        background.Origin = new Vector2f(background.Texture.Size.X / 2, background.Texture.Size.Y / 2);
        background.Scale *= 2;
    }

    private void SpawnPlayers()
	{
        for (int i = 0; i < players.Count; i++)
		{
            // Spawn radius is the first planet's collider radius plus half a ship's height.
            float distance = ((CircleShape)planets[0].collider).Radius + ((RectangleShape)players[i].collider).Size.Y / 2;
            // Ships sit at twice that distance from the world origin, 90 degrees apart. With
            // radius 100 and ship height 40, distance is 120 and ship 0 starts at (0,-240).
            Vector2f spawnPosition = VectorUtils.RotateVector(new Vector2f(0, -distance * 2), VectorUtils.ToRadians(90) * i);
            players[i].Position = spawnPosition;
            // Facing follows the same 90-degree spacing as the spawn points.
            players[i].Rotation = 90 * i;
            players[i].canMove = false;
        }

        // Movement is re-enabled after three seconds on a pool thread that busy-waits, so one core
        // stays busy until then; after a restart, only the new spawn's task re-enables it.
        int spawn = ++spawnCount;
        Task.Run(() =>
		{
            Clock clock = new Clock();
            while(clock.ElapsedTime.AsSeconds() < Hud.COUNTDOWN_TIME)
                continue;

            if (spawn == spawnCount)
                foreach (Player player in players)
                    player.canMove = true;
		});
	}

    private void InitializeAsteroidEmitters()
    {
        AsteroidEmitter emitter = new AsteroidEmitter();
        emitter.Initialize(GameUtils.ASTEROID_EMITTER_POSITIONS[0]);
        asteroidEmitters.Add(emitter);

        AsteroidEmitter emitter2 = new AsteroidEmitter();
        emitter2.Initialize(GameUtils.ASTEROID_EMITTER_POSITIONS[1]);
        asteroidEmitters.Add(emitter2);

        AsteroidEmitter emitter3 = new AsteroidEmitter();
        emitter3.Initialize(GameUtils.ASTEROID_EMITTER_POSITIONS[2]);
        asteroidEmitters.Add(emitter3);

        AsteroidEmitter emitter4 = new AsteroidEmitter();
        emitter4.Initialize(GameUtils.ASTEROID_EMITTER_POSITIONS[3]);
        asteroidEmitters.Add(emitter4);
    }

    private void InitializePlanets()
    {
        Planet planet = new Earth();
        planet.Initialize(GameUtils.PLANET_POSITIONS[0]);
        planets.Add(planet);

        Planet planet2 = new Star();
        planet2.Initialize(GameUtils.PLANET_POSITIONS[1]);
        planets.Add(planet2);

        Planet planet3 = new BlackHole();
        planet3.Initialize(GameUtils.PLANET_POSITIONS[2]);
        planets.Add(planet3);

        Planet planet4 = new Dry();
        planet4.Initialize(GameUtils.PLANET_POSITIONS[3]);
        planets.Add(planet4);

        Planet planet5 = new Ice();
        planet5.Initialize(GameUtils.PLANET_POSITIONS[4]);
        planets.Add(planet5);

        Planet planet6 = new GasGiantRings();
        planet6.Initialize(GameUtils.PLANET_POSITIONS[5]);
        planets.Add(planet6);

        Planet planet7 = new GasGiant();
        planet7.Initialize(GameUtils.PLANET_POSITIONS[6]);
        planets.Add(planet7);

        Planet planet8 = new Islands();
        planet8.Initialize(GameUtils.PLANET_POSITIONS[7]);
        planets.Add(planet8);

        Planet planet9 = new Lava();
        planet9.Initialize(GameUtils.PLANET_POSITIONS[8]);
        planets.Add(planet9);

        Planet planet10 = new NoAtmosphere();
        planet10.Initialize(GameUtils.PLANET_POSITIONS[9]);
        planets.Add(planet10);


    }

    private void InitializeViews()
    {
        // Viewports are fractions of the window, and each view's size equals the pixel area it
        // covers, so one world unit maps to one pixel. Three players leave the bottom-right
        // quarter empty, and any other count creates no views.
        int count = players.Count;

        Vector2f fullSize = new Vector2f(window.Size.X, window.Size.Y);
        // Integer division of the unsigned size: a 1921-pixel width gives 960.
        Vector2f halfSize = new Vector2f(window.Size.X / 2, window.Size.Y);
        Vector2f quarterSize = new Vector2f(window.Size.X / 2, window.Size.Y / 2);


        switch (count)
		{
            case 1:
                AddView(new FloatRect(0, 0, 1, 1), fullSize);
                break;
            case 2:
                AddView(new FloatRect(0, 0, 0.5f, 1), halfSize);
                AddView(new FloatRect(0.5f, 0, 0.5f, 1), halfSize);
                break;
            case 3:
                AddView(new FloatRect(0, 0, 0.5f, 0.5f), quarterSize);
                AddView(new FloatRect(0.5f, 0, 0.5f, 0.5f), quarterSize);
                AddView(new FloatRect(0, 0.5f, 0.5f, 0.5f), quarterSize);
                break;
            case 4:
                AddView(new FloatRect(0, 0, 0.5f, 0.5f), quarterSize);
                AddView(new FloatRect(0.5f, 0, 0.5f, 0.5f), quarterSize);
                AddView(new FloatRect(0, 0.5f, 0.5f, 0.5f), quarterSize);
                AddView(new FloatRect(0.5f, 0.5f, 0.5f, 0.5f), quarterSize);
                break;
        }
    }

    private void AddView(FloatRect viewport, Vector2f size)
    {
        View view = new View();
        view.Viewport = viewport;
        view.Size = size;
        views.Add(view);
    }

	private void Resize(object sender, SizeEventArgs e)
	{
        // Keeps each view's size equal to its pixel area after a resize, using the same layouts as
        // InitializeViews; the viewport fractions need no change.
        switch (views.Count)
		{
            case 1:
                views[0].Size = new Vector2f(e.Width, e.Height);
                break;
            case 2:
                views[0].Size = new Vector2f(e.Width / 2, e.Height);
                views[1].Size = new Vector2f(e.Width / 2, e.Height);
                break;
            case 3:
                views[0].Size = new Vector2f(e.Width / 2, e.Height / 2);
                views[1].Size = new Vector2f(e.Width / 2, e.Height / 2);
                views[2].Size = new Vector2f(e.Width / 2, e.Height / 2);
			    break;
            case 4:
                views[0].Size = new Vector2f(e.Width / 2, e.Height / 2);
                views[1].Size = new Vector2f(e.Width / 2, e.Height / 2);
                views[2].Size = new Vector2f(e.Width / 2, e.Height / 2);
                views[3].Size = new Vector2f(e.Width / 2, e.Height / 2);
			    break;
        }
	}

    private void Draw()
    {

        window.Clear();

        for (int i = 0; i < views.Count; i++)
        {
            // We only draw the whole environment in the view
            // for the current player, then show every other player
            // and then all the special environmental stuff
            // like planets, asteroids etc.

            window.SetView(views[i]);

            window.Draw(background);

            // players[i] relies on the views and players being created in the same order and
            // count.
            players[i].Draw(window);

            // Draw indicators for other players 
            foreach (Player otherPlayer in players)
			{
                if (players[i] == otherPlayer)
                    continue;

                otherPlayer.Draw(window);
                window.Draw(otherPlayer.nameTag);

				// An arrow is shown only when the other ship is outside this view and both ships
				// are active.
				if (!GameUtils.InView(otherPlayer, views[i]) && otherPlayer.active && players[i].active)
					DrawIndicatorArrows(otherPlayer, i);
            }

            // Draw planets
            foreach (Planet planet in planets)
                planet.Draw(window);
            // Draw asteroids
            foreach (AsteroidEmitter asteroidEmitter in asteroidEmitters)
                asteroidEmitter.Draw(window);

        }

        // The HUD is drawn in window coordinates over all the split views.
        window.SetView(window.DefaultView);
        hud.Draw(window);
        window.Display();
    }

	private void DrawIndicatorArrows(Player otherPlayer, int i)
	{
        Vector2f playerToOtherPlayer = otherPlayer.Position - players[i].Position;

        // Angle to the other ship in degrees, from -180 to 180, with positive Y pointing down in
        // SFML screen coordinates, so negative angles point up.
        float angle = MathF.Atan2(playerToOtherPlayer.Y, playerToOtherPlayer.X) * 180 / MathF.PI;
        
        // Will return the point where the line intersects the right or left side of the view

        Vector2f intersectPoint = angle > 90 || angle < -90 ? // Left or right
            GameUtils.GetIntersectFromLines((players[i].Position, playerToOtherPlayer), (views[i].Center - views[i].Size / 2, new Vector2f(0, 1))) : // Left
            GameUtils.GetIntersectFromLines((players[i].Position, playerToOtherPlayer), (views[i].Center + views[i].Size / 2, new Vector2f(0, -1))); // Right        
                                                                                                                                                  
        // Draw an arrow at the intersect point

        Sprite arrow = new Sprite();
        // Each GetIntersectFromLines call pairs the ship-to-target line with a view edge given as
        // a corner and a direction. For angles beyond ±90 degrees it uses the left edge through
        // the top-left corner, otherwise the right edge through the bottom-right corner. The
        // second arrow uses the top edge for negative angles, otherwise the bottom edge.
        arrow.Texture = Manager.AssetManager.Instance.Textures["arrow"];
        // The origin sits at the bottom middle of the texture, so the arrow pivots on the edge
        // point.
        arrow.Origin = new Vector2f(arrow.Texture.Size.X / 2, arrow.Texture.Size.Y);
        arrow.Position = intersectPoint;
        arrow.Rotation = angle;
        arrow.Scale *= 2;
        window.Draw(arrow);

        Vector2f verticalIntersectionPoint = angle < 0 ? 
            GameUtils.GetIntersectFromLines((players[i].Position, playerToOtherPlayer), (views[i].Center - views[i].Size / 2, new Vector2f(1, 0))) : // Up
            GameUtils.GetIntersectFromLines((players[i].Position, playerToOtherPlayer), (views[i].Center + views[i].Size / 2, new Vector2f(-1, 0))); // Down


        // The same sprite is reused for the top or bottom arrow, keeping its rotation.
        arrow.Position = verticalIntersectionPoint;
        window.Draw(arrow);
	}

    private void Update(float deltaTime)
	{
        gameTime += deltaTime;
        UpdateGameObjects(deltaTime);
        UpdateViews(deltaTime);

        // Key queries come before KeyboardManager.Update further down, which runs once after all
        // of this frame's queries.
        if(Manager.KeyboardManager.Instance.GetKeyDown(Keyboard.Key.Escape))
		{
            window.Close();
		}

        if (Manager.KeyboardManager.Instance.GetKeyDown(Keyboard.Key.R))
		{
            Restart();
		}

        // Collisions run after the objects have moved, so they test this frame's positions.
        DetectCollisions(deltaTime);

        Manager.KeyboardManager.Instance.Update(deltaTime);

        hud.Update(deltaTime);

    }

	private void DetectCollisions(float deltaTime)
	{
        // Players go first, so their pass may destroy asteroids before the planets check theirs.
        DetectPlayerCollisions(deltaTime);
        DetectPlanetCollisions(deltaTime);
	}

    private void DetectPlanetCollisions(float deltaTime)
	{
        foreach (Planet planet in planets)
        {
            if (!planet.active)
                continue;

            DetectPlanetAsteroidCollision(planet);
        }
	}

	private void DetectPlanetAsteroidCollision(Planet planet)
	{
        foreach (AsteroidEmitter asteroidEmitter in asteroidEmitters)
        {
            // Backward scan that stops once the first asteroid touching this planet is destroyed,
            // so each emitter loses at most one asteroid per planet per frame.
            for (int i = asteroidEmitter.asteroids.Count - 1; i >= 0; i--)
			{
                if (GameUtils.IsColliding(asteroidEmitter.asteroids[i], planet))
				{
                    asteroidEmitter.asteroids[i].Destroy();
                    break;
				}
			}
        }
    }

    private void DetectPlayerCollisions(float deltaTime)
    {
        foreach (Player player in players)
        {
            DetectPlayerLaserCollisions(player);
            DetectPlayerAsteroidCollisions(player);

            // Cleared only when button 3 is released; MinePlanet sets it later in the same pass.
            if (!Joystick.IsButtonPressed(player.controllerID, 3))
                player.mining = false;

            DetectPlayerPlanetCollisions(player, deltaTime);
        }
    }

	private void DetectPlayerPlanetCollisions(Player player, float deltaTime)
	{
        foreach (Planet planet in planets)
        {
            if (!planet.active)
                continue;

            // Gravity and star or black-hole damage apply only inside the planet's gravity circle.
            if (GameUtils.CircleRectangleCollision(planet.gravityCollider, (RectangleShape)player.collider))
            {
                Vector2f direction = planet.Position - player.Position;
                float distance = VectorUtils.Magnitude(direction);

                // This is an exact type match, so subclasses of Star or BlackHole take no part in
                // this damage.
                if (planet.GetType() == typeof(Star) || planet.GetType() == typeof(BlackHole))
                    ApplyDamage(player, planet, direction, distance, deltaTime);


                if (GameUtils.IsColliding(planet, player))
                {
                    // A landing faster than 5 along either axis, in either direction, hurts.
                    if (MathF.Abs(player.velocity.X) > GameUtils.MAX_SPEED_COLLISION || MathF.Abs(player.velocity.Y) > GameUtils.MAX_SPEED_COLLISION)
                        player.Hit(100);
                    
                    // Touching the surface stops the ship, and gravity is skipped in that case.
                    player.velocity = new Vector2f(0, 0);
                    
                    if (planet.minable && Joystick.IsButtonPressed(player.controllerID, 3))
                        MinePlanet(player, planet, deltaTime);

                } else
                {
                    ApplyGravity(player, planet, direction, distance, deltaTime);
                }
            }


            // Runs backward so RemoveAt leaves unvisited indices valid; at most one laser per
            // planet per frame is consumed.
            for (int i = player.lasers.Count - 1; i >= 0; i--)
            {
                if (GameUtils.IsColliding(player.lasers[i], planet))
                {
                    planet.Hit(player.lasers[i].damage);
                    player.lasers.RemoveAt(i);
                    break;
                }
            }
        }
    }


	private void DetectPlayerAsteroidCollisions(Player player)
	{
        foreach (AsteroidEmitter asteroidEmitter in asteroidEmitters)
        {
            for (int i = asteroidEmitter.asteroids.Count - 1; i >= 0; i--)
            {
                if (GameUtils.IsColliding(asteroidEmitter.asteroids[i], player))
                {
                    // A hit damages the ship, destroys the asteroid and ends the scan of this
                    // emitter.
                    player.Hit(GameUtils.ASTEROID_DAMAGE);
                    asteroidEmitter.asteroids[i].Destroy();
                    break;
                }
                else if (GameUtils.CircleRectangleCollision(asteroidEmitter.asteroids[i].soundCollider, (RectangleShape)player.collider)
                    && asteroidEmitter.asteroids[i].sound.Status != SoundStatus.Playing)
				{
                    // An asteroid whose hearing circle overlaps the ship plays its sound if it is
                    // silent. This also ends the scan, so one emitter triggers at most one
                    // asteroid per player per frame.
                    asteroidEmitter.asteroids[i].sound.Play();

                    break;
                }
            }
        }
    }


    private void DetectPlayerLaserCollisions(Player player)
	{
        for (int i = player.lasers.Count - 1; i >= 0; i--)
        {
            foreach (Player otherPlayer in players)
            {
                // The shooter check keeps a laser from hitting its own ship.
                if (GameUtils.IsColliding(player.lasers[i], otherPlayer) && player.lasers[i].shooter != otherPlayer)
                {
                    otherPlayer.Hit(player.lasers[i].damage);
                    player.lasers.RemoveAt(i);
                    // After RemoveAt, index i no longer names this laser, so the jump moves
                    // straight on to the next one. A laser therefore hits a ship before any
                    // asteroid.
                    goto Skip;
                }
            }

            foreach (AsteroidEmitter asteroidEmitter in asteroidEmitters)
            {
                for (int j = asteroidEmitter.asteroids.Count - 1; j >= 0; j--)
                {
                    if (GameUtils.IsColliding(player.lasers[i], asteroidEmitter.asteroids[j]))
                    {
                        asteroidEmitter.asteroids[j].Destroy();
                        player.lasers.RemoveAt(i);
                        goto Skip;
                    }
                }
            }
            Skip:
            continue;
        }
    }

	private void UpdateViews(float deltaTime)
	{
        for (int i = 0; i < views.Count; i++)
        {
            // Eases the camera toward its ship: at 60 frames per second the factor is about 0.083,
            // covering roughly 8% of the gap each frame.
            views[i].Center = VectorUtils.Lerp(views[i].Center, players[i].Position, deltaTime * 5);
        }
    }

    private void UpdateGameObjects(float deltaTime)
    {
        foreach (Player player in players)
            player.Update(deltaTime);
        foreach (Planet planet in planets)
            planet.Update(deltaTime);
        foreach (AsteroidEmitter asteroidEmitter in asteroidEmitters)
            asteroidEmitter.Update(deltaTime);
    }


    private void MinePlanet(Player player, Planet planet, float deltaTime)
	{
        if (!planet.minable)
            return;

        player.mining = true;

        // Per-frame yield: 0.016 s with miningPower 10 gives 0.16, which is taken from the planet
        // and added to each resource below.
        float miningAmount = deltaTime * planet.miningPower;

        planet.Hit(miningAmount);


        // Starts the mining sound only if it is not already playing. Below, fuel and health grow
        // only when the sum stays at or under the level maximum, ammunition while the sum stays
        // under the maximum plus 0.5, and credits without limit.
        if(Manager.AssetManager.Instance.Sounds["mining"].Status != SoundStatus.Playing)
			Manager.AssetManager.Instance.Sounds["mining"].Play();

		// Fuel
		if (player.fuel + miningAmount <= player.level.maxFuel)
            player.fuel += miningAmount;
        // Health
        if (player.health + miningAmount <= player.level.maxHealth)
            player.health += miningAmount;
        // Ammunition
        if (player.ammunition + miningAmount < player.level.maxAmmunition + 0.5)
            player.ammunition += miningAmount;


        // Credits
        player.credits += miningAmount;
    }

	private void ApplyDamage(Player player, Planet planet, Vector2f direction, float distance, float deltaTime)
	{
        float gravityMultiplier = GameUtils.CalculateGravityMultiplier(planet, distance);
        // The cast to ushort truncates: a per-frame value of 2.7 deals 2, and anything below 1
        // deals nothing.
        player.Hit((ushort)(gravityMultiplier * deltaTime * GameUtils.PLANET_DAMAGE));
	}

    private void ApplyGravity(Player player, Planet planet, Vector2f direction, float distance, float deltaTime)
    {
        Vector2f gravityDirection = direction / distance;
        float gravityMultiplier = GameUtils.CalculateGravityMultiplier(planet, distance);
        // direction / distance is a unit vector toward the planet; velocity gains gravity times
        // the distance multiplier per second.
        player.velocity += gravityDirection * deltaTime * (planet.gravity * gravityMultiplier);
    }

    private void HandleEvents()
    {
        // DispatchEvents fires Resized, which calls Resize; Joystick.Update refreshes the button
        // states read during collisions.
        window.DispatchEvents();
        Joystick.Update();
    }
}
