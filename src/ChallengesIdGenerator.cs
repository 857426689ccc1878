/*
 * Counter that hands out sequential ids: it returns the current value and then increments it, and
 * at int.MaxValue it only logs an error before returning.
 */
using System;
using UnityEngine;

[Serializable]
public class ChallengesIdGenerator : MultiItemSO {

    public int _currentID;

    public int GetUniqueID()
    {
        if (_currentID >= int.MaxValue)
        {
            Debug.LogError("ChallengesIdGenerator::GetUniqueID : Id reach the max value.");
        }
        return _currentID++;
    }

    public override void Add(BaseC item)
    {
    }

    public override void Remove(BaseC item)
    {
    }
}
