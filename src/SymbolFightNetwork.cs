using System;

/// <summary>
/// A SymbolFight as sent to the opponent: its enums mirror SymbolFight's, plus how well and in
/// which category the player reacted.
/// </summary>
[Serializable]
public class SymbolFightNetwork
{
    public enum FightType
    {
        Benefit,
        Disadvantage,
        Draw
    }

    public enum ActionType
    {
        Attack,
        Defend,
        Inaction
    }

    public int fightIndex;
    public bool fightSuccess;
    public FightType fightType;
    public UserJinRai jinrai;
    public bool jinRaiSuccess;
    public ActionType reactType;
    public Symbol.SymbolType firstPlayerSymbol;
    public Symbol.SymbolType secondPlayerSymbol;
    public float damageFactor;
    public float successReact;
    public int categoryReact;
}
