/*
 * Swaps handicap behaviours on this object when HandicapMgr raises or clears a handicap. Awake
 * subscribes to HandicapMgr.OnHandicap, or polls until the manager exists. The handler scans this
 * object's public IHandicap fields by reflection. On activation it replaces values of the first
 * entry's type with the second entry. On removal it swaps them back. It also records, per
 * second-entry name, the player reported by GetLastPlayerHandicap.
 */
using UnityEngine;
using System.Collections;
using System.Reflection;
using System.Collections.Generic;

public class Handicapable : MonoBehaviour
{
    /// <summary>
    /// le joueur qui à créer l'handicap actuel
    /// </summary>
    Dictionary<string, Player> _lastPlayerHandicap;
    /// <summary>
    /// récupère le handicap key,le joueur qui à lancé l'handicap value
    /// </summary>
    /// <param name="handicap"></param>
    /// <param name="player"></param>
    /// <returns></returns>
    public bool GetLastPlayerHandicap(string handicap, out Player player)
    {
       return  _lastPlayerHandicap.TryGetValue(handicap, out player);
    }

    public virtual void Awake()
    {
        _lastPlayerHandicap = new Dictionary<string, Player>();
        if(HandicapMgr.Instance)
        {
            HandicapMgr.Instance.OnHandicap += OnHandicap;
        }
        else
        {
            StartCoroutine(AddEvent());
        }
    }

    /// <summary>
    /// While HandicapMgr.Instance is still null the subscription throws and the exception is
    /// swallowed. The loop keeps waiting 0.075 s until the manager exists, then attaches the
    /// handler once and exits.
    /// </summary>
    IEnumerator AddEvent()
    {
        while(HandicapMgr.Instance == null)
        {
            yield return new WaitForSeconds(0.075f);
            try
            {
                HandicapMgr.Instance.OnHandicap += OnHandicap;
            }
            catch (System.Exception) { }
        }
    }


    protected void OnHandicap(List<IHandicap> handicaps, bool active, Player launchedPlayer, int duration)
    {
        Debug.Log("Handicap Raised");
        System.Type type = GetType();

        FieldInfo[] fields = type.GetFields();
        foreach (var field in fields)
        {
            if(field.FieldType == typeof(IHandicap))  
            {
                //disable Handicap
                if (!active)
                {
                    // A field changes only when its current value's type matches the entry being
                    // replaced, so fields holding other handicaps are left as they are.
                    if (field.GetValue(this).GetType() == handicaps[1].GetType())
                    {
                        field.SetValue(this, handicaps[0]);
                        if (_lastPlayerHandicap.ContainsKey(handicaps[1].ToString()))
                            _lastPlayerHandicap.Remove(handicaps[1].ToString());
                    }
                }//Active handicap
                else if (field.GetValue(this).GetType() == handicaps[0].GetType())
                {
                    field.SetValue(this, handicaps[1]);
                    // The stored player is the adversary of launchedPlayer, keyed by the second
                    // entry's ToString().
                    _lastPlayerHandicap[handicaps[1].ToString()] = launchedPlayer.GetAdversary();
                }
            }
        }
    }
}
