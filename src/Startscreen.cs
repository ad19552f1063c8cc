/*
 * Runs the title screen, which draws a background, a decorative planet, and the title and help
 * texts. Gamepads join by pressing button 0, and once at least two joined players hold button 1
 * long enough, the players are handed on through ReadyEvent. Initialize must run before Start,
 * because it loads textures and fonts and hooks window resizing. Start either loops frame by frame
 * (events, update, draw) until the screen turns inactive or the window closes, or, in DEV mode,
 * joins every connected gamepad at once and raises the event without drawing anything.
 */
using System.Collections.Generic;
using SFML.Graphics;
using SFML.System;
using SFML.Window;

public class Startscreen
{
    public delegate void ReadyEventHandler(object sender, StartscreenEventArgs e);
    public event ReadyEventHandler ReadyEvent;
    protected virtual void OnReady(StartscreenEventArgs e)
    {
        if(ReadyEvent != null )
        {
            ReadyEvent(this, e);
        }
    }

    private RenderWindow window;

    private View view;

    private List<Player> players;

    private float timer;

    private Text headline;
    private Text info;
    private Text impressum;

    private bool active;

    private Planet gasGiantRings;
    private Sprite background;

    public Startscreen(RenderWindow window)
    {
        this.window = window;
        view = new View();
        players = new List<Player>(GameUtils.MAX_PLAYERS);
        headline = new Text();
        info = new Text();
        impressum = new Text();
        active = true;

        gasGiantRings = new GasGiantRings();

        background = new Sprite();
    }

    public void Initialize()
    {
        window.Resized += Resize;

        InitializeView();
        InitializeHeadline();
        InitializeInfo();
        InitializeImpressum();

        InitializeBackground();

        // The headline stays at its default position with its origin at its own center, so this
        // centers the camera on the title.
        view.Center = headline.Position;

        gasGiantRings.Initialize(new Vector2f(100,-100));
    }

    private void InitializeBackground()
    {
        background.Texture = Manager.AssetManager.Instance.Textures["background"];
        // Putting the origin at the texture center (integer halves of its size) centers the sprite
        // on the same point as the title, both before and after the doubling scale.
        background.Origin = new Vector2f(background.Texture.Size.X / 2, background.Texture.Size.Y / 2);
        background.Scale *= 2;
    }

    private void InitializeImpressum()
    {
        impressum.DisplayedString = "Example College - MultiMediaTechnology\nMultiMediaProject 1 - Rocket Ruckus\nAlex Example";

        impressum.AddHeadline2Styling();

        // This places the text half a headline width right of center and two headline heights
        // down; info uses the mirrored x on the left.
        impressum.Position = new Vector2f(headline.GetGlobalBounds().Width / 2.0F, impressum.GetGlobalBounds().Height / 2 + headline.GetGlobalBounds().Height * 2);
    }

    private void InitializeView()
    {
        view.Size = new Vector2f(VideoMode.DesktopMode.Width, VideoMode.DesktopMode.Height);
    }

    private void InitializeInfo()
    {
        info.DisplayedString = "Press A: Join\nHold B: Start\nHold Y: Mine\nPress X: Upgrade\nLeft Joystick: Movement\nRight Joystick: Direction\nPress RB: Shoot\nPress LB: Boost";

        info.AddHeadline2Styling();

        info.Position = new Vector2f(-headline.GetGlobalBounds().Width / 2.0F, info.GetGlobalBounds().Height / 2 + headline.GetGlobalBounds().Height * 2);
    }

    private void InitializeHeadline()
    {
        headline.DisplayedString = "Rocket Ruckus";

        headline.AddHeadlineStyling();
    }

    public void Start()
    {
        if (System.Environment.GetEnvironmentVariable("MODE") == "DEV")
            StartStartscreenDev();
        else
            StartStartscreenLoop();
    }

    private void StartStartscreenLoop()
    {
        Manager.AssetManager.Instance.Music["startscreen"].Play();

        Clock clock = new Clock();

        while (active && window.IsOpen)
        {
            float deltaTime = clock.Restart().AsSeconds();
            HandleEvents();
            Update(deltaTime);
            Draw();
        }
    }

    private void StartStartscreenDev()
    {
        // No event loop has run yet, so joystick state is refreshed here before it is queried.
        Joystick.Update();

        for (uint i = 0; i < Joystick.Count; i++)
        {
            if (!Joystick.IsConnected(i)) continue;

            Player player = new Player();
            player.name = GameUtils.GetRandomPlayerName();
            player.Initialize(i);
            player.canMove = true;

            players.Add(player);
        }

        // Unlike the normal loop, this fires with any number of players, even none.
        OnReady(new StartscreenEventArgs(players));
    }

    private void Resize(object sender, SizeEventArgs e)
    {
        // Keeping the view the same size as the window keeps one world unit per pixel.
        view.Size = new Vector2f(e.Width, e.Height);
    }

    private void Draw()
    {
        window.Clear();
        window.SetView(view);

        window.Draw(background);

        players.ForEach(player =>
        {
            player.Draw(window);
            window.Draw(player.nameTag);
        });

        gasGiantRings.Draw(window);

        window.Draw(headline);
        window.Draw(info);
        window.Draw(impressum);

        window.Display();
    }

    private void Update(float deltaTime)
    {
        players.ForEach(player => player.Update(deltaTime));
        gasGiantRings.Update(deltaTime);

        // Escape closes the window, which also ends the loop through its IsOpen condition.
        if (Manager.KeyboardManager.Instance.GetKeyDown(Keyboard.Key.Escape)) window.Close();

        RegisterJoySticks();
        CheckPlayersReady(deltaTime);
    }

    private void RegisterJoySticks()
    {
        for (uint i = 0; i < Joystick.Count; i++)
        {
            if (!Joystick.IsConnected(i)) continue;
            if (!Joystick.IsButtonPressed(i, 0)) continue;
            // A controller that has already joined is skipped, so holding button 0 over many
            // frames adds its player only once.
            if (players.Find(player => player.controllerID == i) != null) continue;

            Player player = new Player();
            player.name = GameUtils.GetRandomPlayerName();
            player.Initialize(i);
            player.canMove = true;

            players.Add(player);
        }
    }

    private void CheckPlayersReady(float deltaTime)
    {
        // The shared timer only grows when every joined player holds B (button 1), by deltaTime a
        // frame in all; the last player in the list who is not holding it sets it back to 0.
        foreach (Player player in players)
        {
            if (Joystick.IsButtonPressed(player.controllerID, 1)) timer += deltaTime / players.Count;
            else timer = 0;
        }

        // This needs at least two players; with two players holding, the timer rises by deltaTime
        // per frame, so it takes about five seconds of joint holding. Clearing active first stops
        // this from firing twice; the handler runs inside this frame's Update, and the loop exits
        // only after it returns and one more Draw runs.
        if (timer > 5 && players.Count > 1 && active)
        {
            active = false;

            Manager.AssetManager.Instance.Music["startscreen"].Stop();
            OnReady(new StartscreenEventArgs(players));
        }
    }

    private void HandleEvents()
    {
        window.DispatchEvents();
        // Refreshes gamepad state after window events, so joining and the ready check in Update
        // see this frame's buttons.
        Joystick.Update();
    }
}
