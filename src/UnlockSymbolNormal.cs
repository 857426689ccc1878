/*
 * Returns a symbol panel to its default state by firing the Normal trigger on all three symbol
 * animators.
 */
using UnityEngine;

public class UnlockSymbolNormal : IHandicap
{
    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        return true;
    }

    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        // Expects at least three symbol objects on the panel; the parameters are ignored and null
        // is returned.
        SymbolPanelAnimation.SymbolObjects[] symbolObjects = ((SymbolPanelAnimation)currentObject).symbolObjects;

        symbolObjects [0].animator.SetTrigger ("Normal");
        symbolObjects [1].animator.SetTrigger ("Normal");
        symbolObjects [2].animator.SetTrigger ("Normal");

        return null;
    }

    public string GetDescription ()
    {
        return string.Empty;
    }

    #endregion
}
