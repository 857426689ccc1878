using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's scroll on the fight scene: it shows the symbol played in the slot (rock, paper,
/// scissors, or unknow while a DisplaySymbol handicap hides it), marked when a jinrai goes with
/// it, then how that symbol fared. A Handicapable: _displaySymbol is swapped by that handicap.
/// </summary>
public class PercheminManager : Handicapable
{
    public Player percheminPlayer;
    public Animator percheminAnimator;
    public Image rock, paper, scissors, unknow;
    public GameObject jinraiMark;

    public IHandicap _displaySymbol = new DisplaySymbolNormal();
    /// <summary>
    /// The shown symbol's animation (set by the display).
    /// </summary>
    public SymbolAnimation _lastSymbolAnimator;

    public void PlaceSymbol(Symbol.SymbolType symbol, JinRaiCategory category)
    {
        _displaySymbol.Execute(new object[] { (int)symbol }, this);
        jinraiMark.SetActive(category != JinRaiCategory.None);
    }

    public void Show()
    {
        percheminAnimator.SetTrigger("Show");
    }

    public void Hide()
    {
        percheminAnimator.SetTrigger("Hide");
    }

    /// <summary>
    /// The fight is told from Player1's side; this scroll faces opponent, so the scroll facing
    /// Player2 is Player1's and wins on a Benefit.
    /// </summary>
    public void SetFightSymbolAnimation(SymbolFight fight, Player opponent, bool isDraw)
    {
        string result = "Draw";
        if (!isDraw && fight.fightType != SymbolFight.FightType.Draw)
        {
            bool firstPlayerWins = fight.fightType == SymbolFight.FightType.Benefit;
            result = firstPlayerWins == (opponent == Player.Player2) ? "Win" : "Lose";
        }
        if (_lastSymbolAnimator != null)
        {
            _lastSymbolAnimator.Play(result);
        }
    }
}
