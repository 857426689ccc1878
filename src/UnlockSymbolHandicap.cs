/*
 * Rolls once in Init whether the handicap takes hold; while it does and Player1 launched it,
 * Execute locks one of the panel's three symbol animators at random, avoiding the last chosen
 * symbol, and sets the other two to Normal. When that check fails, the panel's unlockSymbol
 * becomes an UnlockSymbolNormal and is run, which sets all three to Normal.
 */
using UnityEngine;

public class UnlockSymbolHandicap : IHandicap
{
    private bool success = false;
    
    private int _duration;

    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        float successRate = 0;

        if (float.TryParse (parameters [0], out successRate))
        {
            // Ints 0 to 99 are drawn, so a rate of 40 succeeds on 40 of them.
            success = UnityEngine.Random.Range (0, 100) < successRate;

            if (!success)
                HandicapMgr.Instance.ThrowFail (player);
        }
        else
        {
            Debug.LogError ("UnlockSymbolHandicap:Init: Can't parse \"" + parameters [0] + "\" to float...");
        }

        _duration = duration;

        return success;
    }

    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        Player lastPlayer;
        currentObject.GetLastPlayerHandicap ("UnlockSymbolHandicap", out lastPlayer);

        if (lastPlayer == Player.Player1 && success)
        {
            SymbolPanelAnimation.SymbolObjects[] symbolObjects = ((SymbolPanelAnimation)currentObject).symbolObjects;

            int randomLockIndex = UnityEngine.Random.Range (0, 3);
            // Symbol value 0 maps to 3, then the decrement turns values 1 to 3 into slot indexes 0
            // to 2.
            int lastSymbolSelected = (int)(((SymbolPanelAnimation)currentObject).LastChoosenSymbol) == 0 ? 3 : (int)(((SymbolPanelAnimation)currentObject).LastChoosenSymbol);

            lastSymbolSelected--;
            // Skips the last chosen slot; index 2 bumps to 3, which the modulo below wraps to slot
            // 0. Example: random 1 and last choice 2 give index 1, which bumps to 2, so slot 2
            // locks.
            if (lastSymbolSelected == randomLockIndex)
                randomLockIndex++;

            // Exactly one of the three triggers is Locked.
            symbolObjects [0].animator.SetTrigger (randomLockIndex % 3 == 0 ? "Locked" : "Normal");
            symbolObjects [1].animator.SetTrigger (randomLockIndex % 3 == 1 ? "Locked" : "Normal");
            symbolObjects [2].animator.SetTrigger (randomLockIndex % 3 == 2 ? "Locked" : "Normal");
        }
        else
        {
            ((SymbolPanelAnimation)currentObject).unlockSymbol = new UnlockSymbolNormal ();
            ((SymbolPanelAnimation)currentObject).unlockSymbol.Execute (parameters, currentObject);
        }
        return null;
    }

    public string GetDescription ()
    {
        return TranslationManager.GetTranslationStatic ("UnlockSymbolHandicap", "HandicapDescription");
    }

    #endregion
}
