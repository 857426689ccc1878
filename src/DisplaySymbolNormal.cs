/*
 * Shows the parchment symbol given in parameters[0] and records its SymbolAnimation as the
 * manager's _lastSymbolAnimator.
 */
using UnityEngine;

public class DisplaySymbolNormal : IHandicap
{
    #region IHandicap implementation
    public bool Init (string[] parameters, int duration, Player player)
    {        
        return true;
    }

    /// <summary>
    /// All four symbol objects are hidden first, so at most one stays visible after the switch
    /// below.
    /// </summary>
    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        ((PercheminManager)currentObject).rock.gameObject.SetActive (false);
        ((PercheminManager)currentObject).paper.gameObject.SetActive (false);
        ((PercheminManager)currentObject).scissors.gameObject.SetActive (false);
        ((PercheminManager)currentObject).unknow.gameObject.SetActive (false);

        // A value other than Rock, Paper or Scissors leaves everything hidden, the unknown symbol
        // included, and keeps the previous _lastSymbolAnimator.
        switch ((Symbol.SymbolType)(int)parameters [0])
        {
            case Symbol.SymbolType.Rock:
                ((PercheminManager)currentObject).rock.gameObject.SetActive (true);
                ((PercheminManager)currentObject)._lastSymbolAnimator = ((PercheminManager)currentObject).rock.GetComponent<SymbolAnimation> ();
                break;

            case Symbol.SymbolType.Paper:
                ((PercheminManager)currentObject).paper.gameObject.SetActive (true);
                ((PercheminManager)currentObject)._lastSymbolAnimator = ((PercheminManager)currentObject).paper.GetComponent<SymbolAnimation> ();
                break;

            case Symbol.SymbolType.Scissors:
                ((PercheminManager)currentObject).scissors.gameObject.SetActive (true);
                ((PercheminManager)currentObject)._lastSymbolAnimator = ((PercheminManager)currentObject).scissors.GetComponent<SymbolAnimation> ();
                break;
        }

        return null;
    }

    public string GetDescription ()
    {
        // The normal behaviour has no description to show.
        return string.Empty;
    }

    #endregion
}
