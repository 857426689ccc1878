using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's scroll on the fight scene: it shows the symbol played in the slot, marked when a
/// jinrai goes with it, then how that symbol fared.
/// </summary>
public class PercheminManager : MonoBehaviour
{
    public Player percheminPlayer;
    public Animator percheminAnimator;
    public Image symbolImage;
    /// <summary>
    /// Indexed by Symbol.SymbolType.
    /// </summary>
    public Sprite[] symbolSprites;
    public GameObject jinraiMark;

    public void PlaceSymbol(Symbol.SymbolType symbol, JinRaiCategory category)
    {
        symbolImage.sprite = symbolSprites[(int)symbol];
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
        percheminAnimator.SetTrigger(result);
    }
}
