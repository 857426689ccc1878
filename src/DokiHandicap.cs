/*
 * Empties a fighter's doki two seconds after the handicap fires. Execute takes the DokiManager
 * from parameters[0] and, since this class is not a MonoBehaviour, runs the delayed step as a
 * coroutine on FighterManager.instance.
 */
using UnityEngine;
using System.Collections;

public class DokiHandicap : IHandicap
{
    private DokiManager _dokiManager;

    private int _duration;

    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        _duration = duration;

        return true;
    }

    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        // Kept in a field so the coroutine reads it when the delay ends; a later Execute replaces
        // it.
        _dokiManager = (DokiManager)parameters [0];

        FighterManager.instance.StartCoroutine (SetDokiLate ());

        return null;
    }
    
    IEnumerator SetDokiLate()
    {
        yield return new WaitForSeconds(2f);
        
        // Goes through the clamping setter, so the bar animates the whole drop.
        _dokiManager.SetCurrentDoki(0);
    }

    public string GetDescription ()
    {
        return TranslationManager.GetTranslationStatic ("DokiHandicap", "HandicapDescription");
    }

    #endregion
}
