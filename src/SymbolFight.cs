/*
 * Records one fight between two player symbols and its outcome. FightSymbol settles it as
 * rock-paper-scissors from the first player's side; React then scores the reaction the player
 * chose, sets damageFactor and raises EndFight. SetJinraiGlyph, called when a glyph ends, sets the
 * jinrai result and raises EndFight again. In debug mode, read from FightSystem, React always
 * reports success and SetJinraiGlyph always sets jinRaiSuccess.
 */
using UnityEngine;

[System.Serializable]
public class SymbolFight {

    public event FightSymbolHandler EndFight;


    public FightType fightType = FightType.Benefit;
    public ActionType reactType = ActionType.Attack;


    public Symbol.SymbolType firstPlayerSymbol;
    public Symbol.SymbolType secondPlayerSymbol;

    public UserJinRai jinrai;

    public int fightIndex;
    public bool fightSuccess = false;
    public bool jinRaiSuccess = false;
    public bool jinraiLearned = false;

    private bool _reacted = false;

    public float damageFactor;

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

    #region Getters

    private bool debug
    {
        get
        {
            return FightSystem.instance.debugMode;
        }
    }


    public bool Reacted
    {
        get
        {
            return _reacted;
        }
    }
    #endregion

    public SymbolFight()
    {
    }
    public SymbolFight(int index)
    {
        fightIndex = index;
        _reacted = false;
    }

    public SymbolFight Duplicate()
    {
        // MemberwiseClone makes a shallow copy: jinrai and the EndFight subscribers are shared
        // with the original.
        return (SymbolFight)base.MemberwiseClone();
    }
    public FightType FightSymbol(Symbol.SymbolType _firstPlayerSymbol, Symbol.SymbolType _secondPlayerSymbol)
    {
        firstPlayerSymbol = _firstPlayerSymbol;
        secondPlayerSymbol = _secondPlayerSymbol;
        // A first symbol outside the three cases, or an unmatched second one, leaves fightType as
        // it was. Example: Rock against Scissors gives Benefit, and Rock against Paper gives
        // Disadvantage.
        switch (_firstPlayerSymbol)
        {
            case Symbol.SymbolType.Rock:
                if (_secondPlayerSymbol == Symbol.SymbolType.Rock)
                    fightType = FightType.Draw;
                else if (_secondPlayerSymbol == Symbol.SymbolType.Paper)
                    fightType = FightType.Disadvantage;
                else if (_secondPlayerSymbol == Symbol.SymbolType.Scissors)
                    fightType = FightType.Benefit;
                break;
            case Symbol.SymbolType.Paper:
                if (_secondPlayerSymbol == Symbol.SymbolType.Paper)
                    fightType = FightType.Draw;
                else if (_secondPlayerSymbol == Symbol.SymbolType.Scissors)
                    fightType = FightType.Disadvantage;
                else if (_secondPlayerSymbol == Symbol.SymbolType.Rock)
                    fightType = FightType.Benefit;
                break;
            case Symbol.SymbolType.Scissors:
                if (_secondPlayerSymbol == Symbol.SymbolType.Scissors)
                    fightType = FightType.Draw;
                else if (_secondPlayerSymbol == Symbol.SymbolType.Rock)
                    fightType = FightType.Disadvantage;
                else if (_secondPlayerSymbol == Symbol.SymbolType.Paper)
                    fightType = FightType.Benefit;
                break;
        }

        // Set before any reaction; React clears it and recomputes it from the chosen action.
        jinRaiSuccess = (fightType == FightType.Benefit && jinrai != null) || (jinrai != null && debug);

        return fightType;
    }

    /// <summary>
    /// Get Symbol Fight with a jinrai in this fight
    /// </summary>
    /// <returns>The resulting fight type.</returns>
    /// <param name="_firstPlayerSymbol">_first player symbol.</param>
    /// <param name="_secondPlayerSymbol">_second player symbol.</param>
    public FightType FightSymbol(Symbol.SymbolType _firstPlayerSymbol, Symbol.SymbolType _secondPlayerSymbol, UserJinRai _jinRai)
    {
        jinrai = _jinRai;
        return FightSymbol(_firstPlayerSymbol, _secondPlayerSymbol);
    }


    /// <summary>
    /// React after a fight. This method set the state of the user
    /// </summary>
    /// <param name="_reactType">type of reaction : attack/defend/inaction.</param>
    public bool React(ActionType _reactType, MultiFillingColorBar.FillingValues reactValues)
    {
        jinRaiSuccess = false;
        // A disadvantaged fight lowers all three values by 0.5, so the resulting damage factor is
        // half a point lower. Example: a categoryValue of 1.2 becomes 0.7.
        if(fightType == FightType.Disadvantage)
        {
            reactValues.minCategoryValue -= 0.5f;
            reactValues.maxCategoryValue -= 0.5f;
            reactValues.categoryValue -= 0.5f;
        }
        // Success needs the reaction that matches the fight type: Attack for Benefit, Defend for
        // Disadvantage, Inaction for Draw.
        switch (_reactType)
        {
            case ActionType.Attack:
                reactType = ActionType.Attack; 
                if (fightType == FightType.Benefit)
                {
                    fightSuccess = true;
                    jinRaiSuccess = jinrai != null || debug; //Jinrai succeeds if attributed to the fight
                    SoundManager.PlayUI(SoundManager.UISounds.AttackOK);
                }
                else
                {
                    fightSuccess = false;
                    SoundManager.PlayUI(SoundManager.UISounds.AttackNOK);
                }
                break;
            case ActionType.Defend:
                reactType = ActionType.Defend;
                if (fightType == FightType.Disadvantage)
                {
                    fightSuccess = true;
                    SoundManager.PlayUI(SoundManager.UISounds.DefenseOK);
                }
                else
                {
                    fightSuccess = false;
                    SoundManager.PlayUI(SoundManager.UISounds.DefenseNOK);
                }
                break;
            case ActionType.Inaction:
                reactType = ActionType.Inaction;
                if (fightType == FightType.Draw)
                {
                    fightSuccess = true;
                    if (jinrai != null)
                    {
                        jinRaiSuccess = true;
                    }
                    // A successful Inaction raises the value to the maximum before damageFactor is
                    // read below.
                    reactValues.categoryValue = reactValues.maxCategoryValue;
                    SoundManager.PlayUI(SoundManager.UISounds.DrawOK);
                }
                else
                {
                    fightSuccess = false;
                    SoundManager.PlayUI(SoundManager.UISounds.DrawNOK);
                }
                break;

        }

        if (debug)
            fightSuccess = true;
        
        // Success takes categoryValue and failure takes the minimum, both after the adjustments
        // above.
        damageFactor = fightSuccess ? reactValues.categoryValue : reactValues.minCategoryValue;
        // _reacted is set only after the EndFight handlers have run.
        EndFight(this);
        _reacted = true;
        return fightSuccess;
    }

    public void SetJinraiGlyph(bool state)
    {
        if (debug)
            jinRaiSuccess = true;
        else
            jinRaiSuccess = state;
        // Handlers see the fight again, now with the glyph result in jinRaiSuccess.
        EndFight(this);
    }
}
