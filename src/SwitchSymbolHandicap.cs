/*
 * Rolls once in Init whether the handicap takes hold; while it does and Player1 launched it,
 * Execute replaces the incoming symbol with one of the other two at random. When that check fails,
 * the panel's switchSymbol becomes a SwitchSymbolNormal, which is run, and the symbol is returned
 * as it came in.
 */
using UnityEngine;

public class SwitchSymbolHandicap : IHandicap
{
    private bool success = false;

    private int _duration;

    public SwitchSymbolHandicap ()
    {
    }

    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        float successRate = 0;

        // A failed parse leaves success unchanged and throws no fail; Init then returns success as
        // it was.
        if (float.TryParse (parameters [0], out successRate))
        {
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
        Symbol.SymbolType lastSymbol = (Symbol.SymbolType)(int)parameters [0];
        Player lastPlayer;
        currentObject.GetLastPlayerHandicap ("SwitchSymbolHandicap", out lastPlayer);

        if (lastPlayer == Player.Player1 && success)
        {
            // With lastSymbol among 1 to 3, the loop below fills exactly two slots.
            Symbol.SymbolType[] allowedSymbolTypes = new Symbol.SymbolType[2];
            int allowedCount = 0;

            for (int symbolType = 1; symbolType <= 3; ++symbolType)
            {
                if (symbolType != (int)lastSymbol)
                {
                    allowedSymbolTypes [allowedCount] = (Symbol.SymbolType)symbolType;
                    allowedCount++;
                }
            }

            // Example: last symbol 2 leaves {1, 3}; Range(0, 2) picks index 0 or 1, so the result
            // is never the incoming symbol.
            lastSymbol = allowedSymbolTypes [UnityEngine.Random.Range (0, 2)];
        }
        else
        {
            ((SymbolPanelAnimation)currentObject).switchSymbol = new SwitchSymbolNormal ();
            ((SymbolPanelAnimation)currentObject).switchSymbol.Execute (parameters, currentObject);
        }
            
        // A fresh array holding only the symbol is returned, whichever branch ran.
        return new object[]{lastSymbol};
    }

    public string GetDescription ()
    {
        return TranslationManager.GetTranslationStatic ("SwitchSymbolHandicap", "HandicapDescription");
    }

    #endregion
}
