/// <summary>
/// The three fighting symbols; None means no symbol chosen. Handicaps count on Rock, Paper and
/// Scissors being 1 to 3.
/// </summary>
public class Symbol
{
    public enum SymbolType
    {
        None,
        Rock,
        Paper,
        Scissors
    }
}
