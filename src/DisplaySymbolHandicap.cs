/*
 * Hides the real symbol behind the unknown one on Player2's parchment when Player1 launched the
 * handicap. In every other case it shows the real symbol through a DisplaySymbolNormal and swaps
 * the manager's _displaySymbol for a fresh DisplaySymbolNormal, so the handicap ends there.
 */
using UnityEngine;

public class DisplaySymbolHandicap : IHandicap
{
    private DisplaySymbolNormal normalBehaviour;

    private int _duration;

    public DisplaySymbolHandicap ()
    {
        normalBehaviour = new DisplaySymbolNormal ();
    }

    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        _duration = duration;

        return true;
    }

    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        Player lastPlayer;
        currentObject.GetLastPlayerHandicap ("DisplaySymbolHandicap", out lastPlayer);

        // The hide applies only to this exact pairing; Player1's own parchment shows its symbol.
        if (((PercheminManager)currentObject).percheminPlayer == Player.Player2 && lastPlayer == Player.Player1)
        {
            ((PercheminManager)currentObject).rock.gameObject.SetActive (false);
            ((PercheminManager)currentObject).paper.gameObject.SetActive (false);
            ((PercheminManager)currentObject).scissors.gameObject.SetActive (false);
            ((PercheminManager)currentObject).unknow.gameObject.SetActive (true);
        }
        else
        {
            // Run before the swap so the current symbol is still displayed on this call.
            normalBehaviour.Execute (parameters, currentObject);
            ((PercheminManager)currentObject)._displaySymbol = new DisplaySymbolNormal ();
        }
        return null;
    }

    public string GetDescription ()
    {
        return TranslationManager.GetTranslationStatic ("DisplaySymbolHandicap", "HandicapDescription");
    }

    #endregion
}
