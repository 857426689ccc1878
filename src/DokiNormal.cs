/*
 * Idle doki behaviour: Init always succeeds, Execute does nothing and returns null, and the
 * description is empty.
 */
using UnityEngine;

public class DokiNormal : IHandicap
{
    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        return true;
    }


    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        return null;
    }

    public string GetDescription ()
    {
        return string.Empty;
    }

    #endregion
}
