/*
 * Serializable wrapper that holds the stuff challenges in one list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StuffChallenges : BaseC
{
    public List<StuffChallenge> stuffChallenges = new List<StuffChallenge>();
}
