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

public static class SymbolExtension
{
    /// <summary>
    /// The symbol that beats this one: Rock gives Paper; None gives None.
    /// </summary>
    public static Symbol.SymbolType GetBenefit(this Symbol.SymbolType symbol)
    {
        return symbol == Symbol.SymbolType.None ? symbol : (Symbol.SymbolType)((int)symbol % 3 + 1);
    }

    /// <summary>
    /// The symbol that this one beats: Rock gives Scissors; None gives None.
    /// </summary>
    public static Symbol.SymbolType GetDisadvantage(this Symbol.SymbolType symbol)
    {
        return symbol == Symbol.SymbolType.None ? symbol : (Symbol.SymbolType)(((int)symbol + 1) % 3 + 1);
    }
}
