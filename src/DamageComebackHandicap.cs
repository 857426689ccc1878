/*
 * Rolls once in Init whether the handicap takes hold, and while it does, Execute sends incoming
 * damage to the fighter at the adversary index of parameters[0] instead of the usual path. The
 * first Execute call whose check fails replaces the LifeFighter's damageComeback with a
 * DamageComebackNormal and runs it, so later damage takes the plain path.
 */
using UnityEngine;

public class DamageComebackHandicap : IHandicap
{
    private bool success = false;
    
    private int _duration;

    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        float successRate = 0;

        // On a parse failure success keeps its field value (false for a new instance), no fail is
        // thrown and Init returns that value.
        if (float.TryParse (parameters [0], out successRate))
        {
            // Range(0, 100) with ints yields 0 to 99, so a rate of 30 succeeds on 30 of the 100
            // values.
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
        // The array must hold, in order, a boxed int player, a float amount, a boxed int
        // PointState and a bool, each unboxed with exactly these types.
        Player launchHandicapPlayer = (Player)(int)parameters [0];
        Player lastPlayerLaunchedHandicap;
        currentObject.GetLastPlayerHandicap ("DamageComebackHandicap", out lastPlayerLaunchedHandicap);
        // Both conditions are needed: the last launcher must be the adversary of parameters[0] and
        // the Init roll must have passed.
        if (lastPlayerLaunchedHandicap == launchHandicapPlayer.GetAdversary () && success)
        {
            float value = (float)parameters [1];
            ComboManager.PointState type = (ComboManager.PointState)(int)parameters [2];
            bool isHurt = (bool)parameters [3];
            FighterManager.instance.Fighters [(int)launchHandicapPlayer.GetAdversary ()].LifeFighter.MakeDamages (value, type, isHurt);
        }
        else
        {
            ((LifeFighter)currentObject).damageComeback = new DamageComebackNormal ();
            ((LifeFighter)currentObject).damageComeback.Execute (parameters, currentObject);
        }

        // The array comes back unchanged on both branches.
        return parameters;
    }

    public string GetDescription ()
    {
        return TranslationManager.GetTranslationStatic ("DamageComebackHandicap", "HandicapDescription");
    }

    #endregion
}
