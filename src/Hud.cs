using System;
using System.Collections.Generic;
using SFML.Graphics;
using SFML.System;

/// <summary>
/// Drawn in window coordinates over every view: each player's stats in its part of the window, a
/// flash on the part of a ship that is hit, lines between the parts, and the countdown while the
/// ships are held at the start.
/// </summary>
public class Hud
{
    public const float COUNTDOWN_TIME = 3;
    public const float LINE_THICKNESS = 4;

    private List<Player> players;

    public Text countdown;
    public float countdownTime;

    public List<Text> playerInfos = new List<Text>();
    private List<RectangleShape> indicators = new List<RectangleShape>();
    /// <summary>
    /// Milliseconds that each player's indicator still shows.
    /// </summary>
    public List<float> indicatorTimes = new List<float>();
    private List<RectangleShape> seperationLines = new List<RectangleShape>();

    /// <summary>
    /// Keeps the list itself, which Game fills when the match starts; reads no asset, since Game
    /// is made before AssetManager.Initialize runs.
    /// </summary>
    public Hud(List<Player> players)
    {
        this.players = players;
        countdown = new Text();
    }

    public void Initialize(RenderWindow window)
    {
        countdown.DisplayedString = COUNTDOWN_TIME.ToString();
        countdown.AddHeadlineStyling();
        countdown.Position = new Vector2f(window.Size.X / 2, window.Size.Y / 2);
    }

    public void InitializePlayerInfos(RenderWindow window)
    {
        for (int i = 0; i < players.Count; i++)
        {
            FloatRect part = GetPart(window, i);
            Text info = new Text();
            info.DisplayedString = GetPlayerInfo(players[i]);
            info.AddHeadline2Styling();
            // The styling puts the origin at the text's centre, so this puts its corner at the part's.
            info.Position = new Vector2f(part.Left + 10, part.Top + 10) + info.Origin;
            playerInfos.Add(info);
        }
    }

    public void InitializePlayerEvents()
    {
        players.ForEach(player => player.HitEvent += OnPlayerHit);
    }

    public void InitializeIndicators(RenderWindow window)
    {
        for (int i = 0; i < players.Count; i++)
        {
            FloatRect part = GetPart(window, i);
            RectangleShape indicator = new RectangleShape();
            indicator.Position = new Vector2f(part.Left, part.Top);
            indicator.Size = new Vector2f(part.Width, part.Height);
            indicator.FillColor = new Color(Color.Red) { A = GameUtils.PLAYER_INDICATOR_OPACITY };
            indicators.Add(indicator);
            indicatorTimes.Add(0);
        }
    }

    public void InitializeSeperationLines(RenderWindow window)
    {
        if (players.Count > 1)
            AddSeperationLine(new Vector2f((window.Size.X - LINE_THICKNESS) / 2, 0), new Vector2f(LINE_THICKNESS, window.Size.Y));
        if (players.Count > 2)
            AddSeperationLine(new Vector2f(0, (window.Size.Y - LINE_THICKNESS) / 2), new Vector2f(window.Size.X, LINE_THICKNESS));
    }

    private void AddSeperationLine(Vector2f position, Vector2f size)
    {
        RectangleShape line = new RectangleShape();
        line.Position = position;
        line.Size = size;
        seperationLines.Add(line);
    }

    public void StartCountdown()
    {
        countdownTime = COUNTDOWN_TIME;
    }

    private void OnPlayerHit(object sender)
    {
        indicatorTimes[players.IndexOf((Player)sender)] = GameUtils.PLAYER_INDICATOR_TIME;
    }

    /// <summary>
    /// The split of Game.InitializeViews: the whole window for one player, halves side by side for
    /// two, quarters for three or four.
    /// </summary>
    private FloatRect GetPart(RenderWindow window, int i)
    {
        float width = window.Size.X;
        float height = window.Size.Y;

        if (players.Count == 1)
            return new FloatRect(0, 0, width, height);
        if (players.Count == 2)
            return new FloatRect(i * width / 2, 0, width / 2, height);
        return new FloatRect(i % 2 * width / 2, i / 2 * height / 2, width / 2, height / 2);
    }

    private static string GetPlayerInfo(Player player)
    {
        return player.name + "\nLevel " + (player.level.level + 1)
            + $"\nHealth {player.health:0}/{player.level.maxHealth}"
            + $"\nFuel {player.fuel:0}/{player.level.maxFuel}"
            + $"\nAmmunition {MathF.Floor(player.ammunition)}/{player.level.maxAmmunition}"
            + $"\nCredits {MathF.Floor(player.credits)}";
    }

    public void Update(float deltaTime)
    {
        countdownTime -= deltaTime;
        countdown.DisplayedString = MathF.Ceiling(countdownTime).ToString();

        for (int i = 0; i < players.Count; i++)
        {
            indicatorTimes[i] -= deltaTime * 1000;
            playerInfos[i].DisplayedString = GetPlayerInfo(players[i]);
        }
    }

    public void Draw(RenderWindow window)
    {
        seperationLines.ForEach(line => window.Draw(line));

        for (int i = 0; i < indicators.Count; i++)
        {
            if (indicatorTimes[i] > 0)
                window.Draw(indicators[i]);
        }

        playerInfos.ForEach(info => window.Draw(info));

        if (countdownTime > 0)
            window.Draw(countdown);
    }
}
