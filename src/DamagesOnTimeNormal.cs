/*
 * Pass-through damage over time: Init always accepts, Execute returns the parameters untouched and
 * there is no description text.
 */
using UnityEngine;

public class DamagesOnTimeNormal : IHandicap
{
    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        return true;
    }


    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        return parameters;
    }

    public string GetDescription ()
    {
        return string.Empty;
    }

    #endregion
}
