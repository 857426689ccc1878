/*
 * Advances a react panel's _currentActionTime by deltaTime divided by the base time in
 * parameters[0].
 */
using UnityEngine;

public class ReactTimerNormal : IHandicap
{
    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        return true;
    }

    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        ((ReactPanelAnimation)currentObject)._currentActionTime += Time.deltaTime / (float)parameters [0];

        return null;
    }

    public string GetDescription ()
    {
        return string.Empty;
    }

    #endregion
}
