/// <summary>
/// A side of a fight; the value is the fighter's index in FighterManager.Fighters.
/// </summary>
public enum Player
{
    Player1,
    Player2
}
