/*
 * Deals a fixed amount of damage each time Execute sees the fight move to a new slot, aimed at the
 * fighter indexed by the player that GetLastPlayerHandicap reports. The slot seen last is kept
 * between calls and also feeds the turn count in the description.
 */
using UnityEngine;
using System;

public class DamagesOnTimeHandicap : IHandicap
{
    private Player _lastPlayer;
    
    private int _duration;
    private float dot = -1;
    /// <summary>
    /// -1 means Execute has not run yet, so the first call only records the slot.
    /// </summary>
    private int _lastSlot = -1;

    #region IHandicap implementation

    public bool Init (string[] parameters, int duration, Player player)
    {
        // On failure TryParse leaves dot at 0, so ticks then deal no damage.
        if(!float.TryParse(parameters[0], out dot))
            Debug.LogError("UnlockSymbolHandicap:Init: Can't parse \"" + parameters[0] + "\" to float...");

        _duration = duration;

        return true;
    }


    public object[] Execute (object[] parameters, Handicapable currentObject)
    {
        // Example: calls at slots 0, 0 and 1 give no damage, no damage, then one hit of dot.
        if (FightSystem.instance.CurrentSlot != _lastSlot && _lastSlot != -1)
        {
            currentObject.GetLastPlayerHandicap("DamagesOnTimeHandicap", out _lastPlayer);
            FighterManager.instance.Fighters[(int)_lastPlayer].LifeFighter.MakeDamages(dot, ComboManager.PointState.Damage, true);
        }
        _lastSlot = FightSystem.instance.CurrentSlot;

        return null;
    }

    public string GetDescription ()
    {
        string decriptionReplaced = TranslationManager.GetTranslationStatic ("DamagesOnTimeHandicap", "HandicapDescription");
        decriptionReplaced = decriptionReplaced.Replace ("%value%", Mathf.Abs (dot).ToString ());
        // Before any Execute, _lastSlot is -1 and the count reads CurrentSlot + 1.
        decriptionReplaced = decriptionReplaced.Replace ("%turn%", (FightSystem.instance.CurrentSlot - _lastSlot).ToSpaceString ());

        return decriptionReplaced;
    }

    #endregion
}
