/*
 * Speeds up a react panel's timer when Player1 launched the handicap by shrinking the time base it
 * divides by. Otherwise it swaps the panel's timerReact for a ReactTimerNormal and runs that for
 * the current frame.
 */
using UnityEngine;

public class ReactTimerHandicap : IHandicap
{
    int _duration;
    private float _handicapedReactTime = 1f;

    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        // On failure TryParse leaves 0, so the handicapped timer runs at the normal rate.
        if (!float.TryParse (parameters [0], out _handicapedReactTime))
            Debug.LogError ("UnlockSymbolHandicap:Init: Can't parse \"" + parameters [0] + "\" to float...");

        _duration = duration;
        
        return true;
    }

    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        Player lastPlayer;
        currentObject.GetLastPlayerHandicap ("ReactTimerHandicap", out lastPlayer);
            
        // Example: a base of 3 s and a handicap of 1 give deltaTime / 2, so progress grows by 0.5
        // per second instead of about 0.33.
        if (lastPlayer == Player.Player1)
        {
            ((ReactPanelAnimation)currentObject)._currentActionTime += Time.deltaTime / ((float)parameters [0] - _handicapedReactTime);
        }
        else
        {
            ((ReactPanelAnimation)currentObject).timerReact = new ReactTimerNormal();
            ((ReactPanelAnimation)currentObject).timerReact.Execute(parameters, currentObject);
        }

        return null;
    }

    public string GetDescription ()
    {
        string description = TranslationManager.GetTranslationStatic ("ReactTimerHandicap", "HandicapDescription");
        // Abs keeps the shown value positive whatever sign was configured.
        description = description.Replace ("%value%", Mathf.Abs (_handicapedReactTime).ToString ());

        return description;

    }

    #endregion
}
