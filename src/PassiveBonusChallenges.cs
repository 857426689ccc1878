/*
 * Serializable wrapper that holds the passive bonus challenges in one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class PassiveBonusChallenges : BaseC
{
    public List<PassiveBonusChallenge> passiveBonusChallenges = new List<PassiveBonusChallenge>();
}
