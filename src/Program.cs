/*
 * Entry point: it sets MODE before anything reads it, then initializes input, assets, the start
 * screen and the game against one fullscreen window, and runs the start screen loop. When the
 * start screen raises its ready event, the handler starts the game with the joined players.
 */
using System;
using SFML.Graphics;
using SFML.Window;

public static class Program
{
    private static void Main()
    {
        Environment.SetEnvironmentVariable("MODE", "PRODUCTION");

        Initialize();
        startscreen.ReadyEvent += StartGame;
        startscreen.Start();
    }

    private static void Initialize()
    {
        InitializeWindow();

        Manager.KeyboardManager.Instance.Initialize(window);
        Manager.AssetManager.Instance.Initialize();
        startscreen.Initialize();
        game.Initialize();
    }

    private static void InitializeWindow()
    {
        window.SetFramerateLimit(60);
        window.SetVerticalSyncEnabled(true);
        window.Closed += Close;
    }

    private static void Close(Object sender, EventArgs e)
    {
        window.Close();
    }

    private static void StartGame(Object sender, StartscreenEventArgs e)
    {
        game.Start(e.Players);
    }

    /// <summary>
    /// Static initializers run in textual order, so the window exists before the game and the start
    /// screen receive it.
    /// </summary>
    private static RenderWindow window = new RenderWindow(new VideoMode(VideoMode.DesktopMode.Width, VideoMode.DesktopMode.Height), "Rocket Ruckus", Styles.Fullscreen);

    private static Game game = new Game(window);
    private static Startscreen startscreen = new Startscreen(window);
}
