using System;

/// <summary>
/// A player's fight statistics as the server keeps them: rank, wins and defeats, and how often
/// each symbol was played.
/// </summary>
[Serializable]
public class StatS
{
    public int Rank;
    public int Victory;
    public int Defeat;
    public int Rock;
    public int Paper;
    public int Scissors;
}
