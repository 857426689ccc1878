/*
 * Listens to HandicapMgr and, when a raised handicap matches the current doki behaviour, runs it
 * against the DokiManager of the launcher's adversary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DokiReceiver : Handicapable
{
    public IHandicap dokiHandicap;
    
    private Player _lastPlayerLaunchedHandicap;

    IEnumerator Start ()
    {
        // The 0.1 s wait delays setting the normal behaviour and subscribing, so handicaps raised
        // earlier are not seen here.
        yield return new WaitForSeconds (0.1f);

        dokiHandicap = new DokiNormal ();

        if (HandicapMgr.Instance)
        {
            HandicapMgr.Instance.OnHandicap += OnRaisedHandicap;
        }
    }

    void OnRaisedHandicap (List<IHandicap> handicaps, bool active, Player launchedPlayer, int duration)
    {
        if (active)
        {
            // Matches by runtime type name against whatever dokiHandicap holds; the second entry
            // is read only when the first does not match.
            if (handicaps [0].GetType ().ToString () == dokiHandicap.GetType ().ToString () || handicaps [1].GetType ().ToString () == dokiHandicap.GetType ().ToString ())
            {
                _lastPlayerLaunchedHandicap = launchedPlayer;
                dokiHandicap.Execute (new object[]{FighterManager.instance.Fighters [(int)launchedPlayer.GetAdversary ()].DokiManager}, this);
            }
        }
    }

    void ExecuteHandicap ()
    {
        // Reuses the launcher stored by OnRaisedHandicap; before any handicap it holds the default
        // Player value.
        dokiHandicap.Execute (new object[]{FighterManager.instance.Fighters [(int)_lastPlayerLaunchedHandicap.GetAdversary ()].DokiManager}, this);
    }
}
