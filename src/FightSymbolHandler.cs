/// <summary>
/// Handler of the end of a symbol fight.
/// </summary>
public delegate void FightSymbolHandler(SymbolFight fight);
