using System;

/// <summary>
/// A symbol held in a bot's behaviour tree variables.
/// </summary>
[Serializable]
public class IASymbol
{
    public Symbol.SymbolType symbol = Symbol.SymbolType.None;

    public IASymbol()
    {
    }

    public IASymbol(Symbol.SymbolType symbol)
    {
        this.symbol = symbol;
    }
}
