/*
 * Serializable wrapper that holds the boost challenges in one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BoostChallenges : BaseC
{
    public List<BoostChallenge> boostChallenges = new List<BoostChallenge>();
}
