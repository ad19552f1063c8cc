using System;
using System.Collections.Generic;

/// <summary>
/// Hands the players who joined on the title screen on to the match.
/// </summary>
public class StartscreenEventArgs : EventArgs
{
    public List<Player> Players { get; }

    public StartscreenEventArgs(List<Player> players)
    {
        Players = players;
    }
}
